/*
 * Loads suppliers from h_v_OBDAREX_Supplier into the public omodel field. GetInfoByID and
 * GetInfoByNumber query the view and pass a non-empty result to GetInfo, which builds a fresh
 * model from the first row.
 */
using System;

using System.Data;
using SQLHelper;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// View over h_v_OBDAREX_Supplier; the pick-list filter shows only suppliers whose stop flag is
    /// 0.
    /// </summary>
    public class ClsOBDAREX_Supplier_View : DBUtility.ClsGy_Base_View
    {
        public Model.ClsOBDAREX_Supplier_Model omodel = new Model.ClsOBDAREX_Supplier_Model();
        private ClsCN oCn = new ClsCN();

        public ClsOBDAREX_Supplier_View()
        {
            MvarReportTitle = "供应商设置";
            MvarItemKey = "h_v_OBDAREX_Supplier";
            // The filter and the ordering are kept apart from SQLName, in SQLWhere and SQLOrder.
            SQLName = "Select HItemID,HNumber 供应商代码,HName 供应商 from h_v_OBDAREX_Supplier  ";
            SQLList = "Select * from " + MvarItemKey + " ";
            SQLWhere = " where hstopflag=0 ";
            SQLOrder = " Order by HNumber ";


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
                // A missing ID returns false and leaves omodel holding the previous supplier.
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
                // Null becomes empty and single quotes are doubled, so A'B is sent as 'A''B'.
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
                // omodel is replaced before any field is read, so if a read throws, omodel is left
                // as a partly filled new model.
                omodel = new Model.ClsOBDAREX_Supplier_Model();
                // Convert.ToInt64 throws on a DBNull ID, whereas DBNull text columns turn into
                // empty strings through ToString. The view must expose HRemark and HBarCode,
                // because a missing column name makes the DataRow indexer throw ArgumentException.
                omodel.HItemID = Convert.ToInt64(DS.Tables[0].Rows[0]["HItemID"]);
                omodel.HNumber = DS.Tables[0].Rows[0]["HNumber"].ToString().Trim();
                omodel.HName = DS.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HStopflag = ClsPub.isBool(DS.Tables[0].Rows[0]["HStopflag"]);
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBarCode = DS.Tables[0].Rows[0]["HBarCode"].ToString().Trim();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
