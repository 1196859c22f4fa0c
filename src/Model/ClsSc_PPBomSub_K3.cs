/*
 * A field-only entry row mixing HInterID and HEntryID with F-prefixed fields: twelve longs in all,
 * nine doubles, one DateTime and five strings.
 */
using System;

namespace Model
{
    /// <summary>
    /// 生产投料单表体（K3 PPBomEntry）
    /// </summary>
    public class ClsSc_PPBomSub_K3
    {
        public long HInterID, HEntryID, FItemID, FMaterielType, FUnitID, FStockID, FSPID, FBackFlush, FOPerID, FMachinePos, FOperSN, FBomInterID;
        public double FQtyScrap, FBOMInPutAuxQTY, FScrap, FAuxQtyLoss, FAuxQtyPick, FAuxQtyMust, FAuxStockQty, FDisCardAuxQty, FAuxQtySupply;
        public DateTime FSendItemDate;
        public string FBatchNo, FNote, FPositionNo, FItemSize, FItemSuite;
    }
}
