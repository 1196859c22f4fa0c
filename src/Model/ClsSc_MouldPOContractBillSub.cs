namespace Model
{
    /// <summary>
    /// 模具采购合同表体
    /// </summary>
    public class ClsSc_MouldPOContractBillSub
    {
    }
}
