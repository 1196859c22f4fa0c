using System.Windows.Forms;
using Pub_Class;
using DBUtility;


namespace DAL
{
   /// <summary>
   /// Customs-clearance invoices with two views over the same source. The filters differ in
   /// how 关联数量 is tested, and the second also keeps closed lines.
   /// </summary>
   public class Cls_S_Xs_ClearCustInvoiceBill : Cls_S_Xt_BaseBill
   {
       public Cls_S_Xs_ClearCustInvoiceBill()
            : base()
        {   
            ViewName = "h_v_Xs_ClearCustInvoiceBillList";
            mvarReportTitle = "清关发票";   /*--- 报表标题--*/
            mvarItemKey = "1473";
            // First view: checked, open, not voided lines where 关联数量 < 数量. For example, a line
            // with 数量 10 and 关联数量 4 still shows, but one at 10 does not.
            sCondtion = " and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(作废人,'')='' and 关联数量<数量  ";
            sOrderSql = "  order by 单据号 desc,hsubid  ";
            sKeyCol = "客户";
            ViewName2 = "h_v_Xs_ClearCustInvoiceBillList";
            mvarReportTitle2 = "清关发票";   /*--- 报表标题--*/
            mvarItemKey2 = "1473";
            // Second view: checked, not voided lines with 关联数量 > 0, whether closed or not.
            sCondtion2 = " and isnull(审核人,'')<>'' and isnull(作废人,'')='' and 关联数量>0 ";
            sOrderSql2 = "  order by 单据号 desc,hsubid  ";
            sKeyCol2 = "客户";
        }
    }

}
