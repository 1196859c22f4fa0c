/*
 * Outsourced-processing receipt header keyed by HInterID, with supplier, warehouse, managers,
 * keeper and source transaction type; the check date is a string.
 */
using System;

namespace Model
{
    /// <summary>
    /// 委外加工入库单表头（K3 ICStockBill）
    /// </summary>
    public class ClsKf_EntrustInBillMain_K3 : DBUtility.ClsXt_BaseBillMain
    {
        public long HInterID, HSupID, HWHID, HSecManagerID, HKeeperID, HSourceTranType;
        public string HBillNo, HBillType, HRemark, HMaker, HCheckDate, HChecker;
        public DateTime HDate;
    }
}
