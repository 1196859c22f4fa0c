/*
 * Looks up work-center records in the h_v_IF_WorkCenter view and copies one row into the public
 * omodel. The constructor sets the view key and the query strings that the base view class works
 * from. GetInfoByID and GetInfoByNumber each run one query through the private ClsCN. When a row
 * comes back, they pass the DataSet to GetInfo, which builds a fresh model from the first row.
 * When nothing matches they return false, and omodel keeps whatever record it held before.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using Model;
using DBUtility;
using Pub_Class;
using Pub_Control;
using SQLHelper;


namespace DAL
{
    ///=====================================================================
    ///表:if_WorkCenter
    ///功能:基础数据 表:工作中心 视图处理
    ///=====================================================================	
    ///

    public class ClsIF_WorkCenter_View : DBUtility.ClsGy_Base_View
    {
        /// <summary>
        /// GetInfo replaces this object on each successful lookup, so a caller holding the old
        /// reference keeps the earlier record.
        /// </summary>
        public ClsGy_WorkCenter_Model omodel = new ClsGy_WorkCenter_Model();
        private ClsCN oCn = new ClsCN();

        public ClsIF_WorkCenter_View()
        {
            MvarReportTitle = "工作中心设置";
            MvarItemKey = "h_v_IF_WorkCenter";
            // Only rows with HStopflag 0 are listed, ordered by HNumber, and HItemID is the first
            // column in the select list.
            SQLName = "Select HItemID,HNumber 生产资源代码,HName 生产资源,HBarCode 条形码 from h_v_IF_WorkCenter " +
                "where HStopflag=0 Order by HNumber " + "";
            // The dropdown query is held as separate select, where and order fragments, and top 30
            // caps how many rows it returns.
            SQLNameForDown = " Select top 30 HItemID,HNumber 生产资源代码,HName 生产资源,HBarCode 条形码" +
                             " from h_v_IF_WorkCenter ";
            SQLOrderForDown = "  Order by HNumber " + "";
            SQLWhereForDown = "  where HStopflag=0  " + "";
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
                // sItemID is a long, so the text placed between the quotes is only digits with an
                // optional minus sign.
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
                // Single quotes in the code are doubled, so O'1 becomes O''1 and stays inside the
                // string literal. A null code is searched as the empty code.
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
                omodel = new ClsGy_WorkCenter_Model();
                // Only Rows[0] is read. Convert.ToInt64 throws on a DBNull HItemID, and the catch
                // passes that exception on.
                omodel.HItemID = System.Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                // The isStrNull, isLong and isBool helpers are used for these columns (HBarCode
                // excepted) instead of ToString, so the model gets a value from them rather than
                // the raw cell.
                omodel.HShortNumber = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HShortNumber"]);
                omodel.HParentID = ClsPub.isLong(DS.Tables[0].Rows[0]["HParentID"]);
                omodel.HLevel = ClsPub.isLong(DS.Tables[0].Rows[0]["HLevel"]);
                omodel.HEndFlag = ClsPub.isBool(DS.Tables[0].Rows[0]["HEndFlag"]);
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                // DBNull.ToString gives an empty string, so a missing bar code becomes "" here.
                omodel.HBarCode = DS.Tables[0].Rows[0]["HBarCode"].ToString().Trim();
                omodel.HRemark = ClsPub.isStrNull (DS.Tables[0].Rows[0]["HRemark"]);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

}
