/*
 * A field-only entry row with no methods. It holds the usual keys, source bill fields and close
 * flag, HWorker, HMater and HUnit references, four doubles, an HSeOrder link, an HICMO link and a
 * bar code.
 */
using System;

namespace Model
{
    public class ClsSc_ICMOReportBillSub
    {
        public long HInterID;
        public long HEntryID;
        public long HSourceInterID;
        public long HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public double HRelationQty;
        public double HRelationMoney;
        public string HCloseMan;
        public bool HCloseType;
        public DateTime HEntryCloseDate;
        public string HRemark;
        /// <summary>
        /// HWorker, HMater and HUnit each come as a long ID plus a string number; nothing here
        /// keeps a pair in agreement.
        /// </summary>
        public long HWorkerID;
        public string HWorkerNumber;
        public long HSourceID;
        public long HMaterID;
        public string HMaterNumber;
        public long HUnitID;
        public string HUnitNumber;
        public float HTimes;
        public double HQty;
        public double HQtyMust;
        public double HBadCount;
        public double HWasterQty;
        public long HSeOrderInterID;
        public long HSeOrderEntryID;
        public string HSeOrderBillNo;
        public long HICMOInterID;
        public string HICMOBillNo;
        public string HBarCode;
    }
}
