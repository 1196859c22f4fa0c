/*
 * A field-only entry row: the usual keys, source bill fields and close flag, the doubles HQty,
 * HPrice and HMoney, the longs HMaterID, HUnitID and HWHID, and an HSeOrder link.
 */
using System;

namespace Model
{
    /// <summary>
    /// 发货通知单表体
    /// </summary>
    public class ClsXs_SeOutStockBillSub
    {
        public long HInterID, HEntryID, HSourceInterID, HSourceEntryID;
        public string HSourceBillType, HSourceBillNo, HCloseMan, HRemark;
        public double HRelationQty, HRelationMoney, HQty, HPrice, HMoney;
        public bool HCloseType;
        public DateTime HEntryCloseDate;
        public long HMaterID, HUnitID, HWHID, HSeOrderInterID, HSeOrderEntryID;
        public string HSeOrderBillNo;
    }
}
