/*
 * Purchase-order header with display names of customer, currency, department, staff and checker
 * added to the inherited ID fields.
 */
namespace Model
{
    /// <summary>
    /// 采购订单表头（带名称，h_v_K3_POOrderBillMain_View）
    /// </summary>
    public class ClsCg_POOrderBillMain_K3_View : ClsCg_POOrderBillMain_K3
    {
        public string HCusName, HCurName, HDeptName, HEmpName, HMangerName, HSSName, HBillerName, HCheckerName;
    }
}
