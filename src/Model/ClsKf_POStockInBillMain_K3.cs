/*
 * Purchase-receipt header, keyed by HInterID, that feeds the ICStockBill insert in K3_BaseFun;
 * HRedBlueFlag true is written as FROB 1, false as -1.
 */
using System;

namespace Model
{
    /// <summary>
    /// 采购验收入库单表头（K3 ICStockBill）
    /// </summary>
    public class ClsKf_POStockInBillMain_K3 : DBUtility.ClsXt_BaseBillMain
    {
        public long HInterID, HDeptID, HEmpID, HManagerID, HSupID, HSecManagerID, HWHID, HKeeperID, HSCWHID, HCussentAcctID, HPOStyle, HMainSourceInterID;
        public string HBillNo, HBillType, HRemark, HExplanation, HMaker, HCheckDate, HChecker;
        public DateTime HDate;
        public bool HRedBlueFlag;
    }
}
