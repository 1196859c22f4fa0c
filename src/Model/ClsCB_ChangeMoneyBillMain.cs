/*
 * Header record of a cost-adjustment bill: bill number, type and status, accounting year and
 * period, check-flow position, audit names and dates, a source-bill link, and partner, warehouse
 * and staff IDs.
 */
using System;

namespace Model
{
    /// <summary>
    /// 成本调整单表头
    /// </summary>
    public class ClsCB_ChangeMoneyBillMain
    {
        public long HInterID, HYear, HPeriod, HCheckItemNowID, HCheckItemNextID, HCheckFlowID, HPrintQty;
        public string HBillNo, HBillType, HBillSubType, HRemark, HBacker, HBackRemark, HChecker, HMaker, HUpDater, HCloseMan, HDeleteMan;
        public DateTime HDate, HBackDate, HCheckDate, HMakeDate, HUpDateDate, HCloseDate, HDeleteDate;
        public int HBillStatus;
        public bool HCloseType;
        /// <summary>
        /// Only HMainSourceBillNo starts as an empty string; HMainSourceBillType and the other
        /// strings start null.
        /// </summary>
        public string HMainSourceBillType, HMainSourceBillNo = "";
        public long HMainSourceInterID, HMainSourceEntryID;
        public long HSupID, HWHID, HSCWHID, HEmpID, HManagerID, HSecManagerID, HKeeperID, HDeptID;
        public string HExplanation, HInnerBillNo;
    }
}
