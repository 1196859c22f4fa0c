/*
 * Builds the header and detail insert statements for purchase-receipt and product-receipt bills in
 * the K3 stock tables. Each public builder pairs a fixed column list with values taken from its
 * model, plus constants, and hands both to Fun_InsertSQL, which turns every value into a quoted
 * literal. Columns and values are matched by position only, so adding a column means adding its
 * value at the same place in the list.
 */
using System;
using System.Globalization;
using Model;

namespace DAL
{
    /// <summary>
    /// K3单据SQL：外购入库单、产品入库单的表头（ICStockBill）与表体（ICStockBillEntry）插入语句。
    /// 调用方以 oCnK3.RunProc(sql) 执行，故值不能另行绑定参数：每个值都写成带引号的文字常量（单引号加倍，日期 yyyy-MM-dd HH:mm:ss，数字不随区域设置），不会改变语句。
    /// 各K3版本写入的列相同，sVersionNum 不改变语句。
    /// </summary>
    public static class K3_BaseFun
    {
        //外购入库单表头
        public static string Fun_GetAddBillMainSQL_POStockIn(ClsKf_POStockInBillMain_K3 omodel, string sVersionNum)
        {
            // Constants fill fixed header fields: FBrNo "0", zeros for the status fields, 72 for
            // FSelTranType, an empty FPOOrdBillNo, and FROB 1 when HRedBlueFlag is true, -1 when
            // false; HDate also feeds FSettleDate.
            return Fun_InsertSQL("ICStockBill", "FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FFManagerID,FSManagerID,FBillerID,FPOStyle,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount,FNote,FDCStockID,FSCStockID",
                omodel.HInterID, omodel.HBillNo, "0", omodel.HBillType, 0, 0, 0, 0, omodel.HRedBlueFlag ? 1 : -1, 0, omodel.HDate, omodel.HSupID, omodel.HSecManagerID, omodel.HKeeperID, omodel.HBillerID, omodel.HPOStyle,
                "", 0, 0, 72, 0, omodel.HExplanation, omodel.HDeptID, omodel.HManagerID, omodel.HEmpID, omodel.HCussentAcctID, 0, omodel.HDate, 0, omodel.HRemark, omodel.HWHID, omodel.HSCWHID);
        }

        //外购入库单表体
        public static string Fun_GetAddBillSubSQL_POStockIn(ClsKf_POStockInBillSub_K3 omodelSub, string sVersionNum)
        {
            // HSecUnitRate goes to FSecCoefficient and HPrice to Fauxprice; the 24 columns and 24
            // values line up in order.
            return Fun_InsertSQL("ICStockBillEntry", "FInterID,FEntryID,FBrNo,FItemID,FAuxPropID,FUnitID,FSecCoefficient,FDCStockID,FSCStockID,FDCSPID,FNote,FQty,FAuxQty,FQtyMust,Fauxprice,FAmount,FBatchNo,FSourceInterId,FSourceEntryID,FSourceTranType,FSourceBillNo,FOrderBillNo,FOrderInterID,FOrderEntryID",
                omodelSub.HInterID, omodelSub.HEntryID, "0", omodelSub.HMaterID, omodelSub.HPropertyID, omodelSub.HUnitID, omodelSub.HSecUnitRate, omodelSub.HWHID, omodelSub.HSCWHID, omodelSub.HSPID, omodelSub.HRemark,
                omodelSub.HQty, omodelSub.HAuxQty, omodelSub.HQtyMust, omodelSub.HPrice, omodelSub.HMoney, omodelSub.HBatchNo, omodelSub.HSourceInterID, omodelSub.HSourceEntryID, omodelSub.HSourceBillType, omodelSub.HSourceBillNo,
                omodelSub.HPOOrderBillNo, omodelSub.HPOOrderInterID, omodelSub.HPOOrderEntryID);
        }

        //产品入库单表头
        public static string Fun_GetAddBillMainSQL_ProdIn(ClsKf_ProductInBillMain_K3 omodel, string sVersionNum)
        {
            // Product receipts always write FROB 1 and FSelTranType 85 and take department, stock
            // and managers from the F-named model fields.
            return Fun_InsertSQL("ICStockBill", "FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FDeptID,FNote,FFManagerID,FSManagerID,FBillerID,FSelTranType,FManageType,FPrintCount,FDCStockID,FEmpID,FManagerID",
                omodel.HInterID, omodel.HBillNo, "0", omodel.HBillType, 0, 0, 0, 0, 1, 0, omodel.HDate, omodel.FDeptID, omodel.HRemark, omodel.FFManagerID, omodel.FSManagerID, omodel.HBillerID, 85, 0, 0, omodel.FDCStockID, omodel.HEmpID, omodel.HManagerID);
        }

        //产品入库单表体
        public static string Fun_GetAddBillSubSQL_ProdIn(ClsKf_ProductInBillSub_K3 omodelSub, string sVersionNum)
        {
            // Fauxqty is written to both FQty and FAuxQty, so the two quantities are always equal
            // on product receipt lines.
            return Fun_InsertSQL("ICStockBillEntry", "FInterID,FEntryID,FBrNo,FItemID,FUnitID,FDCStockID,FDCSPID,FNote,FQty,FAuxQty,Fauxprice,FAmount,FBatchNo,FICMOInterID,FICMOBillNo,FSourceInterId,FSourceEntryID,FSourceTranType,FSourceBillNo",
                omodelSub.HInterID, omodelSub.HEntryID, "0", omodelSub.FItemID, omodelSub.FUnitID, omodelSub.FDCStockID, omodelSub.HSPID, omodelSub.Fnote, omodelSub.Fauxqty, omodelSub.Fauxqty, omodelSub.Fauxprice, omodelSub.Famount,
                omodelSub.FBatchNo, omodelSub.FICMOInterID, omodelSub.FICMOBillNo, omodelSub.HSourceInterID, omodelSub.HSourceEntryID, omodelSub.HSourceBillType, omodelSub.HSourceBillNo);
        }

        //插入语句：值依次写成文字常量
        private static string Fun_InsertSQL(string sTable, string sColumns, params object[] oValues)
        {
            string[] sValues = new string[oValues.Length];
            for (int i = 0; i < oValues.Length; i++)
                sValues[i] = "'" + (oValues[i] is DateTime ? ((DateTime)oValues[i]).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(oValues[i], CultureInfo.InvariantCulture)).Replace("'", "''") + "'";
            // Values are joined with commas inside values(...), in the same order as sColumns.
            return "Insert Into " + sTable + " (" + sColumns + ") values(" + string.Join(",", sValues) + ")";
        }
    }
}
