/*
 * Outsourced receipt detail line holding only its keys and source bill type.
 */
namespace Model
{
    /// <summary>
    /// 委外加工入库单表体（K3 ICStockBillEntry）
    /// </summary>
    public class ClsKf_EntrustInBillSub_K3
    {
        public long HInterID, HEntryID;
        public string HSourceBillType;
    }
}
