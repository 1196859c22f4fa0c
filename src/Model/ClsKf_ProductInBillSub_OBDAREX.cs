/*
 * Product-receipt detail line for the OBDAREX side with the same fields as the K3 line: material,
 * unit, warehouse and place, quantity, price and amount, batch, note, ICMO link, source line and
 * bar code.
 */
namespace Model
{
    public class ClsKf_ProductInBillSub_OBDAREX
    {
        public long HInterID;
        public long HEntryID;
        public double Famount;
        public double Fauxprice;
        public double Fauxqty;
        public string FBatchNo;
        public long FDCStockID;
        public long HSPID;
        public long FItemID;
        public long FUnitID;
        public string Fnote;
        public long FICMOInterID;
        public string FICMOBillNo;
        public long HSourceInterID;
        public long HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public string HBarCode;
    }
}
