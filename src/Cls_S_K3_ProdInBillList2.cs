/*
 * Points the bill-list base at h_v_Kf_ProductInBillList_K3 with item key 2, a blank filter, 单据号 in
 * descending order, and 部门 as the key column.
 */
using System.Windows.Forms;
using Pub_Class;
using DBUtility;

namespace DAL
{
   public class Cls_S_K3_ProdInBillList2 : Cls_S_Xt_BaseBill
   {
       public Cls_S_K3_ProdInBillList2()
            : base()
        {
            ViewName = "h_v_Kf_ProductInBillList_K3";
            mvarReportTitle = "KD产品入库单";
            mvarItemKey = "2";
            sCondtion = "  ";
            sOrderSql = "  order by 单据号 desc ";
            sKeyCol = "部门";
        }
    }
}
