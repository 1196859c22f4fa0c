/*
 * Reads and writes product-in stock bills, stored as an ICStockBill header with ICStockBillEntry
 * rows, through the omodel header object and the DetailColl and DetailSubColl lists. Callers fill
 * omodel and DetailColl before AddBill or ModifyBill. Those methods build insert SQL through
 * K3_BaseFun and then call stored procedures for related data, all in one oCnK3 transaction that
 * is rolled back and rethrown on any error. ShowBill and ShowBill_Scheme go the other way,
 * clearing and refilling the lists from the database. The PDA methods use only omodel header
 * fields and leave the entry rows to stored procedures.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using DBUtility;
using Model;

namespace DAL
{
    /// <summary>
    /// Bill class keyed to ICStockBill and ICStockBillEntry with BillType "2". One instance holds
    /// one bill at a time in omodel and the two lists, so each Show call overwrites what an earlier
    /// call loaded.
    /// </summary>
    public class ClsKf_ProductInBill_K3 : ClsXt_BaseBill
    {
        /// <summary>
        /// Header state shared by every method. ShowBill fills it and AddBill and ModifyBill set
        /// HInterID, HBillerID and HBillType. The PDA methods only read it, so the caller must set
        /// HInterID, HBillNo and the other header fields they use first.
        /// </summary>
        public ClsKf_ProductInBillMain_K3 omodel = new ClsKf_ProductInBillMain_K3();

        /// <summary>
        /// Entry rows. AddBill and ModifyBill write one insert per item, and ShowBill clears the
        /// list and refills it ordered by FEntryID.
        /// </summary>
        public List<ClsKf_ProductInBillSub_K3> DetailColl = new List<ClsKf_ProductInBillSub_K3>();
        /// <summary>
        /// Filled only by ShowBill_Scheme, from Kf_ICStockBillSub_WMS rows of this BillType.
        /// </summary>
        public List<ClsKf_ProductInBillScheme_K3> DetailSubColl = new List<ClsKf_ProductInBillScheme_K3>();  //金蝶

        /// <summary>
        /// BeginTran, Commit and RollBack are called on this same instance, so every RunProc issued
        /// between them belongs to one transaction.
        /// </summary>
        public SQLHelper.ClsCNK3 oCnK3 = new SQLHelper.ClsCNK3();

        /// <summary>
        /// BillType "2" is pasted unquoted into the p_UpdateBillRelateData call and quoted into the
        /// FTranType filters and inserts below.
        /// </summary>
        public ClsKf_ProductInBill_K3()
        {
            MvarItemKeySub = "ICStockBillEntry";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "ICStockBill";
            MvarReportTitle ="产品入库单";
            BillType = "2";
        }

        ~ClsKf_ProductInBill_K3()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, and turns null
        /// into an empty string; for example O'Brien becomes O''Brien.
        /// </summary>
        private static string SqlStr(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }


        #region 修改单据
        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            // Rewrites an existing bill under its old key. It deletes the ICStockBill header for
            // lngBillKey, inserts every DetailColl entry and then a fresh header with the same
            // FInterID, and runs the two related-data procedures. All of this happens in one
            // transaction. On failure sReturn gets the message, the transaction is rolled back and
            // the exception is rethrown, so the method never returns false.
            try
            {
                DataSet dsUser;
                // The biller lookup runs before BeginTran, so it is outside the transaction. The
                // first t_User row whose fname equals the current user name gives HBillerID.
                dsUser = oCnK3.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                if (dsUser.Tables[0].Rows.Count != 0)
                { omodel.HBillerID = Pub_Class.ClsPub.isLong(dsUser.Tables[0].Rows[0][0]); }
                else
                {
                    // Fixed biller id, used when no t_User row matches the current user name.
                    omodel.HBillerID = 16394;
                }
                omodel.HBillType = BillType;
                oCnK3.BeginTran();
                // Keeping lngBillKey as HInterID makes the re-inserted header and entries take the
                // place of the deleted header under the same FInterID.
                omodel.HInterID = lngBillKey;

                //删除源单表数据
                oCnK3.RunProc("Delete From ICStockBill  where FInterID=" + lngBillKey.ToString());

                //增加单据分录
                foreach (ClsKf_ProductInBillSub_K3 oDetail in DetailColl)
                {
                    // Each entry is stamped with the header id before its insert SQL is built, so
                    // all rows point at this bill.
                    oDetail.HInterID = omodel.HInterID;
                    oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillSubSQL_ProdIn(oDetail, Pub_Class.ClsPub.VersionNum));
                }
                // The header insert comes after all entry inserts, and both procedure calls after
                // that read the bill by omodel.HInterID.
                oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillMainSQL_ProdIn(omodel, Pub_Class.ClsPub.VersionNum));
                //修改源单和计划单中对应的审核数量和关闭状态
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString()
                    + ",'ICStockBill','ICStockBillEntry'");
                //修改单据中的单据类型
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_ProdIn_New " + omodel.HInterID.ToString()
                    + "," + omodel.HBillerID.ToString());
                // The success text is set before Commit. If Commit throws, the catch block
                // replaces it with the error message.
                sReturn = "修改单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errinfo)
            {
                sReturn = errinfo.Message;
                oCnK3.RollBack();
                throw errinfo;
            }
        }
        #endregion


        #region 增加
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {
            // Creates a new bill. It resolves the biller as ModifyBill does, asks GetICMaxNumOld
            // for a new ICStockBill id, and then inserts entries, header and related data in one
            // transaction. Errors are rolled back and rethrown with the message in sReturn.
            try
            {
                DataSet dsUser;
                dsUser = oCnK3.RunProcReturn("select top 1 fuserid from t_User where fname='" + SqlStr(Pub_Class.ClsPub.CurUserName) + "'", "t_User");
                if (dsUser.Tables[0].Rows.Count != 0)
                { omodel.HBillerID = Pub_Class.ClsPub.isLong(dsUser.Tables[0].Rows[0][0]); }
                else
                {
                    omodel.HBillerID = 16394;
                }
                omodel.HBillType = BillType;

                DataSet ds;
                // The new id comes back through the @InterID output parameter. ltrim turns it into
                // text in a single-column row, which isLong then converts.
                ds = oCnK3.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNumOld  'ICStockBill',@InterID output select ltrim(@InterID)", "xt_xtgnb");
                // With no row returned, HInterID keeps whatever value omodel already held.
                if (ds.Tables[0].Rows.Count != 0)
                {
                    omodel.HInterID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0][0]);
                }

                // The transaction starts only after the id request, so that request is not inside
                // it.
                oCnK3.BeginTran();
                foreach (ClsKf_ProductInBillSub_K3 oDetail in DetailColl)
                {
                    oDetail.HInterID = omodel.HInterID;
                    oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillSubSQL_ProdIn(oDetail, Pub_Class.ClsPub.VersionNum));
                }
                oCnK3.RunProc(K3_BaseFun.Fun_GetAddBillMainSQL_ProdIn(omodel, Pub_Class.ClsPub.VersionNum));
                //修改源单和计划单中对应的审核数量和关闭状态
                oCnK3.RunProc("EXEC p_UpdateBillRelateData " + BillType + "," + omodel.HInterID.ToString()
                    + ",'ICStockBill','ICStockBillEntry'");
                //修改单据中的单据类型
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_ProdIn_New " + omodel.HInterID.ToString()
                    + "," + omodel.HBillerID.ToString());
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                oCnK3.RollBack();
                throw errInfo;
            }
        }
        #endregion



        #region 显示
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            // Loads the bill lngBillKey into omodel and rebuilds DetailColl from ICStockBillEntry.
            // It returns false with a not-found message when no header row exists, and true
            // otherwise, even with no entries. No transaction is used, and exceptions are rethrown
            // with the message in sReturn.
            try
            {
                DataSet ds;
                //主表
                ds = oCnK3.RunProcReturn("Select * from ICStockBill Where FInterID=" + lngBillKey.ToString(), "ICStockBill");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = ds.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                omodel.HDate = Pub_Class.ClsPub.isDate(ds.Tables[0].Rows[0]["FDate"]);
                omodel.HRemark = ds.Tables[0].Rows[0]["FNote"].ToString().Trim();

                // These two columns go through ToString before isLong, while the ones after it are
                // passed as raw field values.
                omodel.HEmpID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FEmpID"].ToString());
                omodel.HManagerID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FManagerID"].ToString());
                omodel.FDCStockID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FDCStockID"]);
                omodel.FDeptID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FDeptID"]);
                omodel.FFManagerID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FFManagerID"]);
                omodel.FSManagerID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FSManagerID"]);

                // Maps FBillerID to a user name. When no t_User row has that id, HMaker keeps its
                // earlier value.
                DataSet dsTemp = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FBillerID"]), "t_User");
                if (dsTemp.Tables[0].Rows.Count != 0)
                {
                    omodel.HMaker = dsTemp.Tables[0].Rows[0][0].ToString();
                }
                // ToString on a null column gives an empty string, so an unchecked bill yields an
                // empty HCheckDate.
                omodel.HCheckDate = ds.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                // A checker id of 0 means no checker, and HChecker is cleared. A non-zero id with
                // no t_User row leaves HChecker unchanged.
                if (Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    DataSet dsTemp2 = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (dsTemp2.Tables[0].Rows.Count != 0)
                    {
                        omodel.HChecker = dsTemp2.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }

                //子表                                                                                     
                DataSet dsDetail = oCnK3.RunProcReturn("Select * from ICStockBillEntry Where FInterID=" + lngBillKey.ToString() + " order by FEntryID ", "ICStockBillEntry");
                // Cleared first so entries from a bill loaded earlier do not mix with this one.
                DetailColl.Clear();
                for (int i = 0; i < dsDetail.Tables[0].Rows.Count; i++)
                {
                    ClsKf_ProductInBillSub_K3 oDetail = new ClsKf_ProductInBillSub_K3();
                    oDetail.HInterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FInterID"].ToString());
                    oDetail.HEntryID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FEntryID"].ToString());
                    oDetail.Famount = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["Famount"].ToString());
                    oDetail.Fauxprice = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["Fauxprice"].ToString());
                    oDetail.Fauxqty = Pub_Class.ClsPub.isDoule(dsDetail.Tables[0].Rows[i]["Fauxqty"].ToString());
                    oDetail.FBatchNo = dsDetail.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();
                    oDetail.FDCStockID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FDCStockID"].ToString());
                    // The entry's FDCSPID column is stored in HSPID.
                    oDetail.HSPID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FDCSPID"].ToString());
                    oDetail.FItemID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FItemID"].ToString());
                    oDetail.FUnitID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FUnitID"].ToString());
                    oDetail.Fnote = dsDetail.Tables[0].Rows[i]["Fnote"].ToString().Trim();


                    oDetail.FICMOInterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FICMOInterID"].ToString());
                    oDetail.FICMOBillNo = dsDetail.Tables[0].Rows[i]["FICMOBillNo"].ToString().Trim();


                    // Source-bill link fields. FSourceTranType is kept as text in HSourceBillType.
                    oDetail.HSourceInterID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FSourceInterID"].ToString());
                    oDetail.HSourceEntryID = Pub_Class.ClsPub.isLong(dsDetail.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    oDetail.HSourceBillType = dsDetail.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    oDetail.HSourceBillNo = dsDetail.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();

                    DetailColl.Add(oDetail);

                }
                sReturn = "显示单据成功！";
                return true;

            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                throw errInfo;
            }
        }
        #endregion

        #region 删除单据
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            // Deletes the ICStockBill row whose FInterID is lngBillKey inside a transaction. It
            // returns true after Commit; otherwise it rolls back and rethrows, with the message in
            // sReturn.
            try
            {
                oCnK3.BeginTran();
                //删除源单表数据
                oCnK3.RunProc("Delete From  icstockbill where FInterID=" + lngBillKey.ToString());


                sReturn = "删除单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errinfo)
            {
                sReturn = errinfo.Message;
                oCnK3.RollBack();
                throw errinfo;
            }

        }
        #endregion

        #region  删除关联信息
        /// <summary>
        /// 删除关联信息
        /// </summary>
        /// <param name="sReturn"></param>
        /// <param name="lngBillKey"></param>
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {

        }


        #endregion

        #region 检查单号是否重复
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            // Returns true when some ICStockBill row with this FTranType already has sBillNo. For
            // AddNew any match counts. For other states the bill's own row is excluded by
            // FInterID, so if bill 100 is edited and only bill 100 holds that number, no row is
            // found and the result is false. An exception also returns false, with its message in
            // sReturn.
            try
            {
                string strSql = "";
                if (oBillStatus == Pub_Class.ClsPub.Enum_BillStatus.AddNew)
                {
                    strSql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlStr(sBillNo) + "'";
                }
                else
                {
                    strSql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='"
                        + SqlStr(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet ds = oCnK3.RunProcReturn(strSql, "ICStockBill");
                if (ds.Tables[0].Rows.Count != 0)
                {
                    sReturn = "单号重复";
                    return true;
                }
                sReturn = "单号未重复";
                return false;
            }
            catch (Exception errinfo)
            {
                sReturn = errinfo.Message;
                return false;
            }

        }
        #endregion

        #region 根据条码获取相应信息
        /// <summary>
        /// 根据条码获取相应信息
        /// </summary>
        /// <param name="sBarCode"></param>
        /// <returns></returns>
        public ClsKf_ProductInBillSub_K3 get_SellOutInfoByBarCode(string sBarCode)
        {

            // Looks up a barcode through h_p_Kf_ProductInInfoByBarCode on oCn and maps the first
            // result row into a new entry. It returns null when the call gives no DataSet or no
            // rows, or when an exception occurs. In the exception case a failure text and the
            // message are appended to ClsPub.sExeReturnInfo.
            try
            {
                ClsKf_ProductInBillSub_K3 oDetail = new ClsKf_ProductInBillSub_K3();

                DataSet dsTempSub = oCn.RunProcReturn("exec h_p_Kf_ProductInInfoByBarCode " + "'" + SqlStr(sBarCode) + "'", "xt_xtgnb", ref Pub_Class.ClsPub.sExeReturnInfo);
                if (dsTempSub == null)
                {
                    return null;
                }
                if (dsTempSub.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                else
                {
                    oDetail.Famount = Pub_Class.ClsPub.isDoule(dsTempSub.Tables[0].Rows[0]["HAmount"]);
                    oDetail.Fauxprice = Pub_Class.ClsPub.isDoule(dsTempSub.Tables[0].Rows[0]["HPrice"]);
                    oDetail.Fauxqty = Pub_Class.ClsPub.isDoule(dsTempSub.Tables[0].Rows[0]["HQty"]);
                    // The barcode is taken from the argument, not from the result set.
                    oDetail.HBarCode = sBarCode;
                    oDetail.FBatchNo = dsTempSub.Tables[0].Rows[0]["HBatchNo"].ToString();
                    oDetail.FItemID = Pub_Class.ClsPub.isLong(dsTempSub.Tables[0].Rows[0]["HMaterID"]);

                    return oDetail;
                }
            }
            catch (Exception errinfo)
            {
                Pub_Class.ClsPub.sExeReturnInfo = Pub_Class.ClsPub.sExeReturnInfo + "根据条码获取相应信息失败！" + errinfo.Message;
                return null;
            }
        }
        #endregion


        public bool AddBill_PDA(ref string sReturn)
        {
            // Saves a PDA-scanned bill under the existing omodel.HInterID; nothing here allocates
            // an id. A procedure inserts the entry rows, the header is inserted with today's date
            // (style 120 gives yyyy-mm-dd), FROB 1 and FCheckDate null, and two procedures then
            // update related data and the year and period. Everything runs in one transaction that
            // is rolled back and rethrown on error.
            try
            {
                oCnK3.BeginTran();
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBillSub_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");
                // Header values come from omodel: FDeptID, HRemark, FFManagerID, FSManagerID and
                // HBillerID. The other columns are fixed literals, and only HBillNo and HRemark
                // are quoted and escaped.
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                    ",FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                    ",FDeptID,FCheckDate,FNote " +
                    ",FFManagerID,FSManagerID,FBillerID " +
                    ",FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                    ",FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                    ",FVchInterID,FSelTranType,FManageType,FPrintCount" +
                    " ) VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0','" + BillType + "'" +
                    ",0,0,0,1,0,convert(varchar(10),getdate(),120)" +
                    "," + omodel.FDeptID + ",Null,'" + SqlStr(omodel.HRemark) + "'" +
                    "," + omodel.FFManagerID + "," + omodel.FSManagerID + "," + omodel.HBillerID + "" +
                    ",null,null,null" +
                    ",null,null,null" +
                    ",0,85,0,0)");
                //修改单据中的单据类型
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_ProdIn_New " + omodel.HInterID.ToString());
                //更新K3期间年份和会计年度，并新增K3输入的日期的会计年 会计期间
                oCnK3.RunProc("EXEC h_p_WMS_CheckYearPeriod_K3 " + omodel.HInterID.ToString());

                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                oCnK3.RollBack();
                throw errInfo;
            }
        }

        public bool AddBill_PDA_Red(ref string sReturn)//红字部分
        {
            // Red-entry version of AddBill_PDA. It uses the red insert procedure, sets FROB to -1
            // and writes no FNote. It ends with the check procedure h_p_Kf_ProdInBill_Check_K3 for
            // HBillerID instead of the year and period step, so the bill is checked in the same
            // transaction that creates it.
            try
            {
                oCnK3.BeginTran();
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBillSub_Red_Insert_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                    ",FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                    ",FDeptID,FCheckDate " +
                    ",FFManagerID,FSManagerID,FBillerID " +
                    ",FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                    ",FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                    ",FVchInterID,FSelTranType,FManageType,FPrintCount" +
                    " ) VALUES (" + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "','0','" + BillType + "'" +
                    ",0,0,0,-1,0,convert(varchar(10),getdate(),120)" +
                    "," + omodel.FDeptID + ",Null " +
                    "," + omodel.FFManagerID + "," + omodel.FSManagerID + "," + omodel.HBillerID + "" +
                    ",null,null,null" +
                    ",null,null,null" +
                    ",0,85,0,0)");
                //修改单据中的单据类型
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_ProdIn_New " + omodel.HInterID.ToString());
                //审核
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                oCnK3.RollBack();
                throw errInfo;
            }
        }

        public bool CheckAddBill_PDA(ref string sReturn)
        {
            // Replaces and checks the bill omodel.HInterID. It deletes the existing data through a
            // procedure, inserts new entries, updates related data and runs the check procedure,
            // in that order and in one transaction. A failure at any step therefore also undoes
            // the earlier delete and insert.
            try
            {
                oCnK3.BeginTran();
                //删除数据
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_ProdInBill_Delete " + omodel.HInterID.ToString());
                //插入新数据
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBillSub_Insert_CheckAdd_K3 " + omodel.HInterID.ToString() + ",'" + SqlStr(omodel.HBillNo) + "'");
                //修改单据中的单据类型
                oCnK3.RunProc("EXEC h_p_K3_UpdateBillRelateData_ProdIn_New " + omodel.HInterID.ToString());
                //审核
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());

                sReturn = "新增成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                oCnK3.RollBack();
                throw errInfo;
            }
        }

        public bool CheckBill_PDA(ref string sReturn)
        {
            // Inserts the WMS entry rows for this bill through h_p_Kf_ICStockBillSub_WMS_Insert
            // and then runs the check procedure with HBillerID, both in one oCnK3 transaction.
            try
            {
                oCnK3.BeginTran();
                oCnK3.RunProc("EXEC h_p_Kf_ICStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlStr(omodel.HBillNo) + "'");
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());
                sReturn = "新增成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                oCnK3.RollBack();
                throw errInfo;
            }
        }

        public bool AddBill_WMS_PDA(ref string sReturn)//wms
        {
            // Runs the same WMS insert procedure as CheckBill_PDA, but on oCn, followed by a
            // status update with 0. The transaction belongs to oCn, so it neither includes nor
            // waits for work done on oCnK3.
            try
            {
                oCn.BeginTran();
                oCn.RunProc("EXEC h_p_Kf_ICStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlStr(omodel.HBillNo) + "'");
                oCn.RunProc("EXEC h_p_K3_ProductIn_Status_UPDate " + omodel.HInterID.ToString() + ",0,'" + BillType + "'");
                sReturn = "新增成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                oCn.RollBack();
                throw errInfo;
            }
        }

        public DataSet GetInfoByHBarCode(string HBarCode, string sWhere)
        {
            // Reads h_v_Kf_ProductInBill_K3 rows for one barcode. sWhere is appended right after
            // the barcode condition, so it must be empty or start with a clause such as " and
            // ...".
            try
            {
                DataSet ds = oCn.RunProcReturn("Select * from h_v_Kf_ProductInBill_K3 Where HBarCode='" + SqlStr(HBarCode) + "'" + sWhere + "", "h_v_Kf_ProductInBill_K3", ref Pub_Class.ClsPub.sExeReturnInfo);
                // An empty result is returned as null, not as an empty DataSet.
                if (ds.Tables[0].Rows.Count == 0) return null;
                return ds;
            }
            catch (Exception errInfo)
            {
                throw errInfo;
            }

        }


        /// <summary>
        /// 根据单据内码取单据信息 分录变成分层
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {
            // Loads the WMS entry rows from Kf_ICStockBillSub_WMS for lngBillKey and this BillType
            // on oCn, read with nolock. It clears and refills DetailSubColl and returns true even
            // when no rows match, unlike ShowBill. Exceptions are rethrown with the message in
            // sReturn.
            try
            {
                DataSet ds = oCn.RunProcReturn("Select * from Kf_ICStockBillSub_WMS   with (nolock) Where HInterID="
                    + lngBillKey.ToString() + " and HBillType='" + BillType + "'" + "", "Kf_ICStockBillSub_WMS");
                DetailSubColl.Clear();
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    ClsKf_ProductInBillScheme_K3 oDetailSub = new ClsKf_ProductInBillScheme_K3();
                    oDetailSub.HInterID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HInterID"].ToString());
                    oDetailSub.HEntryID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HEntryID"].ToString());
                    oDetailSub.HItemID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HItemID"].ToString());
                    oDetailSub.HBillType = ds.Tables[0].Rows[i]["HBillType"].ToString();
                    oDetailSub.HMaterID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HMaterID"].ToString());
                    oDetailSub.HProcID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HProcID"].ToString());
                    oDetailSub.HWhID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HWhID"].ToString());
                    oDetailSub.HGroupID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HGroupID"].ToString());
                    oDetailSub.HQty = Pub_Class.ClsPub.isDoule(ds.Tables[0].Rows[i]["HQty"].ToString());
                    oDetailSub.HBarCode = ds.Tables[0].Rows[i]["HBarCode"].ToString();
                    oDetailSub.HAddr = ds.Tables[0].Rows[i]["HAddr"].ToString();
                    oDetailSub.HMaker = ds.Tables[0].Rows[i]["HMaker"].ToString();
                    oDetailSub.HMakeDate = Pub_Class.ClsPub.isDate(ds.Tables[0].Rows[i]["HMakeDate"].ToString());
                    oDetailSub.HSourceInterID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    oDetailSub.HSourceEntryID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    oDetailSub.HSourceBillType = ds.Tables[0].Rows[i]["HSourceBillType"].ToString();
                    oDetailSub.HSourceBillNo = ds.Tables[0].Rows[i]["HSourceBillNo"].ToString();
                    oDetailSub.HSourceItemID = Pub_Class.ClsPub.isLong(ds.Tables[0].Rows[i]["HSourceItemID"].ToString());

                    DetailSubColl.Add(oDetailSub);

                }
                sReturn = "显示单据成功！";
                return true;

            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                throw errInfo;
            }
        }

        public bool Audit_PDA(ref string sReturn)//_PC稽核用
        {
            // Same two-step pattern as CheckBill_PDA, but the audit insert procedure
            // h_p_Kf_ICStockBillSub_Audit_WMS_Insert runs before the check procedure.
            try
            {
                oCnK3.BeginTran();
                oCnK3.RunProc("EXEC h_p_Kf_ICStockBillSub_Audit_WMS_Insert " + omodel.HInterID.ToString() + ",'" + BillType + "','" + SqlStr(omodel.HBillNo) + "'");
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBill_Check_K3 " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());
                sReturn = "稽核成功！";
                oCnK3.Commit();
                return true;
            }
            catch (Exception errInfo)
            {
                sReturn = errInfo.Message;
                oCnK3.RollBack();
                throw errInfo;
            }
        }
    }
}
