namespace Model
{
    public class ClsKf_ProductInBillScheme_OBDAREX
    {
        public long HInterID;
        public long HEntryID;
        public long HItemID;
        public string HBillType;
        public long HMaterID;
        public long HProcID;
        public long HWhID;
        public long HGroupID;
        public double HQty;
        public string HBarCode;
        public string HAddr;
        public string HMaker;
        public System.DateTime HMakeDate;
        public long HSourceInterID;
        public long HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public long HSourceItemID;
    }
}
