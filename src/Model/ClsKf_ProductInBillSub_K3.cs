/*
 * Product-receipt detail line; Fauxqty fills both quantity columns of the insert, and HBarCode is
 * carried but not written.
 */
using System;

namespace Model
{
    /// <summary>
    /// 产品入库单表体（K3 ICStockBillEntry）
    /// </summary>
    public class ClsKf_ProductInBillSub_K3
    {
        public long HInterID, HEntryID, FDCStockID, HSPID, FItemID, FUnitID, FICMOInterID, HSourceInterID, HSourceEntryID;
        public double Famount, Fauxprice, Fauxqty;
        public string FBatchNo, Fnote, FICMOBillNo, HSourceBillType, HSourceBillNo, HBarCode;
    }
}
