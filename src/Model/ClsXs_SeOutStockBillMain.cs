/*
 * A field-only bill header with no methods. It holds the usual keys, bill number, int status, and
 * string maker and checker fields, plus the bools HCloseType and HDFflag and five strings. It also
 * has nine long keys from HSSID to HConveyTypeID, a float HExRate and a double HConveyMoney.
 */
using System;

namespace Model
{
    /// <summary>
    /// 发货通知单表头
    /// </summary>
    public class ClsXs_SeOutStockBillMain
    {
        public long HInterID, HYear, HPeriod, HCheckItemNowID, HCheckItemNextID, HCheckFlowID;
        public string HBillNo, HBillType, HBillSubType, HRemark;
        public DateTime HDate;
        public int HBillStatus;
        public string HBacker, HBackDate, HChecker, HCheckDate, HMaker, HMakeDate, HUpDater, HUpDateDate, HCloseMan, HCloseDate, HDeleteMan, HDeleteDate;
        public bool HCloseType, HDFflag;
        public string HAddress, HExplanation, HInnerBillNo, HLinkMan, HLinkPhone;
        public long HSSID, HCusID, HWHID, HCurID, HEmpID, HManagerID, HDeptID, HConveyCompID, HConveyTypeID;
        public float HExRate;
        public double HConveyMoney;
    }
}
