/*
 * Looks up customer-type records in the h_v_K3_CusType view and copies one row into the public
 * omodel. The constructor sets only the view key, the title and the listing query. The ID and
 * number lookups run a query through the private ClsCN. They return false on no match, and
 * otherwise GetInfo fills a new model from the first row. A failed lookup leaves the previous
 * omodel in place.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using SQLHelper;
using Model;
using Pub_Class;
using Pub_Control;

namespace DAL
{
    ///=====================================================================
    ///表:h_v_K3_CusType
    ///功能:业务 表:客户类别视图处理
    ///=====================================================================	
    ///


    public class ClsK3_CusType_View : DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// This is swapped for a new instance on every successful GetInfo.
        /// </summary>
        public ClsK3_CusType_Model omodel = new ClsK3_CusType_Model();
        private ClsCN oCn = new ClsCN();

        public ClsK3_CusType_View()
        {
            MvarReportTitle = "客户类型设置";
            MvarItemKey = "h_v_K3_CusType";
            // The listing shows only rows with HStopflag 0, ordered by HNumber.
            SQLName = "Select HItemID,HNumber 客户类型代码,HName 客户类型 from h_v_K3_CusType " +
                "where HStopflag=0 Order by HNumber " +"";
        }

        ///销毁实例		
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }


        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The numeric ID is written between quotes and compared against HItemID.
                DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey +
                 " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                return this.GetInfo(DS);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                // Doubling each single quote keeps a code such as A'B inside the literal as A''B.
                // A null code is treated as an empty one.
                DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey +
                " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return false;
                return this.GetInfo(DS);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override bool GetInfo(DataSet DS)
        {
            try
            {
                omodel = new ClsK3_CusType_Model();
                // A DBNull HItemID makes Convert.ToInt64 throw, and the catch rethrows it.
                omodel.HItemID = System.Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                // HRemark and HhgNumber go through ToString and Trim, so a DBNull cell becomes an
                // empty string.
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HhgNumber = DS.Tables[0].Rows[0]["HhgNumber"].ToString().Trim();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

}
