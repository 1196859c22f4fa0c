/*
 * A field-only record with no methods: one DateTime, five strings, a long HBillStatus and two bool
 * flags.
 */
using System;

namespace Model
{
    /// <summary>
    /// 个人微讯
    /// </summary>
    public class ClsOA_EmpMinMessage
    {
        public DateTime HDate;
        public string HSendMan, HReceiveMan, HDescription, HBillType;
        public long HBillStatus;
        public bool HReadFlag, HSystemFlag;
    }
}
