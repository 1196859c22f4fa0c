/*
 * Purchase-receipt header for the OBDAREX side with nearly the same fields as the K3 header:
 * number and type, date, department, staff, supplier, warehouses, current account and purchase
 * style, red-blue flag and checker, with HCheckDate a string.
 */
namespace Model
{
    public class ClsKf_POStockInBillMain_OBDAREX : DBUtility.ClsXt_BaseBillMain
    {
        public long HInterID;
        public string HBillNo;
        public string HBillType;
        public System.DateTime HDate;
        public string HRemark;
        public long HDeptID;
        public long HEmpID;
        public long HManagerID;
        public long HSupID;
        public long HSecManagerID;
        public long HWHID;
        public long HKeeperID;
        public string HExplanation;
        public bool HRedBlueFlag;
        public long HSCWHID;
        public long HCussentAcctID;
        public long HPOStyle;
        public string HMaker;
        public string HCheckDate;
        public string HChecker;
    }
}
