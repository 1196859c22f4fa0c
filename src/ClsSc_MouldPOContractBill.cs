/*
 * Saves, updates and reloads mould purchase contract headers in the Sc_MouldPOContractBillMain
 * table. Callers fill omodel before AddBill or ModifyBill and read omodel after ShowBill. AddBill
 * first obtains a new HInterID from ClsPub.CreateBillID and then inserts one row. ModifyBill
 * rewrites an existing row by key. Both build SQL text in which every string field passes through
 * SqlText and run it between oCn.BeginTran and Commit, rolling back when an exception occurs.
 * GetByID confirms that the row exists and then goes through GetInfo, which resets omodel and
 * reloads it with ShowBill.
 */
using System;
using System.Data;
using DBUtility;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// 逻辑处理类：模具采购合同
	/// </summary>
    public class ClsSc_MouldPOContractBill : ClsXt_BaseBill
    {
        /// <summary>
        /// Shared header model: AddBill and ModifyBill read from it, and ShowBill writes into it.
        /// GetInfo replaces it with a fresh instance.
        /// </summary>
        public Model.ClsSc_MouldPOContractBillMain omodel = new Model.ClsSc_MouldPOContractBillMain();
        public System.Collections.Generic.List<Model.ClsSc_MouldPOContractBillSub> DetailColl = new System.Collections.Generic.List<Model.ClsSc_MouldPOContractBillSub>();

        public ClsSc_MouldPOContractBill()
        {
            // MvarItemKey is the table that GetByID queries, so it must stay equal to the table
            // named in the hard-coded SQL of the other methods.
            MvarItemKeySub = "Sc_MouldPOContractBillSub";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_MouldPOContractBillMain";
            MvarReportTitle = "模具采购合同";
            BillType = "3836";
            HBillSubType = "3836";
        }

        /// <summary>
        /// Drops the instance's reference to the detail list when the object is finalized.
        /// </summary>
        ~ClsSc_MouldPOContractBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. a'b
        /// becomes a''b. A null value becomes an empty string, so null text fields are stored as
        /// empty strings rather than NULL.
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
                // The transaction opens before the statement is built, so an exception raised
                // while building it also reaches the RollBack in the catch block.
                oCn.BeginTran();
                #region 主表
                // String fields are escaped with SqlText. Numeric and date fields are concatenated
                // through their default string form. HUpDater is stamped from ClsPub.CurUserName
                // and HUpDateDate from the database's getdate(), so the update time comes from the
                // server clock. Columns not listed here, such as HMaker, HBillStatus and the
                // check-flow IDs, keep their stored values.
                string sSql = "UpDate Sc_MouldPOContractBillMain set   HBillNo='" + SqlText(this.omodel.HBillNo) + "',HDate='" + this.omodel.HDate + "',HYear='" + this.omodel.HYear + "',HPeriod='" + this.omodel.HPeriod + "',HRemark='" + SqlText(this.omodel.HRemark) + "',HUpDater='"+SqlText(ClsPub.CurUserName)+"',HUpDateDate=getdate()"
                       + ",HContractName='" + SqlText(this.omodel.HContractName) + "',HDeptID='" + this.omodel.HDeptID + "',HEmpID='" + this.omodel.HEmpID + "',HSupID='" + this.omodel.HSupID + "',HCurID='" + this.omodel.HCurID + "'"
                       + ",HPlanEndDate='" + this.omodel.HPlanEndDate + "',HAnalyse='" + SqlText(this.omodel.HAnalyse) + "',HKeyAolve='" + SqlText(this.omodel.HKeyAolve) + "',HPlanResult='" + SqlText(this.omodel.HPlanResult) + "',HAdvice='" + SqlText(this.omodel.HAdvice) + "'"
                       + ",HMouldNo='" + SqlText(this.omodel.HMouldNo) + "',HName='" + SqlText(this.omodel.HName) + "',HModel='" + SqlText(this.omodel.HModel) + "',HModel2='" + SqlText(this.omodel.HModel2) + "',HQty='" + this.omodel.HQty + "'"
                       + ",HPrice='" + this.omodel.HPrice + "',HMoney='" + this.omodel.HMoney + "',HDesignLife='" + this.omodel.HDesignLife + "',HExplanation='"+SqlText(omodel.HExplanation)+"',HInnerBillNo='"+SqlText(omodel.HInnerBillNo)+"'"
                       + " where HInterID='" + lngBillKey + "'";

                // The row is chosen by lngBillKey, not by omodel.HInterID. If no row matches, the
                // statement changes nothing and the method still reports success.
                oCn.RunProc(sSql);

                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;
                #endregion
            }
            catch (Exception error)
            {
                sReturn = error.Message;
                // Undoes the partial update before rethrowing, with sReturn already holding the
                // error message.
                oCn.RollBack();
                throw error;
            }
        }
        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The new key is written into omodel before the insert, so after AddBill succeeds
                // omodel.HInterID holds the key of the stored row.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);

                #region 保存单头记录
                // The 40 columns and 40 values must stay in the same order. HBillType and
                // HBillSubType come from the instance fields set in the constructor, not from
                // omodel. HMaker and HMakeDate are taken from omodel as given.
                string sSql = "Insert Into Sc_MouldPOContractBillMain (HYear,HPeriod,HBillType,HBillSubType,HInterID,HDate,HBillNo,HBillStatus,HCheckItemNowID,HCheckItemNextID,HCheckFlowID,HRemark,HBackRemark,HMaker,HMakeDate,HMainSourceBillType,HMainSourceInterID,HMainSourceEntryID,HMainSourceBillNo,HPrintQty,HContractName,HDeptID,HEmpID,HSupID,HCurID " +
                          ",HPlanEndDate,HAnalyse,HKeyAolve,HPlanResult,HAdvice,HMouldNo,HName,HModel,HModel2,HQty,HPrice,HMoney,HDesignLife,HExplanation,HInnerBillNo " +
                          ")" +
             " values('" + omodel.HYear + "','" + omodel.HPeriod + "','" + BillType + "','" + HBillSubType + "','"
                     + omodel.HInterID + "','" + omodel.HDate + "','" + SqlText(omodel.HBillNo) + "','" + omodel.HBillStatus + "','"
                          + omodel.HCheckItemNowID + "','" + omodel.HCheckItemNextID + "','" + omodel.HCheckFlowID + "','"
                          + SqlText(omodel.HRemark) + "','" + SqlText(omodel.HBackRemark) + "','" + SqlText(omodel.HMaker) + "','" + SqlText(omodel.HMakeDate) + "','"
                          + omodel.HMainSourceBillType + "','" + omodel.HMainSourceInterID + "','" + omodel.HMainSourceEntryID + "','" + SqlText(omodel.HMainSourceBillNo) + "','"
                          + omodel.HPrintQty + "','" + SqlText(omodel.HContractName) + "','" + omodel.HDeptID + "','" + omodel.HEmpID + "','" + omodel.HSupID + "','" + omodel.HCurID + "'" +
                        ",'" + omodel.HPlanEndDate + "','" + SqlText(omodel.HAnalyse) + "','" + SqlText(omodel.HKeyAolve) + "','" + SqlText(omodel.HPlanResult) + "','" + SqlText(omodel.HAdvice) + "'" +
                        ",'" + SqlText(omodel.HMouldNo) + "','" + SqlText(omodel.HName) + "','" + SqlText(omodel.HModel) + "','" + SqlText(omodel.HModel2) + "','" + omodel.HQty + "'" +
                        ",'" + omodel.HPrice + "','" + omodel.HMoney + "','" + omodel.HDesignLife + "','" + SqlText(omodel.HExplanation) + "','" + SqlText(omodel.HInnerBillNo) +

                          "') ";
           
                #endregion
                // The transaction starts only after CreateBillID has run, so obtaining the key is
                // outside this transaction. Only the insert itself is committed or rolled back.
                oCn.BeginTran();
                oCn.RunProc(sSql);
                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception error)
            {
                sReturn = error.Message;
                oCn.RollBack();
                throw error;
            }
        }
        /// <summary>
        /// 显示单据（全内容）
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns>成功返回真</returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Only the header is loaded here; DetailColl is not read or changed by this
                // method.
                DataSet ds = oCn.RunProcReturn("Select * from Sc_MouldPOContractBillMain Where HInterID=" + lngBillKey, "Sc_MouldPOContractBillMain");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                #region 显示数据

                // omodel is not recreated here, so unmapped fields such as HBackRemark, the
                // HMainSource fields and HPrintQty keep their previous values. GetInfo avoids this
                // by resetting omodel first.
                omodel.HYear = ClsPub.isLong(ds.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(ds.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HDate"]);
                omodel.HBillNo = ds.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(ds.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = ds.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBackDate = ds.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = ds.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ds.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ds.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = ds.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ds.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = ds.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ds.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = ds.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ds.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(ds.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = ds.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ds.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HContractName = ds.Tables[0].Rows[0]["HContractName"].ToString().Trim();
                omodel.HDeptID = ClsPub.isLong(ds.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(ds.Tables[0].Rows[0]["HEmpID"]);
                omodel.HSupID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSupID"]);
                omodel.HCurID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCurID"]);
                omodel.HPlanEndDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HPlanEndDate"]);
                omodel.HAnalyse = ds.Tables[0].Rows[0]["HAnalyse"].ToString().Trim();
                omodel.HKeyAolve = ds.Tables[0].Rows[0]["HKeyAolve"].ToString().Trim();
                omodel.HPlanResult = ds.Tables[0].Rows[0]["HPlanResult"].ToString().Trim();
                omodel.HAdvice = ds.Tables[0].Rows[0]["HAdvice"].ToString().Trim();
                omodel.HMouldNo = ds.Tables[0].Rows[0]["HMouldNo"].ToString().Trim();
                omodel.HName = ds.Tables[0].Rows[0]["HName"].ToString().Trim();
                omodel.HModel = ds.Tables[0].Rows[0]["HModel"].ToString().Trim();
                omodel.HModel2 = ds.Tables[0].Rows[0]["HModel2"].ToString().Trim();
                omodel.HQty = ClsPub.isDoule(ds.Tables[0].Rows[0]["HQty"]);
                omodel.HPrice = ClsPub.isDoule(ds.Tables[0].Rows[0]["HPrice"]);
                omodel.HMoney = ClsPub.isDoule(ds.Tables[0].Rows[0]["HMoney"]);
                omodel.HDesignLife = ClsPub.isDoule(ds.Tables[0].Rows[0]["HDesignLife"]);
                omodel.HExplanation = ds.Tables[0].Rows[0]["HExplanation"].ToString().Trim();
                omodel.HInnerBillNo = ds.Tables[0].Rows[0]["HInnerBillNo"].ToString().Trim();

                #endregion

                // Reached only when the header row was found and every field converted without an
                // exception.
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception error)
            {
                sReturn = error.Message;
                throw error;
            }
        }
        /// <summary>
        /// Returns false when no row has this key. Otherwise the row set is passed to GetInfo,
        /// which queries the same row again through ShowBill.
        /// </summary>
        public bool GetByID(int HInterID)
        {
            try
            {
                DataSet ds = oCn.RunProcReturn("Select * from " + MvarItemKey + " Where HInterID='" + HInterID + "'", MvarItemKey, ref ClsPub.sExeReturnInfo);
                if (ds.Tables[0].Rows.Count == 0) return false;
                return GetInfo(ds);
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        /// <summary>
        /// Needs at least one row in Ds.Tables[0], which GetByID checks before calling. Only
        /// HInterID is taken from Ds; every field is reloaded by ShowBill from the database. The
        /// method returns true whenever ShowBill does not throw, even if ShowBill reports the bill
        /// as not found.
        /// </summary>
        public bool GetInfo(DataSet Ds)
        {
            try
            {
                omodel = new Model.ClsSc_MouldPOContractBillMain();
                string sReturn = "";
                ShowBill(ClsPub.isLong(Ds.Tables[0].Rows[0]["HInterID"]), ref sReturn);
                return true;
            }
            catch (Exception error)
            {
                throw error;
            }
        }
    }
}
