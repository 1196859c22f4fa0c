namespace Model
{
    /// <summary>
    /// 委外加工入库单扫描分层记录（Kf_ICStockBillSub_WMS）
    /// </summary>
    public class ClsKf_EntrustInBillScheme_K3 : ClsKf_POStockInBillScheme_K3
    {
    }
}
