/*
 * Detail line of a cost-adjustment bill, keyed by HInterID and HEntryID, with material, unit,
 * warehouse and place IDs, amounts and its source-bill link.
 */
using System;

namespace Model
{
    /// <summary>
    /// 成本调整单表体
    /// </summary>
    public class ClsCB_ChangeMoneyBillSub
    {
        public long HInterID, HEntryID, HSourceInterID, HSourceEntryID;
        public string HBillNo_bak, HCloseMan, HRemark, HSourceBillNo, HSourceBillType;
        public DateTime HEntryCloseDate;
        public bool HCloseType;
        public double HRelationQty, HRelationMoney, HQty, HQtyMust, HPrice, HMoney;
        public long HMaterID, HUnitID, HWHID, HSCWHID, HSPID, HSCSPID;
        /// <summary>
        /// HBatchNo starts as an empty string; the other strings start null.
        /// </summary>
        public string HBatchNo = "";
    }
}
