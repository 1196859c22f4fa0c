/*
 * Writes, reloads and stamps the approver on one station-in bill's main record, building each SQL
 * statement as text over the inherited oCn connection. The omodel instance is the shared state:
 * AddBill and ModifyBill read their column values from it, and ShowBill fills it from the stored
 * row. AddBill and ModifyBill wrap their work in a transaction that is committed on success and
 * rolled back before the exception is rethrown. ShowBill, CheckBill and GetInfo each run a single
 * statement with no transaction of their own.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Pub_Class;
using SQLHelper;
using System.Collections.Generic;
using DAL;
using DBUtility;
using Model;


namespace DAL
{
    /// <summary>
    /// Bill handler for the station-in document type, driven through the ClsXt_BaseBill overrides
    /// AddBill, ModifyBill and ShowBill, plus CheckBill and GetInfo, which are declared here. Table
    /// names and bill type codes come from the constructor.
    /// </summary>
    public class ClsSc_StationInBill : ClsXt_BaseBill
    {
        /// <summary>
        /// Header values for the bill. Callers set its fields before AddBill or ModifyBill, and
        /// ShowBill overwrites them from the database. Because one instance is reused, a call to
        /// ShowBill replaces anything a caller had staged.
        /// </summary>
        public ClsSc_StationInBillMain omodel = new ClsSc_StationInBillMain();
        /// <summary>
        /// Detail rows kept next to omodel. AddBill and ModifyBill loop over this list inside their
        /// transactions, and the finalizer drops the reference.
        /// </summary>
        public List<ClsSc_StationInBillSub> DetailColl = new List<ClsSc_StationInBillSub>();

        /// <summary>
        /// ModifyBill and CheckBill build their table name from MvarItemKey. AddBill and ShowBill
        /// name Sc_StationInBillMain directly, so renaming MvarItemKey here only moves those two
        /// methods. BillType is passed to ClsPub.CreateBillID and written as HBillType on insert,
        /// and HBillSubType is written alongside it.
        /// </summary>
        public ClsSc_StationInBill()
        {
            this.MvarItemKeySub = "Sc_StationInBillSub";
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";
            this.MvarItemKey = "Sc_StationInBillMain";
            this.MvarReportTitle = "进站记录表";
            this.BillType = "3790";
            this.HBillSubType = "3790";
        }   
  
        ~ClsSc_StationInBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null input returns null, and concatenating null yields an
        /// empty string, so a null HRemark is written as HRemark=''.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            // The header row keyed by lngBillKey is updated first. Related data and sub rows are
            // then deleted, and the transaction is committed. HBillType, HMaker and HMakeDate are
            // not in the SET list, so the original type and creator survive an edit. HUpDater and
            // HUpDateDate record the current user and the server time.
            try
            {
                // 打开数据联接，开始事务
                this.oCn.BeginTran();

                //更新当前单据
                this.oCn.RunProc("UpDate " + this.MvarItemKey + " set " +
                 "   HBillNo='" + SqlText(this.omodel.HBillNo) + "'" +
                 ",HDate='" + this.omodel.HDate + "'" +
                 ",HYear='" + this.omodel.HYear.ToString() + "'" +
                 ",HPeriod='" + this.omodel.HPeriod.ToString() + "'" +
                 ",HBillStatus='" + this.omodel.HBillStatus + "'" +
                 ",HRemark='" + SqlText(this.omodel.HRemark) + "'" +
                 ",HUpDater='" + SqlText(ClsPub.CurUserName) + "'" +
                 ",HUpDateDate=getdate()" +
                 ",HPrintQty=" + omodel.HPrintQty.ToString() +
                ",HSupID=" + omodel.HSupID.ToString() +
                ",HQty=" + omodel.HQty.ToString() +
                ",HPrice=" + omodel.HPrice.ToString() +
                ",HMoney=" + omodel.HMoney.ToString() +
                ",HICMOInterID=" + omodel.HICMOInterID.ToString() +
                ",HICMOBillNo='" + SqlText(omodel.HICMOBillNo) + "'" +
                ",HProcPlanInterID=" + omodel.HProcPlanInterID.ToString() +
                ",HProcPlanEntryID=" + omodel.HProcPlanEntryID.ToString() +
                ",HProcPlanBillNo='" + SqlText(omodel.HProcPlanBillNo) + "'" +
                ",HProcExchInterID=" + omodel.HProcExchInterID.ToString() +
                ",HProcExchEntryID=" + omodel.HProcExchEntryID.ToString() +
                ",HProcExchBillNo='" + SqlText(omodel.HProcExchBillNo) + "'" +
                ",HMaterID=" + omodel.HMaterID.ToString() +
                ",HProcID=" + omodel.HProcID.ToString() +
                ",HICMOQty=" + omodel.HICMOQty.ToString() +
                ",HPlanQty=" + omodel.HPlanQty.ToString() +
                ",HStationInTime='" + omodel.HStationInTime.ToString() + "'" +
                ",HSourceID=" + omodel.HSourceID.ToString() +
                ",HGroupID=" + omodel.HGroupID.ToString() +
                ",HDeptID=" + omodel.HDeptID.ToString() +
                ",HEmpID=" + omodel.HEmpID.ToString() +
                ",HReportType='" + SqlText(omodel.HReportType) + "'" +
                ",HBarCode='" + SqlText(omodel.HBarCode) + "'" +
                ",HAddr='" + SqlText(omodel.HAddr) + "'" +
                ",HBarCodeMaker='" + SqlText(omodel.HBarCodeMaker) + "'" +
                ",HBarCodeMakeDate='" + omodel.HBarCodeMakeDate.ToString() + "'" +
                 " where HInterID=" + lngBillKey);
                //删除引用数据表数据
                this.DeleteRelation(ref sReturn, lngBillKey);

                // Runs after BeginTran and before Commit, so an exception from DeleteRelation or
                // DeleteBillSub reaches the catch and rolls back the header update as well.
                this.DeleteBillSub(lngBillKey);
                // Keeps omodel keyed to the bill just written, so later calls that read
                // omodel.HInterID see lngBillKey.
                this.omodel.HInterID = lngBillKey;
                foreach (ClsSc_StationInBillSub oSub in DetailColl)
                {
                    
                }

                // sReturn is set before Commit. If Commit throws, the catch replaces this text
                // with the exception message.
                sReturn = "修改单据成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // The message goes back through sReturn and the exception is also rethrown, so
                // callers must handle both; RollBack runs first so the open transaction is not
                // left pending.
                sReturn = ex.Message;
                this.oCn.RollBack();
                throw ex;
            }
        }

        public override bool AddBill(ref string sReturn)
        {
            // The new HInterID comes from ClsPub.CreateBillID before BeginTran is called, so that
            // call lies outside the transaction that the catch rolls back.
            try
            {
                //取系统号
                this.omodel.HInterID = ClsPub.CreateBillID(this.BillType, ref ClsPub.sExeReturnInfo);
                //打开数据联接，开始事务
                this.oCn.BeginTran();
 
                // Unlike ModifyBill, this insert writes server getdate() for HDate, HStationInTime
                // and HBarCodeMakeDate, ignoring the values in omodel. It omits HPrintQty,
                // HReportType and HUpDater, and it takes HBillType and HBillSubType from the
                // constructor values rather than from omodel.
                this.oCn.RunProc(
                    "Insert Into Sc_StationInBillMain " +
                    "(HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark," +
                    "HICMOInterID,HICMOBillNo,HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo,HProcExchInterID,HProcExchEntryID,HProcExchBillNo," +
                    "HMaterID,HProcID,HICMOQty,HPlanQty,HStationInTime,HSourceID,HGroupID,HDeptID,HEmpID," +
                    "HBarCode,HAddr,HBarCodeMaker,HBarCodeMakeDate,HSupID,HQty,HPrice,HMoney) " +
                    " values('" + this.BillType + "'" +
                    ",'" + this.HBillSubType + "'" +
                    "," + this.omodel.HInterID + "" +
                    ",'" + SqlText(this.omodel.HBillNo) + "'" +
                    "," + this.omodel.HBillStatus.ToString() + "" +
                    ",getdate(),'" + SqlText(ClsPub.CurUserName) + "',getdate()" +
                    "," + this.omodel.HYear.ToString() + "" +
                    "," + this.omodel.HPeriod.ToString() + "" +
                    ",'" + SqlText(this.omodel.HRemark) + "'" +
                    "," + omodel.HICMOInterID.ToString() + 
                    ",'" + SqlText(omodel.HICMOBillNo) + "'" +
                    "," + omodel.HProcPlanInterID.ToString()+
                    "," + omodel.HProcPlanEntryID.ToString() +
                    ",'" + SqlText(omodel.HProcPlanBillNo) + "'" +
                    "," + omodel.HProcExchInterID.ToString() +
                    "," + omodel.HProcExchEntryID.ToString() +
                    ",'" + SqlText(omodel.HProcExchBillNo) + "'" +
                    "," + omodel.HMaterID.ToString() +
                    "," + omodel.HProcID.ToString() +
                    "," + omodel.HICMOQty.ToString() +
                    "," + omodel.HPlanQty.ToString() +
                    ",getdate()" +
                    "," + omodel.HSourceID.ToString() +
                    "," + omodel.HGroupID.ToString() +
                    "," + omodel.HDeptID.ToString() +
                    "," + omodel.HEmpID.ToString() +
                    ",'" + SqlText(omodel.HBarCode) + "'" +
                    ",'" + SqlText(omodel.HAddr) + "'" +
                    ",'" + SqlText(omodel.HBarCodeMaker) + "'" +
                    ",getdate()" +
                    "," + omodel.HSupID.ToString() + 
                    "," + omodel.HQty.ToString() +
                    "," + omodel.HPrice.ToString() +
                    "," + omodel.HMoney.ToString() +
                    ") ");

                foreach (ClsSc_StationInBillSub oSub in DetailColl)
                {
                   
                }

                // Same ordering as in ModifyBill: the success text is set, then Commit runs, and a
                // failing Commit overwrites sReturn in the catch.
                sReturn = "新增单据成功！";
                this.oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                this.oCn.RollBack();
                throw ex;
            }
        }

        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            // Reads only the header row into omodel; DetailColl is left unchanged. A missing bill
            // returns false with a message, while a database error is rethrown after its message
            // is put in sReturn.
            try
            {
                DataSet mds = this.oCn.RunProcReturn("Select * from Sc_StationInBillMain Where HInterID=" + lngBillKey, "Sc_StationInBillMain");
                // HInterID is the key, so at most one row is expected; any extra rows are ignored
                // because only Rows[0] is read.
                if (mds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                // Numeric, date and text columns go through the ClsPub converters, so the way
                // nulls and bad values are handled depends on those helpers rather than on this
                // method.
                this.omodel.HInterID = ClsPub.isLong(mds.Tables[0].Rows[0]["HInterID"]);
                this.omodel.HBillNo = mds.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                this.omodel.HDate = ClsPub.isDate(mds.Tables[0].Rows[0]["HDate"]);
                this.omodel.HYear = ClsPub.isLong(mds.Tables[0].Rows[0]["HYear"]);
                this.omodel.HPeriod = ClsPub.isLong(mds.Tables[0].Rows[0]["HPeriod"]);
                // The check-flow fields and the check, back, close and delete names and dates are
                // only read here; AddBill and ModifyBill never write them.
                this.omodel.HCheckItemNowID = ClsPub.isLong(mds.Tables[0].Rows[0]["HCheckItemNowID"]);
                this.omodel.HCheckItemNextID = ClsPub.isLong(mds.Tables[0].Rows[0]["HCheckItemNextID"]);
                this.omodel.HCheckFlowID = ClsPub.isLong(mds.Tables[0].Rows[0]["HCheckFlowID"]);
                this.omodel.HRemark = mds.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                this.omodel.HBillStatus = ClsPub.isInt(mds.Tables[0].Rows[0]["HBillStatus"]);
                this.omodel.HBillType = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HBillType"]);
                this.omodel.HBillSubType = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HBillSubType"]);
                // DBNull.ToString() returns an empty string, so a null text column here becomes ""
                // after Trim rather than throwing.
                this.omodel.HMaker = mds.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                this.omodel.HMakeDate = mds.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                this.omodel.HUpDateDate = mds.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                this.omodel.HUpDater = mds.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                this.omodel.HBackDate = mds.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                this.omodel.HBacker = mds.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                this.omodel.HCheckDate = mds.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                this.omodel.HChecker = mds.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                this.omodel.HCloseDate = mds.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                this.omodel.HCloseMan = mds.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                this.omodel.HDeleteDate = mds.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                this.omodel.HDeleteMan = mds.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HPrintQty = ClsPub.isInt(mds.Tables[0].Rows[0]["HPrintQty"]);
                omodel.HSupID = ClsPub.isLong(mds.Tables[0].Rows[0]["HSupID"]);
                omodel.HQty = ClsPub.isDoule(mds.Tables[0].Rows[0]["HQty"]);
                omodel.HPrice = ClsPub.isDoule(mds.Tables[0].Rows[0]["HPrice"]);
                omodel.HMoney = ClsPub.isDoule(mds.Tables[0].Rows[0]["HMoney"]);
                omodel.HICMOInterID = ClsPub.isLong(mds.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HICMOBillNo"]);
                omodel.HProcPlanInterID = ClsPub.isLong(mds.Tables[0].Rows[0]["HProcPlanInterID"]);
                omodel.HProcPlanEntryID = ClsPub.isLong(mds.Tables[0].Rows[0]["HProcPlanEntryID"]);
                omodel.HProcPlanBillNo = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HProcPlanBillNo"]);                
                omodel.HProcExchInterID = ClsPub.isLong(mds.Tables[0].Rows[0]["HProcExchInterID"]);
                omodel.HProcExchEntryID = ClsPub.isLong(mds.Tables[0].Rows[0]["HProcExchEntryID"]);
                omodel.HProcExchBillNo = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HProcExchBillNo"]);
                omodel.HMaterID = ClsPub.isLong(mds.Tables[0].Rows[0]["HMaterID"]);
                omodel.HProcID = ClsPub.isLong(mds.Tables[0].Rows[0]["HProcID"]);
                omodel.HICMOQty = ClsPub.isDoule(mds.Tables[0].Rows[0]["HICMOQty"]);
                omodel.HPlanQty = ClsPub.isDoule(mds.Tables[0].Rows[0]["HPlanQty"]);
                // For a bill saved by AddBill and never edited, this is the server time of the
                // insert, because AddBill writes getdate() into this column.
                omodel.HStationInTime = ClsPub.isDate(mds.Tables[0].Rows[0]["HStationInTime"]);
                omodel.HSourceID = ClsPub.isLong(mds.Tables[0].Rows[0]["HSourceID"]);
                omodel.HGroupID = ClsPub.isLong(mds.Tables[0].Rows[0]["HGroupID"]);
                omodel.HDeptID = ClsPub.isLong(mds.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(mds.Tables[0].Rows[0]["HEmpID"]);
                omodel.HReportType = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HReportType"]);
                omodel.HBarCode = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HBarCode"]);
                omodel.HAddr = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HAddr"]);
                omodel.HBarCodeMaker = ClsPub.isStrNull(mds.Tables[0].Rows[0]["HBarCodeMaker"]);
                omodel.HBarCodeMakeDate = ClsPub.isDate(mds.Tables[0].Rows[0]["HBarCodeMakeDate"]);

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
        /// 审核单据
        /// </summary>
        /// <param name="lngBillKey">单据ID</param>
        /// <param name="sReturn">返回信息</param>
        public bool CheckBill(long lngBillKey,ref string sReturn)
        {
            // Stamps HChecker with the current user and HCheckDate with ClsPub.GetServerDate(-1)
            // on one header row, with no transaction and no check that the row exists. An unknown
            // key therefore updates nothing and still returns true.
            try
            {
                string sChecker = ClsPub.CurUserName;
                string sCheckDate = ClsPub.GetServerDate(-1);

                // sCheckDate is placed inside quotes without passing through SqlText; sChecker is
                // escaped.
                this.oCn.RunProc(" Update " + MvarItemKey + " set " +
                         "HChecker='" + SqlText(sChecker) + "',HCheckDate='" + sCheckDate +
                         "' Where HInterID=" + lngBillKey);
                sReturn = "";
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                throw ex;
            }
        }

        /// <summary>
        /// sBillKey is quoted and passed to the procedure as text.
        /// </summary>
        public DataSet GetInfo(string sBillKey, ref string sReturn)
        {
            // Runs the stored procedure h_p_Sc_ProcessExchangeBill with sBillKey and names the
            // result table Gy_Czygl. An empty result still returns the DataSet, so callers test
            // the row count themselves.
            try
            {
                DataSet mds;
                // SqlText doubles any quote in sBillKey, so the key reaches the procedure as a
                // single text argument.
                mds = this.oCn.RunProcReturn("exec h_p_Sc_ProcessExchangeBill '" + SqlText(sBillKey) + "'", "Gy_Czygl");
                if (mds.Tables[0].Rows.Count == 0)
                {
                    return mds;

                }
                return mds;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, errors are not rethrown: the message goes to sReturn
                // and null is returned, so callers must check for null before reading Tables.
                sReturn = ex.Message;
                return null;
            }
        }
    }
}
