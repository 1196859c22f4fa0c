/*
 * A field-only entry row: four long keys, source bill text, two doubles, a close flag and a
 * DateTime HEntryCloseDate.
 */
using System;

namespace Model
{
    /// <summary>
    /// 总经理信箱表体
    /// </summary>
    public class ClsOA_ManagerEmailSub
    {
        public long HInterID, HEntryID, HSourceInterID, HSourceEntryID;
        public string HSourceBillType, HSourceBillNo, HCloseMan, HRemark;
        public double HRelationQty, HRelationMoney;
        public bool HCloseType;
        public DateTime HEntryCloseDate;
    }
}
