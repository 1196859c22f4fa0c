/*
 * Points the shared list base class at h_v_OBDAREX_POOrderBackBillList_Lite and shows the first 10
 * rows, ordered by 单据号 descending and then hmaternumber.
 */
using Pub_Class;
using System.Windows.Forms;
namespace DAL
{
    public class Cls_S_OBDAREX_POOrderBackBill_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_OBDAREX_POOrderBackBill_Lite()
         {
             ViewName = "h_v_OBDAREX_POOrderBackBillList_Lite";
             sShowItemSql = " top 10 * ";
            sCondtion = "";
            sOrderSql = " order by 单据号 desc,hmaternumber ";

        }
    }
}
