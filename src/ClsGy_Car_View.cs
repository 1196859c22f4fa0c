/*
 * Loads one vehicle record from Gy_Car into omodel, found either by HItemID or by HNumber. Both
 * lookups build a SELECT on the table named by MvarItemKey and return false when no row comes
 * back. Otherwise they hand the DataSet to GetInfo, which replaces omodel with a new model filled
 * from the first row. The constructor sets the title, the table key and the list query, which
 * shows only rows whose HStopflag is 0, ordered by HItemID.
 */
using System;
using Pub_Class;
using Pub_Control;
using System.Data;
using SQLHelper;
using Model;
using DBUtility;

namespace DAL
{
    ///<summary>
    ///文件功能描述:车辆设置
    ///</summary>
    public class ClsGy_Car_View : ClsGy_Base_View
    {
        /// <summary>
        /// Holds the last record read. GetInfo replaces it on each successful lookup, so callers
        /// read it only after GetInfoByID or GetInfoByNumber returns true.
        /// </summary>
        public Model.ClsGy_Car_Model omodel = new Model.ClsGy_Car_Model();
        SQLHelper.ClsCN oCn = new SQLHelper.ClsCN();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsGy_Car_View()
        {
            MvarReportTitle = "车辆设置";
            MvarItemKey = "Gy_Car";
            SQLName = "Select HItemID,HNumber 车辆代码,HName 车辆 from Gy_Car where HStopflag=0 Order by HItemID ";
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null is returned unchanged.
        /// </summary>
        private static string SqlQuote(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///功能说明:根据ID查询
        /// </summary>	
        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                // The table name comes from MvarItemKey, which the constructor sets to Gy_Car. The
                // same key also names the result table.
                DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return (GetInfo(DS));
            }
            catch (Exception oErr)
            {
                throw oErr;
            }
        }

        /// <summary>
        ///功能说明:根据代码查询
        /// </summary>	
        public override bool GetInfoByNumber(string sNumber)
        {
            try
            {
                DataSet DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + SqlQuote(sNumber) + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                return (GetInfo(DS));
            }
            catch (Exception oErr)
            {
                throw oErr;
            }
        }

        /// <summary>
        ///功能说明:获得数据模型
        /// </summary>	
        public override bool GetInfo(System.Data.DataSet DS)
        {
            try
            {
                omodel = new Model.ClsGy_Car_Model();
                // Only row 0 is read. Convert.ToInt64 or a bool cast on a DBNull column throws
                // InvalidCastException, and the catch passes that exception on to the caller.
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HHelpCode = DS.Tables[0].Rows[0]["HHelpCode"].ToString().Trim();
                omodel.HShortNumber = DS.Tables[0].Rows[0]["HShortNumber"].ToString().Trim();
                omodel.HFactoryID = Convert.ToInt64(DS.Tables[0].Rows[0]["HFactoryID"]);
                omodel.HParentID = Convert.ToInt64(DS.Tables[0].Rows[0]["HParentID"]);
                omodel.HLevel = Convert.ToInt64(DS.Tables[0].Rows[0]["HLevel"]);
                omodel.HEndFlag = (bool)DS.Tables[0].Rows[0]["HEndFlag"];
                omodel.HStopflag = (bool)DS.Tables[0].Rows[0]["HStopflag"];
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }

}
