/*
 * Points the bill-list base at h_v_IF_SeOutStockBillList, keeping rows with a 审核人 but no 关闭人 or
 * 行关闭人, sorted by ascending 单据号 then hsubid, keyed on 客户.
 */
using System.Windows.Forms;
using Pub_Class;
using DBUtility;


namespace DAL
{
   public class Cls_S_IF_SeOutStockBill : Cls_S_Xt_BaseBill
   {
       public Cls_S_IF_SeOutStockBill()
            : base()
        {
            ViewName = "h_v_IF_SeOutStockBillList";
            mvarReportTitle = "发货通知单";
            mvarItemKey = "1402";
            sCondtion = " and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(行关闭人,'')='' ";
            sOrderSql = "  order by 单据号,hsubid ";
            sKeyCol = "客户";

        }
    }


}
