/*
 * Loads and saves purchase receipt bills. The header lives in the ICStockBill table and maps to
 * omodel, and the entries live in ICStockBillEntry and map to DetailColl; both are reached through
 * oCnK3. Scan lines are read from Kf_ICStockBillSub_WMS through the inherited oCn into
 * DetailSubColl. Callers either load the models with ShowBill or ShowBill_Scheme, or fill omodel
 * and DetailColl themselves before calling a save method. Each write method opens a transaction,
 * runs its statements or stored procedures in a fixed order, sets sReturn and commits. On an
 * exception it puts the message in sReturn, rolls back and rethrows, so the caller gets both the
 * text and the exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using SQLHelper;
using Model;
using DBUtility;
using Pub_Class;


namespace DAL
{
    /// <summary>
    /// Uses the MvarItemKey fields, BillType and oCn from ClsXt_BaseBill, and adds oCnK3 for the
    /// ICStockBill tables.
    /// </summary>
    public class ClsKf_POStockInBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Header state shared by every method. ShowBill overwrites most of its fields and the save
        /// methods read them. Nothing resets it between calls, so a field that a call doesn't
        /// assign keeps its earlier value.
        /// </summary>
        public ClsKf_POStockInBillMain_K3 omodel = new ClsKf_POStockInBillMain_K3();
        /// <summary>
        /// Entry lines. ShowBill clears and refills this list. ModifyBill and AddBill insert one
        /// ICStockBillEntry row per item, and the last item's HSourceBillType picks the follow-up
        /// procedure.
        /// </summary>
        public List<ClsKf_POStockInBillSub_K3> DetailColl = new List<ClsKf_POStockInBillSub_K3>();

        /// <summary>
        /// Filled only by ShowBill_Scheme from Kf_ICStockBillSub_WMS. None of the save methods here
        /// read it.
        /// </summary>
        public List<ClsKf_POStockInBillScheme_K3> DetailSubColl = new List<ClsKf_POStockInBillScheme_K3>();
        /// <summary>
        /// Runs every ICStockBill query and every transaction in this class, except AddBill_WMS_PDA
        /// and ShowBill_Scheme, which use the inherited oCn.
        /// </summary>
        public ClsCNK3 oCnK3 = new ClsCNK3();

        public ClsKf_POStockInBill_K3()
            : base()
        {
            // These keys name the header table and the entry table. IsExistBillNo compares
            // BillType with FTranType, so changing BillType changes which rows count as duplicates.
            this.MvarItemKeySub = "ICStockBillEntry";
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";
            this.MvarItemKey = "ICStockBill";
            this.MvarReportTitle = "采购验收入库单";
            // BillType is also written into FTranType and passed to p_UpdateBillRelateData and the
            // WMS procedures. ShowBill_Scheme filters HBillType by it, so all of these must agree
            // on the same value.
            this.BillType = "1";
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, and all it does is drop the
        /// list reference.
        /// </summary>
        ~ClsKf_POStockInBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Escapes text for a single-quoted SQL literal by doubling each quote, so a'b becomes
        /// a''b, and turns null into an empty string. Numeric values are concatenated into the SQL
        /// without passing through here.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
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
                string sSourceType = "";
                // The maker is resolved by the user name on oCnK3, before the transaction starts
                // on oCnK3. If no user matches, the fixed biller ID below is used instead of
                // failing.
                DataSet odstemp = oCnK3.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");

                // When no t_User row matches the current user name, the fixed biller ID below is
                // used so the save can still go ahead.
                if (odstemp.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = ClsPub.isLong(odstemp.Tables[0].Rows[0][0]);
                }
                else
                {
                    omodel.HBillerID = 16394;
                }
                omodel.HBillType = this.BillType;
                 // The transaction starts only after the maker lookup, so the lookup itself isn't
                 // rolled back.
                 oCnK3.BeginTran();
                   
                    
                    omodel.HInterID = lngBillKey;
                    // The header row is deleted, but lngBillKey is kept as HInterID, so the header
                    // and entries written below reuse the same internal key.
                    oCnK3.RunProc("Delete From ICStockBill  where FInterID=" + lngBillKey.ToString());
                    // Each entry is stamped with the header key before its INSERT is built, which
                    // links it to the bill. sSourceType is overwritten on each pass, so only the
                    // last entry's source type counts; an empty DetailColl leaves it "".
                    for (int i = 0; i < DetailColl.Count; i++)
                    {
                        DetailColl[i].HInterID = omodel.HInterID;
                        oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillSubSQL_POStockIn(DetailColl[i], ClsPub.VersionNum));

                        sSourceType = DetailColl[i].HSourceBillType;

                    }
                    // The header INSERT runs after the entries, and ClsPub.VersionNum is passed on
                    // to select the SQL layout.
                    oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillMainSQL_POStockIn(omodel, ClsPub.VersionNum));
              // Calls p_UpdateBillRelateData with BillType, the bill key and both table names, so
              // that data related to the saved bill is refreshed inside the same transaction.
              oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICStockBill','ICStockBillEntry'");

              // Both branches run h_p_K3_UpdateBillRelateData_POStockIn, so sSourceType doesn't
              // change what this method does.
              if (sSourceType == "72")
              {
                  oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn " + omodel.HInterID.ToString() );
              }
              else
              {

                  oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn " + omodel.HInterID.ToString() );
              }
              
              

              sReturn = "修改单据成功！";
              // The commit comes only after every statement above has succeeded. Any failure jumps
              // to the catch, which rolls back the header delete as well.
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
        /// 新增单据
        /// </summary>
        /// <param name="sReturn">输出结果</param>
        /// <returns>返回执行结果</returns>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                DataSet odstemp;
                string sSourceType = "";
                // Same maker lookup as in ModifyBill. It runs before the transaction, and a
                // missing user falls back to the same fixed biller ID.
                odstemp = oCnK3.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlText(ClsPub.CurUserName) + "'", "t_User");

                if (odstemp.Tables[0].Rows.Count != 0)
                {
                    omodel.HBillerID = ClsPub.isLong(odstemp.Tables[0].Rows[0][0]);
                }
                else
                {
                    omodel.HBillerID = 16394;
                }
                omodel.HBillType = this.BillType;

                // GetICMaxNumOld supplies a new internal key for ICStockBill through an output
                // parameter, read back as text. It runs before BeginTran, so a later rollback
                // doesn't undo it. If no row comes back, HInterID keeps whatever value omodel
                // already had.
                odstemp = oCnK3.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNumOld  'ICStockBill',@InterID output select ltrim(@InterID)", "xt_xtgnb");
                if (odstemp.Tables[0].Rows.Count != 0)
                {
                    omodel.HInterID = ClsPub.isLong(odstemp.Tables[0].Rows[0][0]);
                }



                oCnK3.BeginTran();



                // Every entry gets the new key and is inserted before the header. As in
                // ModifyBill, the last entry's HSourceBillType is what ends up in sSourceType.
                for (int i = 0; i < DetailColl.Count; i++)
                {

                    DetailColl[i].HInterID = omodel.HInterID;
                    oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillSubSQL_POStockIn(DetailColl[i], ClsPub.VersionNum));


                    sSourceType = DetailColl[i].HSourceBillType;

                }
                oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillMainSQL_POStockIn(omodel, ClsPub.VersionNum));

                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString() + ",'ICStockBill','ICStockBillEntry'");


                // The source type picks the follow-up procedure. For example, entries with source
                // types "72","72" run h_p_K3_UpdateBillRelateData_POStockIn. Entries ending with
                // any other value, or no entries at all (sSourceType ""), run the ByCheck
                // procedure instead.
                if (sSourceType == "72")
                {
                    oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn " + omodel.HInterID.ToString());
                }
                else
                {

                    oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockInByCheck " + omodel.HInterID.ToString());
                }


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
        /// 显示单据内容
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        /// <param name="sReturn">输出结果</param>
        /// <returns>true：成功；false：未找到该单据</returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                // This only reads, so no transaction is opened. The catch below rethrows without
                // any rollback.
                DataSet odsmain = oCnK3.RunProcReturn("Select * from ICStockBill Where FInterID=" + lngBillKey.ToString(), "ICStockBill");
                //未找到单据
                if (odsmain.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FInterID"].ToString());
                omodel.HBillNo = odsmain.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // Convert.ToDateTime throws on an empty or unparsable Fdate, and that sends the
                // call to the catch, where the exception is rethrown.
                omodel.HDate = Convert.ToDateTime(odsmain.Tables[0].Rows[0]["Fdate"].ToString().Trim());
                omodel.HRemark = odsmain.Tables[0].Rows[0]["FNote"].ToString().Trim();
                omodel.HDeptID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FDeptID"].ToString());
                omodel.HEmpID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FEmpID"].ToString());
                omodel.HManagerID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FManagerID"].ToString());
                omodel.HSupID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FSupplyID"].ToString());
                omodel.HSecManagerID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FFManagerID"].ToString());
                omodel.HWHID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FDCStockID"].ToString());
                omodel.HKeeperID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FSManagerID"].ToString());
                omodel.HExplanation = ClsPub.isStrNull(odsmain.Tables[0].Rows[0]["FExplanation"].ToString());
                // HRedBlueFlag is true only when FROB is 1; -1, 0 or anything else gives false.
                // The PDA inserts below write 1 for blue bills and -1 for red bills.
                if (ClsPub.isLong(odsmain.Tables[0].Rows[0]["FROB"]) == 1)
                {
                    omodel.HRedBlueFlag = true;
                }
                else
                {
                    omodel.HRedBlueFlag = false;
                }
                omodel.HSCWHID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FSCStockID"].ToString());
                omodel.HCussentAcctID = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FCussentAcctID"].ToString());
                omodel.HPOStyle = ClsPub.isLong(odsmain.Tables[0].Rows[0]["FPOStyle"].ToString());
               

                // The maker name is looked up from FBillerID. If no user matches, HMaker is left
                // as it was.
                DataSet odstemp = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(odsmain.Tables[0].Rows[0]["FBillerID"]), "t_User");
                if (odstemp.Tables[0].Rows.Count != 0)
                {
                    omodel.HMaker = odstemp.Tables[0].Rows[0][0].ToString();
                }
                omodel.HCheckDate = odsmain.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                // A checker ID of 0 means the bill is unchecked and clears HChecker. A non-zero ID
                // with no matching user leaves the previous HChecker in place.
                if (ClsPub.isLong(odsmain.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    odstemp = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(odsmain.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (odstemp.Tables[0].Rows.Count != 0)
                    {
                        omodel.HChecker = odstemp.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }


                // Entries are read in FEntryID order, so DetailColl keeps the entry sequence. The
                // list is cleared only here, after the header has been found.
                DataSet odssub = oCnK3.RunProcReturn("Select * from ICStockBillEntry Where FInterID=" + lngBillKey.ToString() + " order by FEntryID ", "ICStockBillEntry");
                DetailColl.Clear();


                for (int i = 0; i <= odssub.Tables[0].Rows.Count - 1; i++)
                {

                    ClsKf_POStockInBillSub_K3 omodelsub = new ClsKf_POStockInBillSub_K3();


                    omodelsub.HInterID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FInterID"].ToString());
                    omodelsub.HEntryID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FEntryID"].ToString());
                    omodelsub.HMaterID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FItemID"].ToString());
                    omodelsub.HPropertyID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FAuxPropID"].ToString());

                    omodelsub.HUnitID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FUnitID"].ToString());
                    omodelsub.HSecUnitRate = ClsPub.isDoule(odssub.Tables[0].Rows[i]["FSecCoefficient"].ToString());
                    omodelsub.HWHID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FDCStockID"].ToString());
                    omodelsub.HSCWHID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FSCStockID"].ToString());
                    omodelsub.HSPID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FDCSPID"].ToString());
                    omodelsub.HRemark = odssub.Tables[0].Rows[i]["FNote"].ToString().Trim();
                    omodelsub.HQty = ClsPub.isDoule(odssub.Tables[0].Rows[i]["FQty"].ToString());
                    omodelsub.HAuxQty = ClsPub.isDoule(odssub.Tables[0].Rows[i]["FAuxQty"].ToString());
                    omodelsub.HQtyMust = ClsPub.isDoule(odssub.Tables[0].Rows[i]["FQtyMust"].ToString());
                    omodelsub.HPrice = ClsPub.isDoule(odssub.Tables[0].Rows[i]["Fauxprice"].ToString());
                    omodelsub.HMoney = ClsPub.isDoule(odssub.Tables[0].Rows[i]["FAmount"].ToString());
                    omodelsub.HBatchNo = odssub.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();

                    omodelsub.HSourceInterID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FSourceInterId"].ToString());
                    omodelsub.HSourceEntryID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    // FSourceTranType is loaded into HSourceBillType, which is the value that
                    // ModifyBill and AddBill later test against "72".
                    omodelsub.HSourceBillType = odssub.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();

                    omodelsub.HSourceBillNo = odssub.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                    omodelsub.HPOOrderBillNo = odssub.Tables[0].Rows[i]["FOrderBillNo"].ToString().Trim();
                    omodelsub.HPOOrderInterID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FOrderInterID"].ToString());
                    omodelsub.HPOOrderEntryID = ClsPub.isLong(odssub.Tables[0].Rows[i]["FOrderEntryID"].ToString());

                    DetailColl.Add(omodelsub);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                throw ex;
            }
        }

        /// <summary>
        /// Only the ICStockBill header row is removed here; K3 removes its ICStockBillEntry lines
        /// with it. DeleteRelation has an empty body.
        /// </summary>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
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

        /// <summary>
        /// 删除关联表中的记录
        /// </summary>
        /// <param name="sReturn">输出变量：执行结果</param>
        /// <param name="lngBillKey">要删除的单据内码</param>
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {
         

        }

        /// <summary>
        /// 检查单号是否重复
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回执行结果</param> 
        /// <param name="sBillNo">检查的单据号</param>
        /// <param name="lngBillKey">检查的单据内码</param>
        /// <param name="oBillStatus">单据的状态：新增/修改</param>
        /// <returns>true：单号重复；false：未重复或发生错误</returns> 
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            try
            {
                string sSql = "";
                // For a new bill, any ICStockBill row with the same FTranType and FBillNo counts
                // as a duplicate.
                if (oBillStatus == ClsPub.Enum_BillStatus.AddNew)
                {
                    sSql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "'";
                }
                else
                {
                    // For any other status, the bill's own row is excluded by FInterID, so saving
                    // an existing bill under its current number isn't reported as a duplicate.
                    sSql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlText(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet dsmain = oCnK3.RunProcReturn(sSql, "ICStockBill");
                //重复
                if (dsmain.Tables[0].Rows.Count != 0)
                {
                    sReturn = "单号重复";
                    return true;
                }
                sReturn = "单号未重复";
                return false;

            }
            catch (Exception e)
            {
                // A failed query returns false, the same as "not duplicate"; only sReturn, which
                // then holds the exception text, tells the two apart.
                sReturn = e.Message;
                return false;
            }
        }

    

        /// <summary>
        /// PDA 新增采购验收入库单
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回
        /// </param> 
        /// <returns>true：成功</returns> 
        public bool AddBill_PDA(ref string sReturn)
        {
            try
            {
                // None of the PDA methods allocate a key. omodel.HInterID and HBillNo must be set
                // before the call, because every procedure and the header INSERT use them.
                oCnK3.BeginTran();
               
                // A stored procedure builds the entry rows for this key and bill number. It runs
                // before the header INSERT, in the same order as AddBill.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
              // The header is written with mostly fixed values. FROB is 1 (blue), FSelTranType is
              // 72, FCheckDate is null, and Fdate and FSettleDate are today's date, formatted by
              // convert style 120 as yyyy-mm-dd. FCussentAcctID is a fixed value here rather than
              // omodel.HCussentAcctID.
              oCnK3.RunProc("Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckLevel1,FMultiCheckDate1,FMultiCheckLevel2,FMultiCheckDate2,FMultiCheckLevel3,FMultiCheckDate3,FMultiCheckLevel4,FMultiCheckDate4,FMultiCheckLevel5,FMultiCheckDate5,FMultiCheckLevel6,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount,FPOMode)  values("
                       + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + omodel.HBillType + "',0,0,0,0,1,0,convert(varchar(10),getdate(),120)," + omodel.HSupID.ToString() + ",null," + omodel.HSecManagerID.ToString() + "," + omodel.HKeeperID.ToString() + ","
                       + omodel.HBillerID + "," + omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,null,null,null,null,null,null,'',0,0,72,0,'" + SqlText(omodel.HExplanation) + "'," + omodel.HDeptID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HEmpID.ToString() + ",1041,0,convert(varchar(10),getdate(),120),0,36680) ");

                // Relation data is updated only after both the header and the entries exist.
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn_New " + omodel.HInterID.ToString());
          
                // The check procedure runs last with the biller ID, inside the same transaction,
                // so a failed check also rolls back the inserted bill.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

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
        /// PDA 新增采购验收入库单 红字
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回
        /// </param> 
        /// <returns>true：成功</returns> 
        public bool AddBill_PDA_Red(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();

                // The red variant uses its own entry-insert procedure, with the same key and bill
                // number as the blue one.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Red_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
                // This differs from the blue insert in a few fields: FROB is -1, FSelTranType is
                // 73, FCussentAcctID comes from omodel.HCussentAcctID, and FPayCondition is added
                // and set to 0.
                oCnK3.RunProc("Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckLevel1,FMultiCheckDate1,FMultiCheckLevel2,FMultiCheckDate2,FMultiCheckLevel3,FMultiCheckDate3,FMultiCheckLevel4,FMultiCheckDate4,FMultiCheckLevel5,FMultiCheckDate5,FMultiCheckLevel6,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount,FPOMode,FPayCondition)  values("
                       + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + omodel.HBillType + "',0,0,0,0,-1,0,convert(varchar(10),getdate(),120)," + omodel.HSupID.ToString() + ",null," + omodel.HSecManagerID.ToString() + "," + omodel.HKeeperID.ToString() + ","
                       + omodel.HBillerID + "," + omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,null,null,null,null,null,null,'',0,0,73,0,'" + SqlText(omodel.HExplanation) + "'," + omodel.HDeptID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HEmpID.ToString() + "," + omodel.HCussentAcctID.ToString() + ",0,convert(varchar(10),getdate(),120),0,36680,0) ");

                // The red-specific relation update runs before the same check procedure that the
                // blue path uses.
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn_Red_New " + omodel.HInterID.ToString());
             
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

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
        /// PDA 新增采购验收入库单,根据采购订单下推
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回
        /// </param> 
        /// <returns>true：成功</returns> 
        public bool AddBill_PDA_POOrder(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();
               
                // The entry lines are built from purchase orders by the _POOrder procedure, keyed
                // by the same HInterID and HBillNo.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Insert_K3_POOrder " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
              // This column list has no FMultiCheckLevel columns and no FPOMode. FSelTranType is
              // 71, FROB is 1, and FCussentAcctID is a fixed value.
              oCnK3.RunProc("Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount)  values("
                       + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + omodel.HBillType + "',0,0,0,0,1,0,convert(varchar(10),getdate(),120)," + omodel.HSupID.ToString() + ",null," + omodel.HSecManagerID.ToString() + "," + omodel.HKeeperID.ToString() + ","
                       + omodel.HBillerID + "," + omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,'',0,0,71,0,'" + SqlText(omodel.HExplanation) + "'," + omodel.HDeptID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HEmpID.ToString() + ",1396,0,convert(varchar(10),getdate(),120),0) ");

                // The _POOrder relation update must follow both INSERTs, because it works on the
                // bill just written.
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn_New_POOrder " + omodel.HInterID.ToString());
          
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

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
        /// PDA 新增采购验收入库单 红字 ,根据采购订单下推
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回
        /// </param>
        /// <returns>true：成功</returns> 
        public bool AddBill_PDA_POOrder_Red(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();

                // The red purchase-order variant builds its entries with its own procedure before
                // the header is written.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Red_Insert_K3_POOrder " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
                // The header has FROB -1 and FSelTranType 71, like the blue purchase-order insert.
                // It also adds FPOMode and FPayCondition, and FCussentAcctID is a fixed value
                // rather than the model's.
                oCnK3.RunProc("Insert Into ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FUpStockWhenSave,FVchInterID,FROB,FHookStatus,Fdate,FSupplyID,FCheckDate,FFManagerID,FSManagerID,FBillerID,FPOStyle,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FPOOrdBillNo,FRelateBrID,FOrgBillInterID,FSelTranType,FBrID,FExplanation,FDeptID,FManagerID,FEmpID,FCussentAcctID,FManageType,FSettleDate,FPrintCount,FPOMode,FPayCondition)  values("
                       + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','0','" + omodel.HBillType + "',0,0,0,0,-1,0,convert(varchar(10),getdate(),120)," + omodel.HSupID.ToString() + ",null," + omodel.HSecManagerID.ToString() + "," + omodel.HKeeperID.ToString() + ","
                       + omodel.HBillerID + "," + omodel.HPOStyle.ToString() + ",null,null,null,null,null,null,'',0,0,71,0,'" + SqlText(omodel.HExplanation) + "'," + omodel.HDeptID.ToString() + "," + omodel.HManagerID.ToString() + "," + omodel.HEmpID.ToString() + ",1396,0,convert(varchar(10),getdate(),120),0,36680,0) ");

                // The red purchase-order relation update runs before the common check procedure.
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn_Red_New_POOrder " + omodel.HInterID.ToString());
             
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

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
        /// Runs the red entry procedure, the red relation update and the check in one transaction.
        /// No ICStockBill header INSERT is issued here.
        /// </summary>
        public bool CheckAddBill_RedPDA(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();

                // The red check-insert procedure receives the key and bill number from omodel, so
                // both must be set before the call.
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBillSub_Red_CheckInsert_K3 " + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'");
                

                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_POStockIn_Red_New " + omodel.HInterID.ToString());

                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                sReturn = "新增成功！";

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
        /// PDA  新增审核采购验收入库单
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回
        /// </param> 
        /// <returns>true：成功</returns> 
        public bool CheckBill_PDA(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();

                // Passes omodel.HMainSourceInterID and BillType along with the key and bill
                // number. The check procedure that follows shares the same transaction.
                oCnK3.RunProc("EXEC h_p_Kf_ICStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + "," + omodel.HMainSourceInterID.ToString() + ",'" + BillType + "','" + SqlText(omodel.HBillNo) + "'");
              
                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                sReturn = "新增成功！";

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
        /// WMS PDA  新增采购验收入库单
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回
        /// </param> 
        /// <returns>true：成功</returns> 
        public bool AddBill_WMS_PDA(ref string sReturn)
        {
            try
            {
                // Runs on the inherited oCn, not oCnK3, so this method neither reads nor commits
                // anything on oCnK3.
                oCn.BeginTran();


                // The WMS procedure gets the key, BillType and bill number. No check step follows
                // here, unlike CheckBill_PDA.
                oCn.RunProc("EXEC h_p_Kf_ICStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlText(omodel.HBillNo) + "'");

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
        /// PDA  稽核采购验收入库单
        /// </summary>
        /// <param name="sReturn">输出变量：根据查询结果返回
        /// </param> 
        /// <returns>true：成功</returns> 
        public bool Audit_PDA(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();


                // The audit insert runs before the check procedure, and both share oCnK3's
                // transaction.
                oCnK3.RunProc("EXEC h_p_Kf_ICStockBillSub_Audit_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlText(omodel.HBillNo) + "'");

                oCnK3.RunProc("EXEC h_p_Kf_POStockInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                sReturn = "稽核成功！";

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

        public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {
            try
            {

                // Reads the WMS scan lines through oCn using NOLOCK, which can return rows that
                // other transactions haven't committed yet. Only rows with HBillType equal to
                // BillType are loaded.
                DataSet odssub = oCn.RunProcReturn("Select * from Kf_ICStockBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey.ToString() + " and HBillType='" + BillType + "'", "Kf_ICStockBillSub_WMS");
                // The list is cleared before filling. Unlike ShowBill, no rows still returns true,
                // leaving DetailSubColl empty.
                DetailSubColl.Clear();


                for (int i = 0; i <= odssub.Tables[0].Rows.Count - 1; i++)
                {

                    ClsKf_POStockInBillScheme_K3 omodelsub = new ClsKf_POStockInBillScheme_K3();


                    omodelsub.HInterID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HInterID"].ToString());
                    omodelsub.HEntryID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HEntryID"].ToString());
                    omodelsub.HItemID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HItemID"].ToString());
                    omodelsub.HBillType = odssub.Tables[0].Rows[i]["HBillType"].ToString();

                    omodelsub.HMaterID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HMaterID"].ToString());
                    omodelsub.HProcID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HProcID"].ToString());
                    omodelsub.HWhID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HWhID"].ToString());
                    omodelsub.HGroupID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HGroupID"].ToString());
                    omodelsub.HQty = ClsPub.isDoule(odssub.Tables[0].Rows[i]["HQty"].ToString());
                    omodelsub.HBarCode = odssub.Tables[0].Rows[i]["HBarCode"].ToString();
                    omodelsub.HAddr = odssub.Tables[0].Rows[i]["HAddr"].ToString();
                    omodelsub.HMaker = odssub.Tables[0].Rows[i]["HMaker"].ToString();
                    omodelsub.HMakeDate = ClsPub.isDate(odssub.Tables[0].Rows[i]["HMakeDate"].ToString());
                    omodelsub.HSourceInterID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    omodelsub.HSourceEntryID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    omodelsub.HSourceBillType = odssub.Tables[0].Rows[i]["HSourceBillType"].ToString();

                    omodelsub.HSourceBillNo = odssub.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                    omodelsub.HSourceItemID = ClsPub.isLong(odssub.Tables[0].Rows[i]["HSourceItemID"].ToString());

                    DetailSubColl.Add(omodelsub);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                throw ex;
            }
        }

    }
}
