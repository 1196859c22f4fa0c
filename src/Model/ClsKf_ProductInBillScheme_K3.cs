namespace Model
{
    /// <summary>
    /// 产品入库单扫描分层记录（Kf_ICStockBillSub_WMS）
    /// </summary>
    public class ClsKf_ProductInBillScheme_K3 : ClsKf_POStockInBillScheme_K3
    {
    }
}
