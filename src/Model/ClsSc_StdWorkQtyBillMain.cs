/*
 * A field-only bill header with no methods. It holds the usual keys, bill number, int status, and
 * string maker and checker fields, plus an HICMO link, HSourceID, HGroupID and HMaterID.
 */
using System;

namespace Model
{
    public class ClsSc_StdWorkQtyBillMain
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
        /// Only HDate is a DateTime; HMakeDate and the other date fields are strings.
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
        public long HICMOInterID;
        public string HICMOBillNo;
        /// <summary>
        /// These three are float, not double like the amounts in the other bills.
        /// </summary>
        public float HCycle;
        public float HOutput;
        public float HStdQty;
        public long HSourceID;
        public long HGroupID;
        public long HMaterID;
    }
}
