/*
 * Reads, creates and deletes product stock-in slips of type "2". Headers live in ICStockBill and
 * entry rows in ICStockBillEntry, and WMS scheme rows are read back as well. ShowBill fills omodel
 * and DetailColl from one slip, and ShowBill_Scheme fills DetailSubColl. Every statement is built
 * by string concatenation, and text values pass through SqlQuote first. The PDA add methods expect
 * the caller to set omodel's HInterID, HBillNo, department, manager and biller fields beforehand.
 * They then run stored procedures and an INSERT inside one transaction, committing at the end and
 * rolling back on a rejected check or an exception.
 */
using System;
using System.Collections.Generic;
using Model;
using Pub_Class;
using DBUtility;
using System.Windows.Forms;
using System.Data;
using SQLHelper;

namespace DAL
{
    /// <summary>
    /// 类名：ClsKf_ProductInBill_OBDAREX
    /// 属性描述：产品入库单
    /// </summary>
    public class ClsKf_ProductInBill_OBDAREX : ClsXt_BaseBill
    {

        #region ==========模型==========

        /// <summary>
        /// 主模型
        /// </summary>
        public ClsKf_ProductInBillMain_OBDAREX omodel = new ClsKf_ProductInBillMain_OBDAREX();

        /// <summary>
        /// 子模型集合
        /// </summary>
        public List<ClsKf_ProductInBillSub_OBDAREX> DetailColl = new List<ClsKf_ProductInBillSub_OBDAREX>();

        /// <summary>
        /// Scheme rows that ShowBill_Scheme loads from Kf_ICStockBillSub_WMS for one slip key and
        /// this BillType. It is cleared at the start of each load.
        /// </summary>
        public List<ClsKf_ProductInBillScheme_OBDAREX> DetailSubColl = new List<ClsKf_ProductInBillScheme_OBDAREX>();

        #endregion

        #region ==========全局变量声明==========

        /// <summary>
        /// ICStockBill reads, DeleteBill, IsExistBillNo and both AddBill_PDA transactions go
        /// through this object. The barcode and WMS methods use oCn instead. Each method commits or
        /// rolls back on the same object it began the transaction on.
        /// </summary>
        public ClsCNK3 oCnK3 = new ClsCNK3();

        #endregion

        #region ==========类构造与析构函数==========

        /// <summary>
        /// Sets the base-class table keys: ICStockBill as the main table and ICStockBillEntry as
        /// the first sub-table, with the other sub-table keys left empty.
        /// </summary>
        public ClsKf_ProductInBill_OBDAREX()
            : base()
        {
            //子表：
            MvarItemKeySub = "ICStockBillEntry";
            MvarItemKeySub2 = ""; //子表2
            MvarItemKeySub3 = ""; //子表3
            MvarItemKeySub4 = ""; //子表4
            //主表：
            MvarItemKey = "ICStockBill"; //K3产品入库单
            MvarReportTitle = "产品入库单";
            // BillType is concatenated as a quoted string into FTranType and HBillType filters and
            // into inserts. Changing it changes which rows IsExistBillNo and ShowBill_Scheme match
            // and what the add methods write.
            BillType = "2"; //2：产品入库单
        }

        /// <summary>
        /// Only the DetailColl reference is dropped here. omodel and DetailSubColl are left
        /// untouched.
        /// </summary>
        ~ClsKf_ProductInBill_OBDAREX()
        {
            DetailColl = null;
        }

        #endregion

        #region ==========虚函数==========

        #region ==========C_S_D==========

        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="lngBillKey">内码</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey,ref string sReturn)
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
        /// <param name="sReturn">返回信息</param>
        /// <returns></returns>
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
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey">内码</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The key is a long, so its ToString becomes a plain numeric literal in the WHERE
                // clause. Only the first returned row is used as the header.
                DataSet ds = oCnK3.RunProcReturn("Select * from ICStockBill Where FInterID=" + lngBillKey.ToString(), "ICStockBill");
                // When the key is not found, the method returns false before touching omodel or
                // DetailColl. Both then still hold whatever an earlier call loaded.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Header columns are copied into omodel one by one. FNote goes into HRemark, and
                // FDCStockID and FDeptID keep their own names.
                omodel.HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = ds.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(ds.Tables[0].Rows[0]["FDate"]);

                omodel.HRemark = ds.Tables[0].Rows[0]["FNote"].ToString().Trim();
                omodel.HEmpID=ClsPub.isLong(ds.Tables[0].Rows[0]["FEmpID"].ToString());

                omodel.HManagerID = ClsPub.isLong(ds.Tables[0].Rows[0]["FManagerID"].ToString());
                omodel.FDCStockID = ClsPub.isLong(ds.Tables[0].Rows[0]["FDCStockID"]);
                omodel.FDeptID = ClsPub.isLong(ds.Tables[0].Rows[0]["FDeptID"]);

                omodel.FFManagerID = ClsPub.isLong(ds.Tables[0].Rows[0]["FFManagerID"]);
                omodel.FSManagerID = ClsPub.isLong(ds.Tables[0].Rows[0]["FSManagerID"]);

                // The biller's name is looked up in t_User by FBillerID. If no user row matches,
                // HMaker is not reset and keeps the value from any slip shown before.
                DataSet ds1 = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(ds.Tables[0].Rows[0]["FBillerID"]), "t_User");
                if (ds1.Tables[0].Rows.Count != 0)
                {
                    omodel.HMaker = ds1.Tables[0].Rows[0][0].ToString();
                }

                // DBNull.ToString() gives an empty string, so an unchecked slip leaves HCheckDate
                // as "" rather than a date.
                omodel.HCheckDate = ds.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();

                // The checker's name is fetched only for a non-zero FCheckerID, and a zero ID
                // clears HChecker. A non-zero ID with no matching user leaves the previous
                // HChecker value in place.
                if (ClsPub.isLong(ds.Tables[0].Rows[0]["FCheckerID"]) != 0)
                {
                    DataSet dsCheckName = oCnK3.RunProcReturn("select fname from t_User where fuserid=" + ClsPub.isLong(ds.Tables[0].Rows[0]["FCheckerID"]), "t_User");
                    if (dsCheckName.Tables[0].Rows.Count != 0)
                    {
                        omodel.HChecker = dsCheckName.Tables[0].Rows[0][0].ToString();
                    }
                }
                else
                {
                    omodel.HChecker = "";
                }

                // Entry rows are ordered by FEntryID so that DetailColl follows the slip's line
                // order.
                DataSet ds2 = oCnK3.RunProcReturn("Select * from ICStockBillEntry Where FInterID=" + lngBillKey.ToString() + " order by FEntryID ", "ICStockBillEntry");
                // The collection is cleared only once the header has been found, so it holds just
                // this slip's entries in FEntryID order.
                DetailColl.Clear();
                for (int i = 0; i < ds2.Tables[0].Rows.Count; i++)
                {
                    ClsKf_ProductInBillSub_OBDAREX oDetail = new ClsKf_ProductInBillSub_OBDAREX();

                    oDetail.HInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FInterID"].ToString());
                    oDetail.HEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FEntryID"].ToString());

                    // Amount, price and quantity are parsed through ClsPub.isDoule from the
                    // columns' text form.
                    oDetail.Famount = ClsPub.isDoule(ds2.Tables[0].Rows[i]["Famount"].ToString());
                    
                    oDetail.Fauxprice = ClsPub.isDoule(ds2.Tables[0].Rows[i]["Fauxprice"].ToString());
                    oDetail.Fauxqty = ClsPub.isDoule(ds2.Tables[0].Rows[i]["Fauxqty"].ToString());
                    oDetail.FBatchNo = ds2.Tables[0].Rows[i]["FBatchNo"].ToString().Trim();

                    oDetail.FDCStockID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FDCStockID"].ToString());
                    // The database column FDCSPID is stored in the model field HSPID.
                    oDetail.HSPID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FDCSPID"].ToString());
                    oDetail.FItemID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FItemID"].ToString());

                    oDetail.FUnitID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FUnitID"].ToString());
                    oDetail.Fnote = ds2.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    
                    // FICMOInterID and FICMOBillNo are copied onto each entry as given.
                    oDetail.FICMOInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FICMOInterID"].ToString());
                    oDetail.FICMOBillNo = ds2.Tables[0].Rows[i]["FICMOBillNo"].ToString().Trim();

                    //上游单据
                    oDetail.HSourceInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FSourceInterID"].ToString());
                    oDetail.HSourceEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    // FSourceTranType is stored as trimmed text in HSourceBillType, beside the
                    // source key, entry and number.
                    oDetail.HSourceBillType = ds2.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    oDetail.HSourceBillNo = ds2.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();

                    DetailColl.Add(oDetail);
                }

                // The success text is set only after every entry row has been mapped. On an
                // exception, sReturn takes the message and the exception is rethrown, so callers
                // see both.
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
        /// Declared virtual rather than override. It runs the delete inside its own transaction,
        /// commits on success, and on any exception rolls back before rethrowing.
        /// </summary>
        public virtual bool DeleteBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                
                oCnK3.BeginTran();
                // Only the ICStockBill header row for this key is removed here; K3 removes its
                // ICStockBillEntry lines with it.
                oCnK3.RunProc("Delete From  icstockbill where FInterID=" + lngBillKey.ToString());

                // The success message and commit come after RunProc returns, so a failed delete
                // never reports success.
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
        #endregion

        /// <summary>
        /// 删除单据与其它单据的关联
        /// </summary>
        /// <param name="sReturn">返回消息</param>
        /// <param name="lngBillKey">内码</param>
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {
        }

        /// <summary>
        /// 单号是否重复
        /// </summary>
        /// <param name="sReturn">返回信息</param>
        /// <param name="sBillNo">单号</param>
        /// <param name="oBillStatus">单据状态</param>
        /// <param name="lngBillKey">单据内码</param>
        /// <returns>true：单号重复 false：单号未重复</returns>
        public virtual bool IsExistBillNo(ref string sReturn, string sBillNo, ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)
        {
            // Returns true when another slip of the same FTranType already uses sBillNo. For
            // AddNew every row counts. In other states the slip's own key is excluded, so saving
            // slip 1001 under its own number does not count as a clash with itself.
            try
            {
                string sSql = "";
                DataSet ds = null;

                if (oBillStatus == ClsPub.Enum_BillStatus.AddNew)
                {
                    // Both branches quote sBillNo through SqlQuote. A number such as CP'01 is sent
                    // as 'CP''01'.
                    sSql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlQuote(sBillNo) + "'";
                }
                else
                {
                    sSql = "Select FInterID from ICStockBill where FTranType='" + BillType + "' and FBillNo ='" + SqlQuote(sBillNo)
                        + "' and FInterID<>" + lngBillKey.ToString();
                }

                ds = oCnK3.RunProcReturn(sSql, "ICStockBill");
                if (ds.Tables[0].Rows.Count != 0)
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
                // A failed query returns false, the same value as "not duplicate", with the
                // exception text in sReturn. Callers tell the two apart by sReturn.
                sReturn = ex.Message;
                return false;
            }
        }

        #endregion

        #region ==========自定义函数/过程==========

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="sValue">字符串</param>
        /// <returns></returns>
        private static string SqlQuote(string sValue)
        {
            // Doubles each single quote for use inside a SQL string literal, so O'Neil becomes
            // O''Neil. Null becomes an empty string.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 根据条码获取信息
        /// </summary>
        /// <param name="sBarCode">条码</param>
        /// <returns></returns>
        public ClsKf_ProductInBillSub_OBDAREX get_SellOutInfoByBarCode(string sBarCode)
        {
            try
            {
                ClsKf_ProductInBillSub_OBDAREX m = new ClsKf_ProductInBillSub_OBDAREX();
                // Runs h_p_Kf_ProductInInfoByBarCode through oCn with the quoted barcode. Error
                // text from the run goes into ClsPub.sExeReturnInfo, which is passed by reference.
                DataSet ds = oCn.RunProcReturn("exec h_p_Kf_ProductInInfoByBarCode '" + SqlQuote(sBarCode) + "'", "xt_xtgnb", ref ClsPub.sExeReturnInfo);
                // A null DataSet or an empty result yields null, so callers must check for null
                // before use.
                if (ds == null || ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }
                // Only the first row is read. Its H-prefixed columns fill amount, price, quantity,
                // batch and item on a new entry model, and all other fields keep their defaults.
                m.Famount = ClsPub.isDoule(ds.Tables[0].Rows[0]["HAmount"]);
                m.Fauxprice = ClsPub.isDoule(ds.Tables[0].Rows[0]["HPrice"]);
                m.Fauxqty = ClsPub.isDoule(ds.Tables[0].Rows[0]["HQty"]);
                m.HBarCode = sBarCode;
                m.FBatchNo = ds.Tables[0].Rows[0]["HBatchNo"].ToString();
                m.FItemID = ClsPub.isLong(ds.Tables[0].Rows[0]["HMaterID"]);
                return m;
            }
            catch (Exception ex)
            {
                // Appends to ClsPub.sExeReturnInfo instead of replacing it, so messages from
                // several failed lookups pile up until the caller clears the field.
                ClsPub.sExeReturnInfo += "根据条码获取相应信息失败！" + ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Runs four steps in one transaction: the entry insert procedure, the header INSERT built
        /// from omodel, the related-data update, and the check procedure with the biller ID. A
        /// quantity check then decides whether to commit or roll back.
        /// </summary>
        public bool AddBill_PDA(ref string sReturn) {
            try
            {
                oCnK3.BeginTran();

                //1、提交子项增加模型

                oCnK3.RunProc("EXEC h_p_Kf_ProdInBillSub_Insert_OBDAREX " + omodel.HInterID.ToString() + ",'" + SqlQuote(omodel.HBillNo) + "'");
                //1.1插入明细表头
                //插入产品入库单主界面
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                    "	,FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                    "	,FDeptID,FCheckDate " +
                    "	,FFManagerID,FSManagerID,FBillerID " +
                    " ,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                    "	,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                    "	,FVchInterID,FSelTranType,FManageType,FPrintCount " +
                    "	) VALUES (" + omodel.HInterID.ToString() + ",'" + SqlQuote(omodel.HBillNo) + "','0','" + BillType + "',0 " +
                    "	,0,0,1,0,convert(varchar(10),getdate(),120) " +
                    "	," + omodel.FDeptID.ToString() + ",Null " +
                    "	," + omodel.FFManagerID.ToString() + "," + omodel.FSManagerID.ToString() + "," + omodel.HBillerID.ToString() + " " +
                    "	,null,null,null " +
                    "	,null,null,null " +
                    "	,0,85,0,0" +
                    "	)");
                // Runs after both the entries and the header exist for HInterID, since it is
                // called with that key alone.
                oCnK3.RunProc("EXEC h_p_OBDAREX_UpdateBillRelateData_ProdIn_New " + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBill_Check_OBDAREX " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());
                // The quantity check result decides the outcome. A null DataSet rolls back with a
                // fixed message, and so does a first column of 2 or more.
                DataSet ds = oCnK3.RunProcReturn("EXEC h_p_Kf_ProdInBill_CheckQty_OBDAREX " + omodel.HInterID.ToString(), "h_p_Kf_ProdInBill_CheckQty_K3");
                if (ds == null)
                {
                    sReturn = "判断累计汇报数量出错！";
                    oCnK3.RollBack();
                    return false;
                }
                // No rows from the quantity check means nothing was rejected, so the slip goes on
                // to commit.
                if (ds.Tables[0].Rows.Count == 0)
                {
                }
                else
                {
                    // For example, a row of (2, text) rolls back and returns that text in sReturn,
                    // while a row of (1, text) lets the slip commit.
                    if (ClsPub.isLong(ds.Tables[0].Rows[0][0]) >= 2)
                    {
                        sReturn = ClsPub.isStrNull(ds.Tables[0].Rows[0][1]);
                        oCnK3.RollBack();
                        return false;
                    }
                }
                sReturn = "新增单据成功！";
                oCnK3.Commit();
                return true;
            } catch (Exception ex) {
                // Any exception from the steps above rolls back the whole transaction. Neither
                // entries nor header survive it, and the exception is rethrown.
                sReturn = ex.Message;
                oCnK3.RollBack();
                throw ex;
            }
        }

        /// <summary>
        /// Mirrors AddBill_PDA with the red entry procedure and FROB set to -1. It also writes
        /// FHeadSelfA0230 with today's date, and skips the quantity check, so it commits once the
        /// check procedure succeeds.
        /// </summary>
        public bool AddBill_PDA_Red(ref string sReturn)
        {
            try
            {
                oCnK3.BeginTran();

                //1、提交子项增加模型

                oCnK3.RunProc("EXEC h_p_Kf_ProdInBillSub_Red_Insert_OBDAREX " + omodel.HInterID.ToString() + ",'" + SqlQuote(omodel.HBillNo) + "'");
                //1.1插入明细表头
                //插入产品入库单主界面
                oCnK3.RunProc("INSERT INTO ICStockBill (FInterID,FBillNo,FBrNo,FTranType,FCancellation " +
                    "	,FStatus,FUpStockWhenSave,FROB,FHookStatus,Fdate " +
                    "	,FDeptID,FCheckDate " +
                    "	,FFManagerID,FSManagerID,FBillerID " +
                    " ,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3 " +
                    "	,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6 " +
                    "	,FVchInterID,FSelTranType,FManageType,FPrintCount,FHeadSelfA0230" +
                    "	) VALUES (" + omodel.HInterID.ToString() + ",'" + SqlQuote(omodel.HBillNo) + "','0','" + BillType + "',0 " +
                    "	,0,0,-1,0,convert(varchar(10),getdate(),120) " +
                    "	," + omodel.FDeptID.ToString() + ",Null " +
                    "	," + omodel.FFManagerID.ToString() + "," + omodel.FSManagerID.ToString() + "," + omodel.HBillerID.ToString() + " " +
                    "	,null,null,null " +
                    "	,null,null,null " +
                    "	,0,85,0,0" +
                    ",convert(varchar(10),getdate(),120))");
                // The same related-data and check procedures as the blue path are run on the new
                // key before commit.
                oCnK3.RunProc("EXEC h_p_OBDAREX_UpdateBillRelateData_ProdIn_New " + omodel.HInterID.ToString());
                oCnK3.RunProc("EXEC h_p_Kf_ProdInBill_Check_OBDAREX " + omodel.HInterID.ToString() + "," + omodel.HBillerID.ToString());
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
        /// Writes WMS rows through oCn rather than oCnK3. The sub-row insert and the status update,
        /// called with 0 and BillType, either both commit or both roll back.
        /// </summary>
        public bool AddBill_WMS_PDA(ref string sReturn)
        {
            try
            {
                oCn.BeginTran();

                //1、提交子项增加模型

                oCn.RunProc("EXEC h_p_Kf_ICStockBillSub_WMS_Insert " + omodel.HInterID.ToString() + ",'"+BillType+"','" + SqlQuote(omodel.HBillNo) + "'");
                // The status update runs after the insert for the same HInterID and BillType.
                oCn.RunProc("EXEC h_p_OBDAREX_ProductIn_Status_UPDate " + omodel.HInterID.ToString() + ",0,'"+BillType+"'");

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

        #region 条码信息

        /// <summary>
        /// 获取条码的基本信息
        /// </summary>
        /// <param name="HBarCode">条码</param>
        /// <param name="sWhere">Where条件</param>
        /// <returns></returns>
        public DataSet GetInfoByHBarCode(string HBarCode, string sWhere)
        {
            try
            {
                // The barcode is quoted, but sWhere is appended as given right after the closing
                // quote, so it must be empty or begin with a clause such as " and <condition>".
                DataSet ds = oCn.RunProcReturn("Select * from h_v_Kf_ProductInBill_OBDAREX Where HBarCode='" + SqlQuote(HBarCode) + "'" + sWhere
                    , "h_v_Kf_ProductInBill_K3", ref ClsPub.sExeReturnInfo);
                // Returns null instead of an empty DataSet when no row matches.
                if (ds.Tables[0].Rows.Count == 0) return null;
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #endregion
        #region 方案
        /// <summary>
        /// 显示单据
        /// </summary>
        /// <param name="lngBillKey">内码</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns></returns>
        public bool ShowBill_Scheme(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Reads scheme rows for the key and this BillType with a nolock hint. No rows
                // still returns true with an empty DetailSubColl, since nothing checks for a
                // missing slip.
                DataSet ds2 = oCn.RunProcReturn("Select * from Kf_ICStockBillSub_WMS   with (nolock) Where HInterID=" + lngBillKey.ToString() + " and HBillType='" + BillType + "'", "Kf_ICStockBillSub_WMS");
                DetailSubColl.Clear();
                for (int i = 0; i < ds2.Tables[0].Rows.Count; i++)
                {
                    ClsKf_ProductInBillScheme_OBDAREX oDetail = new ClsKf_ProductInBillScheme_OBDAREX();

                    oDetail.HInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HInterID"].ToString());
                    oDetail.HEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HEntryID"].ToString());

                    // Row, item, material, process, warehouse and group keys are parsed through
                    // ClsPub.isLong from their text form.
                    oDetail.HItemID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HItemID"].ToString());
                    oDetail.HBillType = ds2.Tables[0].Rows[i]["HBillType"].ToString();
                    oDetail.HMaterID =  ClsPub.isLong(ds2.Tables[0].Rows[i]["HMaterID"].ToString());

                    oDetail.HProcID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HProcID"].ToString());
                    oDetail.HWhID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HWhID"].ToString());
                    oDetail.HGroupID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HGroupID"].ToString());
                                
                    oDetail.HQty = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HQty"].ToString());              

                    // Barcode, address and maker are copied as raw text, without trimming.
                    oDetail.HBarCode = ds2.Tables[0].Rows[i]["HBarCode"].ToString();
                    oDetail.HAddr = ds2.Tables[0].Rows[i]["HAddr"].ToString();
                    oDetail.HMaker = ds2.Tables[0].Rows[i]["HMaker"].ToString();

                    // HMakeDate is parsed through ClsPub.isDate from the column's text.
                    oDetail.HMakeDate = ClsPub.isDate(ds2.Tables[0].Rows[i]["HMakeDate"].ToString());

                    //上游单据
                    oDetail.HSourceInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    oDetail.HSourceEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    oDetail.HSourceBillType = ds2.Tables[0].Rows[i]["HSourceBillType"].ToString();
                    oDetail.HSourceBillNo = ds2.Tables[0].Rows[i]["HSourceBillNo"].ToString();

                    // HSourceItemID is the only source field with no counterpart in ShowBill's
                    // entry mapping.
                    oDetail.HSourceItemID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSourceItemID"].ToString());

                    DetailSubColl.Add(oDetail);
                }

                sReturn = "显示单据成功！";

                return true;
            }
            catch (Exception ex)
            {
                // As in ShowBill, sReturn takes the exception text before the rethrow, and
                // DetailSubColl may hold only the rows added before the failure.
                sReturn = ex.Message;
                throw ex;
            }
        }

        #endregion   


    }

}
