/*
 * Product-receipt header for the ICStockBill insert; its F-named fields go straight to the K3
 * columns of the same name.
 */
using System;

namespace Model
{
    /// <summary>
    /// 产品入库单表头（K3 ICStockBill）
    /// </summary>
    public class ClsKf_ProductInBillMain_K3 : DBUtility.ClsXt_BaseBillMain
    {
        public long HInterID, HEmpID, HManagerID, FDCStockID, FDeptID, FFManagerID, FSManagerID;
        public string HBillNo, HBillType, HRemark, HMaker, HCheckDate, HChecker;
        public DateTime HDate;
    }
}
