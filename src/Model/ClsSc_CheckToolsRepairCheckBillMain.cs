/*
 * A field-only bill header with no methods. It holds the usual keys, bill number, int status, and
 * string maker and checker fields, plus the longs HCheckToolsID, HEmpID, HManagerID and HDeptID, a
 * DateTime HCheckBeginDate and three text fields.
 */
using System;

namespace Model
{
    /// <summary>
    /// 检具维修验收单表头
    /// </summary>
    public class ClsSc_CheckToolsRepairCheckBillMain
    {
        public long HInterID, HYear, HPeriod, HCheckItemNowID, HCheckItemNextID, HCheckFlowID;
        public string HBillNo, HBillType, HBillSubType, HRemark;
        public DateTime HDate;
        public int HBillStatus;
        public string HMaker, HMakeDate, HUpDater, HUpDateDate, HBacker, HBackDate, HChecker, HCheckDate, HCloseMan, HCloseDate, HDeleteMan, HDeleteDate;
        public long HCheckToolsID, HEmpID, HManagerID, HDeptID;
        public DateTime HCheckBeginDate;
        public string HCheckResult, HExplanation, HInnerBillNo;
    }
}
