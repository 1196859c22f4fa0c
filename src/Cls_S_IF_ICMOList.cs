/*
 * Sets up the shared list base class to show rows from the h_v_IF_ICMOBillList_Source view,
 * ordered by 单据号 and keyed on 部门.
 */
using Pub_Class;
using System.Windows.Forms;
namespace DAL
{
    /// <summary>
    /// 生产任务流水显示类
    /// </summary>
    public class Cls_S_IF_ICMOList : Cls_S_Xt_BaseBill
    {
        public Cls_S_IF_ICMOList()
         {
             ViewName = "h_v_IF_ICMOBillList_Source";
            mvarReportTitle = "生产任务单";
            mvarItemKey = "3710";
            // Lists only rows where 任务数量 exceeds 入库数量, with null counted as 0, and 状态 is not '结案'.
            // For example, 100 against null is kept, but 100 against 100 is not.
            sCondtion = " and 任务数量>isnull(入库数量,0)  and 状态<>'结案' ";
            sOrderSql = "   order by 单据号  ";
            sKeyCol = "部门";
        }
    }
}
