/*
 * A field-only bill header with no methods. It holds the usual keys, bill number, int status, and
 * string maker and checker fields, plus HChangeReason, HAddFlag held as text, the doubles HMoney,
 * HDiscount and HCash, and a bool HWriteFlag.
 */
using System;

namespace Model
{
    /// <summary>
    /// 补助调整单表头
    /// </summary>
    public class ClsPay_SubsidyChangeBillMain
    {
        public long HInterID, HYear, HPeriod, HCheckItemNowID, HCheckItemNextID, HCheckFlowID;
        public string HBillNo, HBillType, HBillSubType, HRemark;
        public DateTime HDate;
        public int HBillStatus;
        public string HBacker, HBackDate, HChecker, HCheckDate, HMaker, HMakeDate, HUpDater, HUpDateDate, HCloseMan, HCloseDate, HDeleteMan, HDeleteDate;
        public bool HCloseType;
        public string HChangeReason, HAddFlag;
        public double HMoney, HDiscount, HCash;
        public bool HWriteFlag;
    }
}
