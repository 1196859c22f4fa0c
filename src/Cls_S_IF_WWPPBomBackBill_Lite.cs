/*
 * Configures the bill-list base to read the top 30 rows of h_v_IF_WWPPBomBackList_Lite,
 * unfiltered, sorted by 单据号 descending then hmaternumber.
 */
using System.Windows.Forms;
using Pub_Class;
using DBUtility;


namespace DAL
{
   public class Cls_S_IF_WWPPBomBackBill_Lite : Cls_S_Xt_BaseBill
   {
       public Cls_S_IF_WWPPBomBackBill_Lite()
            : base()
        {
            ViewName = "h_v_IF_WWPPBomBackList_Lite";
            sShowItemSql = " top 30 * ";
            sCondtion = "";
            sOrderSql = " order by 单据号 desc,hmaternumber ";
        }
    }
}
