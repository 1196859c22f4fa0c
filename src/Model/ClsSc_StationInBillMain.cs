/*
 * A field-only bill header with no methods, which ClsSc_StationEntrustInBillMain inherits
 * unchanged. Besides the common header fields it holds HICMO, HProcPlan and HProcExch links and
 * five double amounts. It also holds a DateTime HStationInTime, the keys HGroupID, HDeptID and
 * HEmpID, and the bar-code fields.
 */
using System;

namespace Model
{
    public class ClsSc_StationInBillMain
    {
        public long HInterID;
        public string HBillNo;
        public DateTime HDate;
        public long HYear;
        public long HPeriod;
        public long HCheckItemNowID;
        public long HCheckItemNextID;
        public long HCheckFlowID;
        public string HRemark;
        public int HBillStatus;
        public string HBillType;
        public string HBillSubType;
        public string HMaker;
        /// <summary>
        /// Only HDate, HStationInTime and HBarCodeMakeDate are DateTime; HMakeDate and the other
        /// date fields down to HDeleteDate are strings.
        /// </summary>
        public string HMakeDate;
        public string HUpDateDate;
        public string HUpDater;
        public string HBackDate;
        public string HBacker;
        public string HCheckDate;
        public string HChecker;
        public string HCloseDate;
        public string HCloseMan;
        public string HDeleteDate;
        public string HDeleteMan;
        public int HPrintQty;
        public long HSupID;
        public double HQty;
        public double HPrice;
        public double HMoney;
        /// <summary>
        /// Each linked bill is held as its keys plus its bill number; nothing here checks that they
        /// agree.
        /// </summary>
        public long HICMOInterID;
        public string HICMOBillNo;
        public long HProcPlanInterID;
        public long HProcPlanEntryID;
        public string HProcPlanBillNo;
        public long HProcExchInterID;
        public long HProcExchEntryID;
        public string HProcExchBillNo;
        public long HMaterID;
        public long HProcID;
        public double HICMOQty;
        public double HPlanQty;
        public DateTime HStationInTime;
        public long HSourceID;
        public long HGroupID;
        public long HDeptID;
        public long HEmpID;
        public string HReportType;
        public string HBarCode;
        public string HAddr;
        public string HBarCodeMaker;
        public DateTime HBarCodeMakeDate;
    }
}
