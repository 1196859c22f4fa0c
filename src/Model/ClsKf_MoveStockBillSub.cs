/*
 * Stock-transfer detail line keyed by HInterID and HEntryID: material, property, units and rate,
 * quantities, price and money, two warehouses and places, batch, relation totals, close state, and
 * links to the source bill, the purchase order and the HSeOrder bill.
 */
namespace Model
{
    public class ClsKf_MoveStockBillSub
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
        public System.DateTime HEntryCloseDate;
        public string HRemark;
        public long HMaterID;
        public long HPropertyID;
        public long HSecUnitID;
        /// <summary>
        /// HSecUnitRate is a float, while the quantities and money are doubles.
        /// </summary>
        public float HSecUnitRate;
        public long HUnitID;
        public double HQtyMust;
        public double HQty;
        public double HPrice;
        public double HMoney;
        public long HWHID;
        public long HSCWHID;
        public long HSPID;
        public long HSCSPID;
        public long HPOOrderInterID;
        public long HPOOrderEntryID;
        public string HPOOrderBillNo;
        public long HSeOrderInterID;
        public long HSeOrderEntryID;
        public string HSeOrderBillNo;
        public string HBatchNo;
    }
}
