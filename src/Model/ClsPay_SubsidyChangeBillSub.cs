/*
 * A field-only entry row: long keys, source bill type and number, two double relation amounts, and
 * a close flag with its DateTime.
 */
using System;

namespace Model
{
    /// <summary>
    /// 补助调整单表体
    /// </summary>
    public class ClsPay_SubsidyChangeBillSub
    {
        public long HInterID, HEntryID, HSourceInterID, HSourceEntryID;
        public string HSourceBillType, HSourceBillNo, HCloseMan, HRemark;
        public double HRelationQty, HRelationMoney;
        public bool HCloseType;
        public DateTime HEntryCloseDate;
    }
}
