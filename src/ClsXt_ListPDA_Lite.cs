/*
 * Several list query classes, each of which only sets inherited fields in its constructor: a view
 * name, a select-list fragment, a condition fragment and an ORDER BY fragment, plus a report
 * title, item key and key column in one case.
 */
using Pub_Class;

namespace DAL
{
    public class Cls_S_K3_SEOrderBill_Red_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_K3_SEOrderBill_Red_Lite()
        {

            ViewName = "h_v_K3_SEOrderBillList_Red_Lite";
            // The select-list fragment " top 10 * " takes at most ten rows, with all columns of
            // the view.
            sShowItemSql = " top 10 * ";
            sCondtion = "";
            // Sorts by bill number, newest first, then by material number within a bill.
            sOrderSql = " order by 单据号 desc,hmaternumber ";

        }
    }

    public class Cls_S_K3_OtherInBill_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_K3_OtherInBill_Lite()
        {

            ViewName = "h_v_K3_OtherInBillList_Lite";
            sShowItemSql = " top 10 * ";
            sCondtion = "";
            sOrderSql = " order by 单据号 desc,hmaternumber ";

        }
    }

    public class Cls_S_IF_POOrderBackBill_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_POOrderBackBill_Lite()
        {

            ViewName = "h_v_IF_POOrderBackBillList_Lite";
            sShowItemSql = " top 10 * ";
            sCondtion = "";
            sOrderSql = " order by 单据号 desc,hmaternumber ";

        }
    }




    public class Cls_S_IFCLD_ICMOList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IFCLD_ICMOList()
        {

            ViewName = "h_v_IFCLD_ICMOBillList_Source";
            mvarReportTitle="生产订单";
            mvarItemKey = "3710";
            // The condition begins with " and " so that it can follow an existing WHERE clause. It
            // keeps orders whose task quantity exceeds the received quantity, treating null as 0,
            // and whose status is not closed. Example: a task quantity of 100 with a null received
            // quantity gives 100 > 0, so the row is kept.
            sCondtion = " and 任务数量>isnull(入库数量,0)  and 状态<>'结案' ";
            sOrderSql = "   order by 单据号  ";
            // The department column is the key column of this list.
            sKeyCol = "部门";


        }
    }

    public class Cls_S_IF_SEOrderBill_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_SEOrderBill_Lite()
        {

            ViewName = "h_v_IF_SEOrderBillList_Lite";
            sShowItemSql = " top 10 * ";
            sCondtion = "";
            sOrderSql = " order by 单据号 desc,hmaternumber ";

        }
    }

    public class Cls_S_OBDAREX_PPBomList_Lite : Cls_S_Xt_BaseBill
    {
        public Cls_S_OBDAREX_PPBomList_Lite()
        {

            ViewName = "h_v_OBDAREX_PPBomList_Lite";
            // The select list is " * " with no TOP, and the ORDER BY is empty, so all rows come
            // back in server order.
            sShowItemSql = " * ";
            sCondtion = "";
            sOrderSql = "";

        }
    }

}
