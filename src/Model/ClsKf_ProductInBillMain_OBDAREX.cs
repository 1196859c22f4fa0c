/*
 * Product-receipt header for the OBDAREX side with the same fields as the K3 header except
 * HBillType; the F-named fields keep the K3 column names.
 */
namespace Model
{
    public class ClsKf_ProductInBillMain_OBDAREX : DBUtility.ClsXt_BaseBillMain
    {
        public long HInterID;
        public string HBillNo;
        public System.DateTime HDate;
        public string HRemark;
        public long HEmpID;
        public long HManagerID;
        public long FDCStockID;
        public long FDeptID;
        public long FFManagerID;
        public long FSManagerID;
        public string HMaker;
        public string HCheckDate;
        public string HChecker;
    }
}
