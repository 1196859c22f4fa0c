using System.Windows.Forms;
using Pub_Class;
using DBUtility;
 

namespace DAL
{
   /// <summary>
   /// Short pick list of return bills, limited to the 10 newest rows.
   /// </summary>
   public class Cls_S_K3_POOrderBackBill_Lite : Cls_S_Xt_BaseBill
   {
       public Cls_S_K3_POOrderBackBill_Lite()
            : base()
        {
            ViewName = "h_v_K3_POOrderBackBillList_Lite";
            sShowItemSql = " top 10 * ";
            sCondtion = "";
            // Ordering by material number as well keeps the lines of one bill in a stable order.
            sOrderSql = " order by 单据号 desc,hmaternumber ";
        }
    }
}
