/*
 * A field-only bill header with no methods. It holds the usual keys, bill number and type, int
 * status, and string maker and checker fields. It adds HPrintQty, HBackRemark, an HMainSource bill
 * reference, eleven text fields, HDeptID, HEmpID, HSupID and HCurID, a DateTime HPlanEndDate and
 * four doubles.
 */
using System;

namespace Model
{
    /// <summary>
    /// 模具采购合同表头
    /// </summary>
    public class ClsSc_MouldPOContractBillMain
    {
        public long HInterID, HYear, HPeriod, HCheckItemNowID, HCheckItemNextID, HCheckFlowID, HPrintQty;
        public string HBillNo, HBillType, HBillSubType, HRemark, HBackRemark;
        public DateTime HDate;
        public int HBillStatus;
        public string HBacker, HBackDate, HChecker, HCheckDate, HMaker, HMakeDate, HUpDater, HUpDateDate, HCloseMan, HCloseDate, HDeleteMan, HDeleteDate;
        public bool HCloseType;
        public string HMainSourceBillType, HMainSourceBillNo;
        public long HMainSourceInterID, HMainSourceEntryID;
        public string HContractName, HAnalyse, HKeyAolve, HPlanResult, HAdvice, HMouldNo, HName, HModel, HModel2, HExplanation, HInnerBillNo;
        public long HDeptID, HEmpID, HSupID, HCurID;
        public DateTime HPlanEndDate;
        public double HQty, HPrice, HMoney, HDesignLife;
    }
}
