/*
 * Stock-transfer header with the usual bill fields: year and period, type and subtype, number,
 * status, check flow, audit names and dates, partner, warehouse and staff IDs, delivery contact
 * and conveyance details, and a red-blue flag.
 */
namespace Model
{
    public class ClsKf_MoveStockBillMain : DBUtility.ClsXt_BaseBillMain
    {
        public long HYear;
        public long HPeriod;
        public string HBillType;
        public string HBillSubType;
        public long HInterID;
        /// <summary>
        /// Only HDate is a DateTime; every other date on this header, such as HMakeDate and
        /// HCheckDate, is a string.
        /// </summary>
        public System.DateTime HDate;
        public string HBillNo;
        public int HBillStatus;
        public long HCheckItemNowID;
        public long HCheckItemNextID;
        public long HCheckFlowID;
        public string HRemark;
        public string HBackDate;
        public string HBacker;
        public string HCheckDate;
        public string HChecker;
        public string HMaker;
        public string HMakeDate;
        public string HUpDateDate;
        public string HUpDater;
        public string HCloseDate;
        public string HCloseMan;
        public bool HCloseType;
        public string HDeleteDate;
        public string HDeleteMan;
        public long HSupID;
        public long HWHID;
        public long HSCWHID;
        public long HEmpID;
        public long HManagerID;
        public long HSecManagerID;
        public long HKeeperID;
        public long HDeptID;
        public string HExplanation;
        public string HInnerBillNo;
        public string HAddress;
        public string HLinkMan;
        public string HLinkPhone;
        public long HConveyCompID;
        public long HConveyTypeID;
        public double HConveyMoney;
        public bool HRedBlueFlag;
        public string HMainSourceBillType;
    }
}
