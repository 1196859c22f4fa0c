/*
 * Purchase-order detail line plus material number, name and model and unit number and name for
 * display.
 */
namespace Model
{
    /// <summary>
    /// 采购订单表体（带名称，h_v_K3_POOrderBillSub_View）
    /// </summary>
    public class ClsCg_POOrderBillSub_K3_View : ClsCg_POOrderBillSub_K3
    {
        public string HMaterNumber, HMaterName, HMaterModel, HUnitNumber, HUnitName;
    }
}
