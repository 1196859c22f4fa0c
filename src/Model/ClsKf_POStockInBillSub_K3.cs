/*
 * Purchase-receipt detail line that K3_BaseFun writes to ICStockBillEntry, mapping HPropertyID to
 * FAuxPropID, HSecUnitRate to FSecCoefficient and the purchase-order fields to the FOrder columns.
 */
using System;

namespace Model
{
    /// <summary>
    /// 采购验收入库单表体（K3 ICStockBillEntry）
    /// </summary>
    public class ClsKf_POStockInBillSub_K3
    {
        public long HInterID, HEntryID, HMaterID, HPropertyID, HUnitID, HWHID, HSCWHID, HSPID, HSourceInterID, HSourceEntryID, HPOOrderInterID, HPOOrderEntryID;
        public double HSecUnitRate, HQty, HAuxQty, HQtyMust, HPrice, HMoney;
        public string HRemark, HBatchNo, HSourceBillType, HSourceBillNo, HPOOrderBillNo;
    }
}
