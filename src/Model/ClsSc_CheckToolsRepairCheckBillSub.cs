/*
 * A field-only entry row: the usual long keys, source bill fields and close flag, plus
 * HRepairCheckID, HManagerID and the text HRepairCheckContent.
 */
using System;

namespace Model
{
    /// <summary>
    /// 检具维修验收单表体
    /// </summary>
    public class ClsSc_CheckToolsRepairCheckBillSub
    {
        public long HInterID, HEntryID, HSourceInterID, HSourceEntryID;
        public string HSourceBillType, HSourceBillNo, HCloseMan, HRemark;
        public double HRelationQty, HRelationMoney;
        public bool HCloseType;
        public DateTime HEntryCloseDate;
        public long HRepairCheckID, HManagerID;
        public string HRepairCheckContent;
    }
}
