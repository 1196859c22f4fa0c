/*
 * Scan record for a receipt line: bar code, material, process, warehouse, group, quantity, scan
 * address, maker and time, and the source bill line it came from.
 */
using System;

namespace Model
{
    /// <summary>
    /// 入库单扫描分层记录（Kf_ICStockBillSub_WMS）
    /// </summary>
    public class ClsKf_POStockInBillScheme_K3
    {
        public long HInterID, HEntryID, HItemID, HMaterID, HProcID, HWhID, HGroupID, HSourceInterID, HSourceEntryID, HSourceItemID;
        public double HQty;
        public string HBillType, HBarCode, HAddr, HMaker, HSourceBillType, HSourceBillNo;
        public DateTime HMakeDate;
    }
}
