/*
 * A field-only bill header with no methods. HDate is a DateTime and HBillStatus an int, while
 * HMakeDate, HCheckDate and the other date-named fields are strings.
 */
using System;

namespace Model
{
    /// <summary>
    /// 总经理信箱表头
    /// </summary>
    public class ClsOA_ManagerEmailMain
    {
        public long HInterID, HYear, HPeriod, HCheckItemNowID, HCheckItemNextID, HCheckFlowID;
        public string HBillNo, HBillType, HBillSubType, HRemark;
        public DateTime HDate;
        public int HBillStatus;
        public string HBacker, HBackDate, HChecker, HCheckDate, HMaker, HMakeDate, HUpDater, HUpDateDate, HCloseMan, HCloseDate, HDeleteMan, HDeleteDate;
        public bool HCloseType;
        public string HPhone, HContext, HDescription;
    }
}
