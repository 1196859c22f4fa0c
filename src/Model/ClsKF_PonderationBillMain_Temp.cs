/*
 * Temporary row for a ponderation bill: bar code, material, process, two warehouses and two stock
 * places, group, quantity and piece count, address, and a link to its source bill line.
 */
namespace Model
{
    public class ClsKF_PonderationBillMain_Temp
    {
        public long HItemID;
        public long HInterID;
        public string HBarCode;
        public long HMaterID;
        public long HProcID;
        public long HWhID;
        public long HSCWHID;
        public long HStockPlaceID;
        public long HOutStockPlaceID;
        public long HGroupID;
        public double HQty;
        public double HPieceQty;
        public string HAddr;
        public string HSourceBillType;
        public long HSourceInterID;
        public long HSourceEntryID;
    }
}
