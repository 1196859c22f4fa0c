/*
 * Points the shared list base class at the h_v_OBDAREX_WWOrderBillList view, titled 委外订单 and keyed
 * on 供应商.
 */
using Pub_Class;
using System.Windows.Forms;
namespace DAL
{
    public class Cls_S_OBDAREX_WWOrderBillList : Cls_S_Xt_BaseBill
    {
        public Cls_S_OBDAREX_WWOrderBillList()
         {
             ViewName = "h_v_OBDAREX_WWOrderBillList";
            mvarReportTitle = "委外订单";
            mvarItemKey = "1007105";
            // Keeps rows where 数量 exceeds 已生成条码数量, with null counted as 0, ordered by 单据号
            // descending and then hsubid.
            sCondtion = "  and 数量>isnull(已生成条码数量,0)   ";
            sOrderSql = "  order by 单据号 desc,hsubid ";
            sKeyCol = "供应商";
        }
    }
}
