/*
 * Loads one stock-in bill from ICStockBill and ICStockBillEntry into omodel and DetailColl, and
 * loads its WMS scan rows into DetailSubColl. It also creates bills for the PDA. Each AddBill_PDA
 * variant runs four steps in order inside a transaction on oCnK3: an entry-insert procedure, a
 * header INSERT built from omodel, a relation-update procedure, and a check procedure. On any
 * exception the variant rolls back and rethrows. Callers must fill omodel before calling an add
 * method, because every header value is read from it. The WMS methods work on the inherited oCn
 * connection instead of oCnK3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pub_Class;
using SQLHelper;
using System.Data;
using Model;


namespace DAL
{
    /// <summary>
    /// 采购验收入库单对象  类被 PDA 使用
    /// </summary>
    public class ClsKf_POStockInBill_OBDAREX : DBUtility.ClsXt_BaseBill
    {

        /// <summary>
        /// Header model, filled by ShowBill and read by every AddBill_PDA variant. The variants
        /// take the ID, bill number, supplier, staff and biller from it, so it must be populated
        /// before they are called. ShowBill reuses this same instance, so any field it does not
        /// overwrite keeps its earlier value.
        /// </summary>
        public ClsKf_POStockInBillMain_OBDAREX omodel = new ClsKf_POStockInBillMain_OBDAREX();
        /// <summary>
        /// Entry lines, rebuilt by ShowBill in FEntryID order. The add methods do not read this
        /// list; entry rows are created by stored procedures keyed on omodel.HInterID and HBillNo.
        /// </summary>
        public List<ClsKf_POStockInBillSub_OBDAREX> DetailColl = new List<ClsKf_POStockInBillSub_OBDAREX>();

        /// <summary>
        /// Scan rows from Kf_ICStockBillSub_WMS, rebuilt by ShowBill_Scheme.
        /// </summary>
        public List<ClsKf_POStockInBillScheme_OBDAREX> DetailSubColl = new List<ClsKf_POStockInBillScheme_OBDAREX>();

        /// <summary>
        /// Connection for the ICStockBill tables. The write methods call BeginTran, RunProc and
        /// Commit on it, and call RollBack on it in their catch blocks.
        /// </summary>
        public ClsCNK3 oCnK3 = new ClsCNK3();

        /// <summary>
        /// BillType "1" is the FTranType value in the duplicate-number query and tags the WMS scan
        /// rows.
        /// </summary>
        public ClsKf_POStockInBill_OBDAREX()
        {
            // The key names match the header and entry tables that ShowBill queries; the extra
            // sub-key slots stay empty.
            MvarItemKeySub = "ICStockBillEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "ICStockBill";
            MvarReportTitle = "采购验收入库单";
            BillType = "1";
        }

        ~ClsKf_POStockInBill_OBDAREX()
        {
            // Only the entry list reference is dropped here; omodel, DetailSubColl and oCnK3 are
            // left as they are.
            DetailColl = null;
        }
        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {


            try
            {



                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;

                oCnK3.RollBack();
                throw ex;
            }

        }

        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        /// 
        public override bool AddBill(ref string sReturn)
        {

            try
            {



                return true;
            }
            catch (Exception ex)
            {

                sReturn = ex.Message;

                oCnK3.RollBack();
                throw ex;
            }

        }

        /// <summary>
        /// 查询单张单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {

            try
            {


                // lngBillKey is a long, so the concatenated filter contains only digits. If no row
                // is found, the method returns false before DetailColl.Clear, so the collections
                // still hold the previous bill.
                DataSet sdsMain = oCnK3.RunProcReturn("Select * from ICStockBill Where FInterID=" + lngBillKey.ToString() + "", "ICStockBill");

                if (sdsMain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";

                    return false;
                }

                omodel.HInterID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FInterID"].ToString());
                omodel.HBillNo = sdsMain.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // A null Fdate becomes an empty string, on which Convert.ToDateTime throws a
                // FormatException; that exception goes to the catch and is rethrown.
                omodel.HDate = Convert.ToDateTime(sdsMain.Tables[0].Rows[0]["Fdate"].ToString().Trim());


                omodel.HRemark = sdsMain.Tables[0].Rows[0]["FNote"].ToString().Trim();


                omodel.HDeptID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FDeptID"].ToString());
                omodel.HEmpID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FEmpID"].ToString());
                omodel.HManagerID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FManagerID"].ToString());

                omodel.HSupID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FSupplyID"].ToString());

                omodel.HSecManagerID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FFManagerID"].ToString());

                omodel.HWHID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FDCStockID"].ToString());
                omodel.HKeeperID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FSManagerID"].ToString());

                omodel.HExplanation = ClsPub.isStrNull(sdsMain.Tables[0].Rows[0]["FExplanation"].ToString());

                // Only FROB equal to 1 sets HRedBlueFlag true. Any other value, for example the -1
                // written by the Red add methods, yields false.
                if (ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FROB"]) == 1)
                {
                    omodel.HRedBlueFlag = true;

                }
                else
                {
                    omodel.HRedBlueFlag = false;
                }
                omodel.HSCWHID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FSCStockID"].ToString());
                omodel.HCussentAcctID = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FCussentAcctID"].ToString());
                omodel.HPOStyle = ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FPOStyle"].ToString());


                // The biller's display name comes from t_User. If no user row matches, HMaker is
                // not assigned and keeps whatever omodel held before.
                DataSet sds = oCnK3.RunProcReturn("select fname from t_User where fuserid=" +
                    ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FBillerID"]), "t_User");
                if (sds.Tables[0].Rows.Count != 0)
                {
                    omodel.HMaker = sds.Tables[0].Rows[0][0].ToString();
                }


                // The check date is kept as the raw trimmed text; a null column gives an empty
                // string.
                omodel.HCheckDate = sdsMain.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();

                // A checker ID of 0 is treated as unchecked, and HChecker is set to an empty
                // string. A nonzero ID with no matching t_User row leaves HChecker unchanged.
                if (ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    DataSet sdsCheck = oCnK3.RunProcReturn("select fname from t_User where fuserid=" +
                   ClsPub.isLong(sdsMain.Tables[0].Rows[0]["FCheckerID"]), "t_User");


                    if (sdsCheck.Tables[0].Rows.Count != 0)
                    {
                        omodel.HChecker = sdsCheck.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }




                // Ordering by FEntryID makes the position of each item in DetailColl follow the
                // entry sequence of the bill.
                DataSet sdsSub = oCnK3.RunProcReturn("Select * from ICStockBillEntry Where FInterID=" + lngBillKey.ToString() + " order by FEntryID ", "ICStockBillEntry");



                // The list is cleared first so that repeated ShowBill calls on the same object
                // replace the entries instead of appending to them.
                DetailColl.Clear();
                for (int m = 0; m < sdsSub.Tables[0].Rows.Count; m++)
                {


                    ClsKf_POStockInBillSub_OBDAREX osubmodel = new ClsKf_POStockInBillSub_OBDAREX();

                    osubmodel.HInterID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FInterID"].ToString());
                    osubmodel.HEntryID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FEntryID"].ToString());
                    osubmodel.HMaterID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FItemID"].ToString());
                    osubmodel.HPropertyID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FAuxPropID"].ToString());

                    osubmodel.HUnitID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FUnitID"].ToString());
                    osubmodel.HSecUnitRate = ClsPub.isDoule(sdsSub.Tables[0].Rows[m]["FSecCoefficient"].ToString());

                    osubmodel.HWHID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FDCStockID"].ToString());
                    osubmodel.HSCWHID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FSCStockID"].ToString());

                    osubmodel.HSPID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FDCSPID"].ToString());
                    osubmodel.HRemark = sdsSub.Tables[0].Rows[m]["FNote"].ToString().Trim();
                    osubmodel.HQty = ClsPub.isDoule(sdsSub.Tables[0].Rows[m]["FQty"].ToString());
                    osubmodel.HAuxQty = ClsPub.isDoule(sdsSub.Tables[0].Rows[m]["FAuxQty"].ToString());

                    osubmodel.HQtyMust = ClsPub.isDoule(sdsSub.Tables[0].Rows[m]["FQtyMust"].ToString());
                    // The unit price is read from Fauxprice and the amount from FAmount.
                    osubmodel.HPrice = ClsPub.isDoule(sdsSub.Tables[0].Rows[m]["Fauxprice"].ToString());
                    osubmodel.HMoney = ClsPub.isDoule(sdsSub.Tables[0].Rows[m]["FAmount"].ToString());
                    osubmodel.HBatchNo = sdsSub.Tables[0].Rows[m]["FBatchNo"].ToString().Trim();

                    // The source-bill link and the purchase-order link are copied separately, so
                    // an entry can carry both.
                    osubmodel.HSourceInterID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FSourceInterId"].ToString());
                    osubmodel.HSourceEntryID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FSourceEntryID"].ToString());
                    osubmodel.HSourceBillType = sdsSub.Tables[0].Rows[m]["FSourceTranType"].ToString().Trim();
                    osubmodel.HSourceBillNo = sdsSub.Tables[0].Rows[m]["FSourceBillNo"].ToString().Trim();
                    osubmodel.HPOOrderBillNo = sdsSub.Tables[0].Rows[m]["FOrderBillNo"].ToString().Trim();

                    osubmodel.HPOOrderInterID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FOrderInterID"].ToString());
                    osubmodel.HPOOrderEntryID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["FOrderEntryID"].ToString());






                    this.DetailColl.Add(osubmodel);


                }

                sReturn = "显示单据成功！";

                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;

                // The method only reads, so nothing is rolled back; the message is placed in
                // sReturn and the exception is rethrown.
                throw ex;
            }

        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {

            try
            {
                // The header row for FInterID is deleted inside a transaction on oCnK3. Any
                // exception rolls the transaction back and is rethrown.
                oCnK3.BeginTran();

                oCnK3.RunProc("Delete From  icstockbill where FInterID=" + lngBillKey.ToString());

                sReturn = "删除单据成功！";

                oCnK3.Commit();



                return true;
            }
            catch (Exception ex)
            {

                sReturn = ex.Message;
                oCnK3.RollBack();

                throw ex;
            }

        }
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {
        }

        /// <summary>
        /// 判断单号是否存在
        /// </summary>
        /// <param name="sReturn"></param>
        /// <param name="sBillNo"></param>
        /// <param name="lngBillKey"></param>
        /// <returns></returns>
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {

            try
            {
                string Sql = "";

                // For a new bill, any row with the same FTranType and FBillNo counts as a
                // duplicate. In other states, the bill's own FInterID is excluded. Example: when
                // editing bill 105 whose number is used by no other bill, the query returns zero
                // rows and the method returns false.
                if (oBillStatus == ClsPub.Enum_BillStatus.AddNew)//新增  
                {
                    // BillType is "1", set in the constructor. SqlText doubles any quotes in the
                    // number before it is embedded in the query.
                    Sql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    Sql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "' and FInterID<>" + lngBillKey.ToString() + "";

                }

                DataSet sdsCheck = oCnK3.RunProcReturn(Sql, "ICStockBill");

                // A true result means the number is a duplicate; sReturn carries the matching
                // message.
                if (sdsCheck.Tables[0].Rows.Count != 0)
                {
                    sReturn = "单号重复";

                    return true;
                }
                else
                {
                    sReturn = "单号未重复";

                    return false;
                }


            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown here. The method returns false with the exception
                // text in sReturn, so a false result alone does not distinguish an error from a
                // unique number.
                sReturn = ex.Message;

                return false;
            }

        }

        /// <summary>
        /// 新增单据（用于PDA）
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA(ref string sReturn)
        {

            try
            {
                // Order matters. Entries are inserted first, keyed on HInterID and the bill
                // number. The header insert follows: FROB is 1, Fdate and FSettleDate are the
                // server date cut to yyyy-mm-dd by convert style 120, FCheckDate and the
                // multi-check fields are null, and FTranType comes from omodel.HBillType rather
                // than BillType. Relations are then updated, and the bill is checked last.
                oCnK3.BeginTran();


                // DetailColl is not passed anywhere; the procedure builds the entry rows from this
                // bill ID and bill number alone.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Insert_OBDAREX " + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "'");



                //新增单据主单
                oCnK3.RunProc(@"Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckLevel1,FMultiCheckDate1,FMultiCheckLevel2,FMultiCheckDate2,FMultiCheckLevel3,FMultiCheckDate3,FMultiCheckLevel4,FMultiCheckDate4,FMultiCheckLevel5,FMultiCheckDate5,FMultiCheckLevel6,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount)  values(" + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "','0','" + SqlText(this.omodel.HBillType) + "',0,0,0,0,1,0,convert(varchar(10),getdate(),120)," + this.omodel.HSupID.ToString() + ",null," + this.omodel.HSecManagerID.ToString() + "," + this.omodel.HKeeperID.ToString() + "," + this.omodel.HBillerID + "," + this.omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,null,null,null,null,null,null,'',0,0,72,0,'" + SqlText(this.omodel.HExplanation) + "'," + this.omodel.HDeptID.ToString() + "," + this.omodel.HManagerID.ToString() + "," + this.omodel.HEmpID.ToString() + "," + this.omodel.HCussentAcctID.ToString() + ",0,convert(varchar(10),getdate(),120),0) ");

                //更新单据关系
                oCnK3.RunProc("EXEC h_p_OBDAREX_UpdateBillRelateData_POStockIn_New " + this.omodel.HInterID.ToString());

                // The check procedure runs after the header and relations exist, and it receives
                // HBillerID as its second argument.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_OBDAREX " + this.omodel.HInterID.ToString() + "," + this.omodel.HBillerID.ToString());

                // sReturn is set before Commit; if Commit throws, the catch overwrites it with the
                // exception message.
                sReturn = "新增单据成功！";

                oCnK3.Commit();



                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }

        }

        /// <summary>
        /// 新增单据（用于PDA）
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA_Red(ref string sReturn)
        {

            try
            {
                // Same four-step order as AddBill_PDA, but it uses the Red procedures. The header
                // is written with FROB -1, so ShowBill later reads HRedBlueFlag as false.
                // FSelTranType also differs, and FPOMode and FPayCondition get fixed values.
                oCnK3.BeginTran();


                // The Red entry procedure takes the same two arguments as the normal one, HInterID
                // and the escaped bill number.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Red_Insert_OBDAREX " + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "'");



                //新增单据主单
                oCnK3.RunProc(@"Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckLevel1,FMultiCheckDate1,FMultiCheckLevel2,FMultiCheckDate2,FMultiCheckLevel3,FMultiCheckDate3,FMultiCheckLevel4,FMultiCheckDate4,FMultiCheckLevel5,FMultiCheckDate5,FMultiCheckLevel6,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount,FPOMode,FPayCondition)  values(" + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "','0','" + SqlText(this.omodel.HBillType) + "',0,0,0,0,-1,0,convert(varchar(10),getdate(),120)," + this.omodel.HSupID.ToString() + ",null," + this.omodel.HSecManagerID.ToString() + "," + this.omodel.HKeeperID.ToString() + "," + this.omodel.HBillerID + "," + this.omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,null,null,null,null,null,null,'',0,0,73,0,'" + SqlText(this.omodel.HExplanation) + "'," + this.omodel.HDeptID.ToString() + "," + this.omodel.HManagerID.ToString() + "," + this.omodel.HEmpID.ToString() + "," + this.omodel.HCussentAcctID.ToString() + ",0,convert(varchar(10),getdate(),120),0,36680,0) ");

                //更新单据关系
                oCnK3.RunProc("EXEC h_p_OBDAREX_UpdateBillRelateData_POStockIn_Red_New " + this.omodel.HInterID.ToString());

                // The same check procedure as the normal variant, run last inside the transaction.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_OBDAREX " + this.omodel.HInterID.ToString() + "," + this.omodel.HBillerID.ToString());

                sReturn = "新增单据成功！";

                oCnK3.Commit();



                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }

        }

        /// <summary>
        /// 新增单据（用于PDA）
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA_POOrder(ref string sReturn)
        {

            try
            {
                // Same order as AddBill_PDA, using the _POOrder procedures. The header omits the
                // FMultiCheckLevel columns. It also writes a fixed FCussentAcctID instead of
                // omodel.HCussentAcctID, so that model field has no effect on this path.
                oCnK3.BeginTran();


                // Entry rows come from the _POOrder procedure, which takes the same two arguments
                // as the other entry procedures.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Insert_OBDAREX_POOrder " + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "'");



                //新增单据主单
                oCnK3.RunProc(@"Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount)  values(" + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "','0','" + SqlText(this.omodel.HBillType) + "',0,0,0,0,1,0,convert(varchar(10),getdate(),120)," + this.omodel.HSupID.ToString() + ",null," + this.omodel.HSecManagerID.ToString() + "," + this.omodel.HKeeperID.ToString() + "," + this.omodel.HBillerID + "," + this.omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,'',0,0,71,0,'" + SqlText(this.omodel.HExplanation) + "'," + this.omodel.HDeptID.ToString() + "," + this.omodel.HManagerID.ToString() + "," + this.omodel.HEmpID.ToString() + ",1396,0,convert(varchar(10),getdate(),120),0) ");

                //更新单据关系
                oCnK3.RunProc("EXEC h_p_OBDAREX_UpdateBillRelateData_POStockIn_New_POOrder " + this.omodel.HInterID.ToString());

                // Checking runs last, so a failure here rolls back the entries, the header and the
                // relation updates together.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_OBDAREX " + this.omodel.HInterID.ToString() + "," + this.omodel.HBillerID.ToString());

                sReturn = "新增单据成功！";

                oCnK3.Commit();



                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }

        }

        /// <summary>
        /// 新增单据（用于PDA）
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA_POOrder_Red(ref string sReturn)
        {

            try
            {
                // Combines the Red and POOrder differences. FROB is -1, FPOMode and FPayCondition
                // are fixed, FCussentAcctID is a fixed constant, the multi-check levels are
                // omitted, and the _Red_..._POOrder procedures are used.
                oCnK3.BeginTran();


                // The entry procedure is called with HInterID and the escaped bill number, as in
                // the other variants.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Red_Insert_OBDAREX_POOrder " + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "'");



                //新增单据主单
                oCnK3.RunProc(@"Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount,FPOMode,FPayCondition)  values(" + this.omodel.HInterID.ToString() + ",'" + SqlText(this.omodel.HBillNo) + "','0','" + SqlText(this.omodel.HBillType) + "',0,0,0,0,-1,0,convert(varchar(10),getdate(),120)," + this.omodel.HSupID.ToString() + ",null," + this.omodel.HSecManagerID.ToString() + "," + this.omodel.HKeeperID.ToString() + "," + this.omodel.HBillerID + "," + this.omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,'',0,0,71,0,'" + SqlText(this.omodel.HExplanation) + "'," + this.omodel.HDeptID.ToString() + "," + this.omodel.HManagerID.ToString() + "," + this.omodel.HEmpID.ToString() + ",1396,0,convert(varchar(10),getdate(),120),0,36680,0) ");

                //更新单据关系
                oCnK3.RunProc("EXEC h_p_OBDAREX_UpdateBillRelateData_POStockIn_Red_New_POOrder " + this.omodel.HInterID.ToString());

                // The same check procedure closes the sequence before the commit.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_OBDAREX " + this.omodel.HInterID.ToString() + "," + this.omodel.HBillerID.ToString());

                sReturn = "新增单据成功！";

                oCnK3.Commit();



                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }

        }


        /// <summary>
        /// 新增单据（用于PDA）
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_WMS_PDA(ref string sReturn)
        {

            try
            {
                // This path uses the inherited oCn connection, not oCnK3, and writes no
                // ICStockBill header. A single procedure receives the bill ID, BillType "1" and
                // the bill number.
                oCn.BeginTran();



                oCn.RunProc("EXEC h_p_Kf_ICStockBillSub_WMS_Insert " + this.omodel.HInterID.ToString() + ",'" + this.BillType + "','" + SqlText(this.omodel.HBillNo) + "'");



                sReturn = "新增成功！";

                oCn.Commit();



                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                oCn.RollBack();
                throw ex;
            }

        }

        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {

            try
            {


                // Scan rows are selected by HInterID and by HBillType equal to BillType, through
                // oCn. NOLOCK permits reading uncommitted rows. There is no ORDER BY, so
                // DetailSubColl follows whatever order the server returns.
                DataSet sdsSub = oCn.RunProcReturn("Select * from Kf_ICStockBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey.ToString() + " and HBillType='" + BillType + "'", "Kf_ICStockBillSub_WMS");

                // The list is cleared first so repeated calls replace the rows instead of
                // appending to them.
                DetailSubColl.Clear();
                for (int m = 0; m < sdsSub.Tables[0].Rows.Count; m++)
                {


                    ClsKf_POStockInBillScheme_OBDAREX osubmodel = new ClsKf_POStockInBillScheme_OBDAREX();

                    osubmodel.HInterID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HInterID"].ToString());
                    osubmodel.HEntryID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HEntryID"].ToString());
                    osubmodel.HItemID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HItemID"].ToString());
                    osubmodel.HBillType = sdsSub.Tables[0].Rows[m]["HBillType"].ToString();

                    osubmodel.HMaterID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HMaterID"].ToString());
                    osubmodel.HProcID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HProcID"].ToString());
                    osubmodel.HWhID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HWhID"].ToString());
                    osubmodel.HGroupID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HGroupID"].ToString());
                    osubmodel.HQty = ClsPub.isDoule(sdsSub.Tables[0].Rows[m]["HQty"].ToString());
                    osubmodel.HBarCode = sdsSub.Tables[0].Rows[m]["HBarCode"].ToString();
                    osubmodel.HAddr = sdsSub.Tables[0].Rows[m]["HAddr"].ToString();
                    osubmodel.HMaker = sdsSub.Tables[0].Rows[m]["HMaker"].ToString();
                    osubmodel.HMakeDate = ClsPub.isDate(sdsSub.Tables[0].Rows[m]["HMakeDate"].ToString());
                    osubmodel.HSourceInterID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HSourceInterID"].ToString());
                    osubmodel.HSourceEntryID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HSourceEntryID"].ToString());
                    osubmodel.HSourceBillType = sdsSub.Tables[0].Rows[m]["HSourceBillType"].ToString();
                    osubmodel.HSourceBillNo = sdsSub.Tables[0].Rows[m]["HSourceBillNo"].ToString();
                    osubmodel.HSourceItemID = ClsPub.isLong(sdsSub.Tables[0].Rows[m]["HSourceItemID"].ToString());


                    this.DetailSubColl.Add(osubmodel);


                }

                sReturn = "显示单据成功！";

                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;

                // Read-only, so nothing is rolled back; the message goes to sReturn and the
                // exception is rethrown.
                throw ex;
            }

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string sValue)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, "A'B" becomes "A''B". Null is returned as null, and string concatenation
            // then renders it as an empty literal.
            return sValue == null ? null : sValue.Replace("'", "''");
        }
    }
}
