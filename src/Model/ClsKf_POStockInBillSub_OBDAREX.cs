/*
 * Purchase-receipt detail line for the OBDAREX side with the same fields as the K3 line: material,
 * property, unit and second-unit rate, warehouses and place, quantities, price and money, batch,
 * source line and purchase-order line.
 */
namespace Model
{
    public class ClsKf_POStockInBillSub_OBDAREX
    {
        public long HInterID;
        public long HEntryID;
        public long HMaterID;
        public long HPropertyID;
        public long HUnitID;
        /// <summary>
        /// HSecUnitRate is a double here, matching the K3 line.
        /// </summary>
        public double HSecUnitRate;
        public long HWHID;
        public long HSCWHID;
        public long HSPID;
        public string HRemark;
        public double HQty;
        public double HAuxQty;
        public double HQtyMust;
        public double HPrice;
        public double HMoney;
        public string HBatchNo;
        public long HSourceInterID;
        public long HSourceEntryID;
        public string HSourceBillType;
        public string HSourceBillNo;
        public string HPOOrderBillNo;
        public long HPOOrderInterID;
        public long HPOOrderEntryID;
    }
}
