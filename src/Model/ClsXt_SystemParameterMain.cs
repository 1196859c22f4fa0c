/*
 * Two string settings, filled by ClsXt_SystemParameter.ShowBill from the table Xt_SystemParameter.
 */
namespace Model
{
    public class ClsXt_SystemParameterMain
    {
        public string Kf_MoveStockBill_AutoCheck;
        public string WMS_ERPStockCtl;
    }
}
