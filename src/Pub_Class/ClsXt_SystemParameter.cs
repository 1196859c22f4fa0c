/*
 * Reads Xt_SystemParameter into the public omodel, so ShowBill must run before omodel is used.
 * ShowBill returns false with a message in sReturn when the table is empty, and stores both
 * settings as trimmed text, with null as empty.
 */
using System;
using System.Data;
using SQLHelper;

namespace Pub_Class
{
    /// <summary>
    /// 系统参数：读取 Xt_SystemParameter 的一行
    /// </summary>
    public class ClsXt_SystemParameter
    {
        public Model.ClsXt_SystemParameterMain omodel = new Model.ClsXt_SystemParameterMain();

        public bool ShowBill(ref string sReturn)
        {
            try
            {
                ClsCN oCn = new ClsCN();
                DataSet Ds = oCn.RunProcReturn("Select * from Xt_SystemParameter", "Xt_SystemParameter");
                oCn.CnClose();
                if (Ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "系统参数未设置！";
                    return false;
                }
                // Only the first row is read; any further rows are ignored.
                omodel.Kf_MoveStockBill_AutoCheck = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["Kf_MoveStockBill_AutoCheck"]);
                omodel.WMS_ERPStockCtl = ClsPub.isStrNull(Ds.Tables[0].Rows[0]["WMS_ERPStockCtl"]);
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
