/*
 * Loads records from h_v_K3_Account into the public omodel field. GetInfoByID and GetInfoByNumber
 * query the view and pass a non-empty result to GetInfo, which builds a fresh model from the first
 * row.
 */
using System;

using System.Data;
using SQLHelper;
using Pub_Class;

namespace DAL
{
    public class ClsK3_Account_View : DBUtility.ClsGy_Base_View
    {
        public Model.ClsK3_Account_Model omodel = new Model.ClsK3_Account_Model();
        private ClsCN oCn = new ClsCN();

        public ClsK3_Account_View()
        {
            MvarReportTitle = "科目设置";
            MvarItemKey = "h_v_K3_Account";
            // SQLName carries no filter. The stop-flag filter and the HNumber ordering sit in
            // SQLWhere and SQLOrder, and the ForDown fields repeat both with a top 30 row limit.
            SQLName = "Select HItemID,HNumber 科目代码,HName 科目 from h_v_K3_Account  ";
            SQLWhere = " where HStopflag=0 ";
            SQLOrder = " Order by HNumber ";
            SQLList = "Select * from " + MvarItemKey + " ";

            SQLNameForDown = " Select top 30 HItemID,HNumber 科目代码,HName 科目 from h_v_K3_Account ";
            SQLOrderForDown = "  Order by HNumber ";
            SQLWhereForDown = "  where HStopflag=0  ";
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        public override bool GetInfoByID(long sItemID)
        {
            try
            {
                DataSet DS = new DataSet();
                // The ID is quoted, so 7 gives HItemID='7'; an empty result returns false and
                // leaves omodel untouched.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HItemID='" + sItemID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(DS);
                }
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
                DataSet DS = new DataSet();
                // Null becomes empty and single quotes are doubled before the number is embedded.
                DS = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HNumber='" + (sNumber ?? "").Replace("'", "''") + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                else
                {
                    return GetInfo(DS);
                }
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
                omodel = new Model.ClsK3_Account_Model();
                // Convert.ToInt64 throws on a DBNull HItemID. ToString on a DBNull HNumber or
                // HName gives an empty string, so Trim never sees null.
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
