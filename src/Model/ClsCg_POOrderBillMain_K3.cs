/*
 * Purchase-order header fields keyed by HInterID, extending ClsXt_BaseBillMain; HMakeDate and
 * HCheckDate are strings while HDate is a DateTime.
 */
using System;

namespace Model
{
    /// <summary>
    /// 采购订单表头（K3 POOrder）
    /// </summary>
    public class ClsCg_POOrderBillMain_K3 : DBUtility.ClsXt_BaseBillMain
    {
        public long HInterID, HCusID, HCurID, HDeptID, HEmpID, HMangerID, HSSID, HCheckerID;
        public string HBillNo, HExplanation, HAddress, HMakeDate, HCheckDate;
        public DateTime HDate;
        public double HExRate;
    }
}
