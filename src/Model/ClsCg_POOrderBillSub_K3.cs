/*
 * Purchase-order detail line keyed by HInterID and HEntryID, holding quantity, price, tax and
 * line-total amounts and a link to its source bill.
 */
using System;

namespace Model
{
    /// <summary>
    /// 采购订单表体（K3 POOrderEntry）
    /// </summary>
    public class ClsCg_POOrderBillSub_K3
    {
        public long HInterID, HEntryID, HMaterID, HUnitID, HSourceInterID, HSourceEntryID;
        public double HQty, HPrice, HTaxPrice, HMoney, HTaxRate, HTaxMoney, HlineTotal;
        public DateTime HDate;
        public string HRemark, HSourceBillType, HSourceBillNo;
    }
}
