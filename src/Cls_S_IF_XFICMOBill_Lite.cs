/*
 * Points the shared list base class at the h_v_IF_XFICMOBillList_Lite view, with all columns and
 * no extra filter or ordering.
 */
using Pub_Class;
using System.Windows.Forms;
namespace DAL
{
    public class Cls_S_IF_XFICMOBill_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_XFICMOBill_Lite()
         {
             ViewName = "h_v_IF_XFICMOBillList_Lite";
             sShowItemSql = " * ";
             sCondtion = "";
             sOrderSql = "";
        }
    }
}
