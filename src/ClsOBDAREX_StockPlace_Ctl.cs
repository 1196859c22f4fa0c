/*
 * Saves one storage-place extension record. AddNew deletes any existing row for oModel.HItemID and
 * inserts the current oModel values, with both steps inside one transaction on the inherited
 * connection.
 */
using System;

using SQLHelper;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// Writes the extra details of a storage location into OBDAREX_StockPlace_Extend, one row per
    /// HItemID.
    /// </summary>
    public class ClsOBDAREX_StockPlace_Ctl : DBUtility.ClsGy_Base_Ctl
    {
        public Model.ClsOBDAREX_StockPlace_Model oModel;

        public ClsOBDAREX_StockPlace_Ctl() {
            MvarItemKey = "OBDAREX_StockPlace_Extend";
            MvarReportTitle = "CLD仓位";
            oModel = new Model.ClsOBDAREX_StockPlace_Model();
        }

        public override bool AddNew()
        {
            try
            {
                oCn.BeginTran();
                // Deleting first makes AddNew act as a replace. The insert doubles single quotes
                // in text fields and writes null strings as empty.
                DeleteByID(oModel.HItemID);
                oCn.RunProc("Insert into " + MvarItemKey + "  (HItemID,HNumber,HBarCode,HSPGroupID,HRemark)  "
                    + " Values(" + oModel.HItemID.ToString() + ",'" + (oModel.HNumber ?? "").Replace("'", "''")
                + "','" + (oModel.HBarCode ?? "").Replace("'", "''") + "'," + oModel.HSPGroupID.ToString() + ",'" + (oModel.HRemark ?? "").Replace("'", "''") + "')", ref ClsPub.sExeReturnInfo);
                oCn.Commit();
                return true;

            }
            catch (Exception ex)
            {
                // Any failure in the delete or the insert rolls back both before the exception is
                // rethrown.
                oCn.RollBack();
                throw ex;
            }
        }
    }
}
