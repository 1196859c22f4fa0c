/*
 * Points the bill-list base at h_v_IF_POInStockBillList, keeping rows with a 审核人 but no 关闭人 or
 * 行关闭人, sorted by 单据号 descending then hsubid, keyed on 供应商.
 */
using System.Windows.Forms;
using Pub_Class;
using DBUtility;
 

namespace DAL
{
   public class Cls_S_IF_POInStockBill : Cls_S_Xt_BaseBill
   {
       public Cls_S_IF_POInStockBill()
            : base()
        {
            ViewName = "h_v_IF_POInStockBillList";
            mvarReportTitle = "收料通知单";
            mvarItemKey = "1103";
            sCondtion = "   and isnull(审核人,'')<>'' and isnull(关闭人,'')='' and isnull(行关闭人,'')='' ";
            sOrderSql = " order by 单据号 desc,hsubid ";
            sKeyCol = "供应商";
        }
    }
}
