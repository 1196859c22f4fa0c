/*
 * Reads and writes the header of a station bill in table Sc_StationInBillMain, building on the
 * shared bill base class and its connection oCn. Callers fill the public omodel before calling
 * AddBill or ModifyBill, and ShowBill does the reverse, copying the row with a given HInterID back
 * into omodel. AddBill and ModifyBill run their statements in one transaction; on any error they
 * roll it back, put the error text in sReturn and rethrow. ShowBill and CheckBill run without a
 * transaction. Every statement is built as text, with string values passed through SqlText to
 * double their quotes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// Keeps one bill's state between calls: omodel holds the header and DetailColl the lines. The
    /// same instance serves ShowBill, AddBill and ModifyBill, so values left by one call are still
    /// there for the next.
    /// </summary>
    public class ClsSc_StationEntrustInBill : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// AddBill fills this from the header row and sets its HInterID to the new key. ModifyBill
        /// writes it over the existing row and then sets HInterID to the edited key. ShowBill
        /// overwrites its fields from the stored row.
        /// </summary>
        public Model.ClsSc_StationEntrustInBillMain omodel = new Model.ClsSc_StationEntrustInBillMain();
        /// <summary>
        /// Line items of the bill. ShowBill in this class reads only the header and leaves this
        /// list as it was.
        /// </summary>
        public List<Model.ClsSc_StationEntrustInBillSub> DetailColl = new List<Model.ClsSc_StationEntrustInBillSub>();

        /// <summary>
        /// Sets the names the base class works with. MvarItemKey is the header table that CheckBill
        /// updates, MvarItemKeySub is the detail table, and the extra detail slots are set to empty
        /// strings. AddBill writes BillType and HBillSubType, both 3792, into the header's
        /// HBillType and HBillSubType columns.
        /// </summary>
        public ClsSc_StationEntrustInBill()
            : base()
        {
            this.MvarItemKeySub = "Sc_StationInBillSub";
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";
            this.MvarItemKey = "Sc_StationInBillMain";
            this.MvarReportTitle = "委外工序发出表";
            this.BillType = "3792";
            this.HBillSubType = "3792";
        }
        /// <summary>
        /// On finalization this only drops the reference to the line list; nothing else is
        /// released.
        /// </summary>
        ~ClsSc_StationEntrustInBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a '...' SQL literal; for example,
        /// it's becomes it''s. A null stays null, and concatenating null into the statement gives
        /// an empty literal ''.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Overwrites the header row with key lngBillKey from omodel, then removes that bill's
        /// relations and detail rows, all in one transaction. On success sReturn gets a success
        /// message and the method returns true. On any error sReturn gets the error text, the work
        /// is rolled back and the exception is rethrown, so callers receive both.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Everything from here up to Commit belongs to this transaction, and the catch
                // below rolls all of it back.
                oCn.BeginTran();

                // Text values go through SqlText; numeric values go in through ToString, unquoted
                // except HYear, HPeriod and HBillStatus. HUpDater is always the current user, and
                // HUpDateDate comes from the server clock, not the client.
                oCn.RunProc("UpDate Sc_StationInBillMain set   HBillNo='" + SqlText(omodel.HBillNo) + "',HDate='" + omodel.HDate + "',HYear='" + omodel.HYear.ToString() + "',HPeriod='" + omodel.HPeriod.ToString() +
            "',HBillStatus='" + omodel.HBillStatus + "',HRemark='" + SqlText(omodel.HRemark) + "',HUpDater='" + SqlText(ClsPub.CurUserName) +
             "',HUpDateDate=getdate(),HPrintQty=" + omodel.HPrintQty.ToString() + ",HSupID=" + omodel.HSupID.ToString() + ",HQty=" + omodel.HQty.ToString() + ",HPrice=" + omodel.HPrice.ToString() + ",HMoney=" + omodel.HMoney.ToString() +
            ",HICMOInterID=" + omodel.HICMOInterID.ToString() + ",HICMOBillNo='" + SqlText(omodel.HICMOBillNo) + "',HProcPlanInterID=" + omodel.HProcPlanInterID.ToString() +
            ",HProcPlanEntryID=" + omodel.HProcPlanEntryID.ToString() + ",HProcPlanBillNo='" + SqlText(omodel.HProcPlanBillNo) + "',HProcExchInterID=" + omodel.HProcExchInterID.ToString() +
            ",HProcExchEntryID=" + omodel.HProcExchEntryID.ToString() + ",HProcExchBillNo='" + SqlText(omodel.HProcExchBillNo) + "',HMaterID=" + omodel.HMaterID.ToString() +
            ",HProcID=" + omodel.HProcID.ToString() + ",HICMOQty=" + omodel.HICMOQty.ToString() + ",HPlanQty=" + omodel.HPlanQty.ToString() +
            ",HStationInTime='" + omodel.HStationInTime.ToString() + "',HSourceID=" + omodel.HSourceID.ToString() + ",HGroupID=" + omodel.HGroupID.ToString() +
            ",HDeptID=" + omodel.HDeptID.ToString() + ",HEmpID=" + omodel.HEmpID.ToString() + ",HReportType='" + SqlText(omodel.HReportType) + "',HBarCode='" + SqlText(omodel.HBarCode) + "',HAddr='" + SqlText(omodel.HAddr)
            + "',HBarCodeMaker='" + SqlText(omodel.HBarCodeMaker) + "',HBarCodeMakeDate='" + omodel.HBarCodeMakeDate.ToString() + "' where HInterID=" + lngBillKey.ToString());

                // Relations are removed before the detail rows, the same order the base DeleteBill
                // uses.
                DeleteRelation(ref sReturn, lngBillKey);
                // This runs inside the same transaction, so if it fails, the header update and the
                // relation removal above are also undone.
                DeleteBillSub(lngBillKey);

                // Brings the in-memory key into line with the row just updated.
                omodel.HInterID = lngBillKey;
                foreach (Model.ClsSc_StationEntrustInBillSub oSub_M in DetailColl)
                {
                }

                // Commit runs only after every statement has succeeded. If Commit itself throws,
                // the catch replaces this message with the error text.
                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;

            }
            catch (Exception err)
            {
                // RollBack undoes the header update and both deletions. The exception still
                // propagates, so callers must handle it as well as read sReturn.
                sReturn = err.Message;
                oCn.RollBack();
                throw err;

            }

        }

        /// <summary>
        /// Inserts a new header row in one transaction. omodel.HInterID gets its new key before
        /// the transaction opens.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The catch does not reset this key, so if the insert fails omodel.HInterID still
                // holds the generated value.
                omodel.HInterID = Pub_Class.ClsPub.CreateBillID("3790", ref Pub_Class.ClsPub.sExeReturnInfo);
                oCn.BeginTran();
                // HDate, HMakeDate, HStationInTime and HBarCodeMakeDate all take the server's
                // getdate() rather than omodel's values, and HMaker is always the current user.
                // HBillStatus, HYear and HPeriod go in as unquoted numbers here, unlike in
                // ModifyBill.
                oCn.RunProc("Insert Into Sc_StationInBillMain (HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark,HICMOInterID,HICMOBillNo,HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo,HProcExchInterID,HProcExchEntryID,HProcExchBillNo,HMaterID,HProcID,HICMOQty,HPlanQty,HStationInTime,HSourceID,HGroupID,HDeptID,HEmpID,HBarCode,HAddr,HBarCodeMaker,HBarCodeMakeDate,HSupID,HQty,HPrice,HMoney)  values('" +
            BillType + "','" + HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "'," + omodel.HBillStatus.ToString() + ",getdate(),'" + SqlText(ClsPub.CurUserName) +
            "',getdate()," + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + ",'" + SqlText(omodel.HRemark) + "'," + omodel.HICMOInterID.ToString() + ",'" + SqlText(omodel.HICMOBillNo) + "'," + omodel.HProcPlanInterID.ToString() +
            "," + omodel.HProcPlanEntryID.ToString() + ",'" + SqlText(omodel.HProcPlanBillNo) + "'," + omodel.HProcExchInterID.ToString() + "," + omodel.HProcExchEntryID.ToString() + ",'" + SqlText(omodel.HProcExchBillNo) + "'," + omodel.HMaterID.ToString() +
            "," + omodel.HProcID.ToString() + "," + omodel.HICMOQty.ToString() + "," + omodel.HPlanQty.ToString() + ",getdate()," + omodel.HSourceID.ToString() + "," + omodel.HGroupID.ToString() +
            "," + omodel.HDeptID.ToString() + "," + omodel.HEmpID.ToString() + ",'" + SqlText(omodel.HBarCode) + "','" + SqlText(omodel.HAddr) + "','" + SqlText(omodel.HBarCodeMaker) + "',getdate()," + omodel.HSupID.ToString() + "," + omodel.HQty.ToString() +
            "," + omodel.HPrice.ToString() + "," + omodel.HMoney.ToString() + ") ");

                foreach (Model.ClsSc_StationEntrustInBillSub oSub_M in DetailColl)
                {
                }

                sReturn = "新增单据成功！";
                // Commit comes last, so any failure before it undoes the header insert too.
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                // Same error path as ModifyBill: the error text goes to sReturn, the header insert
                // is rolled back, and the exception is rethrown.
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }


        /// <summary>
        /// Copies the header row with key lngBillKey into omodel. If no row matches, it returns
        /// false with a not-found message and leaves omodel untouched; otherwise the fields below
        /// are overwritten. Errors set sReturn and are rethrown, with no transaction involved.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                DataSet mySet;
                mySet = oCn.RunProcReturn("Select * from Sc_StationInBillMain Where HInterID=" + lngBillKey.ToString(), "Sc_StationInBillMain");
                if (mySet.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Columns are converted with the ClsPub helpers isLong, isInt, isDate and
                // isStrNull. The audit fields below (maker, updater, backer, checker, closer,
                // deleter and their dates) are kept as trimmed strings rather than dates.
                omodel.HInterID = Pub_Class.ClsPub.isLong(mySet.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = mySet.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = Pub_Class.ClsPub.isDate(mySet.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = Pub_Class.ClsPub.isLong(mySet.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = Pub_Class.ClsPub.isLong(mySet.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = Pub_Class.ClsPub.isLong(mySet.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = Pub_Class.ClsPub.isLong(mySet.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = Pub_Class.ClsPub.isLong(mySet.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = mySet.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = Pub_Class.ClsPub.isInt(mySet.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = Pub_Class.ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = Pub_Class.ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = mySet.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = mySet.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = mySet.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = mySet.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = mySet.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = mySet.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = mySet.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = mySet.Tables[0].Rows[0]["HChecker"].ToString().Trim();

                omodel.HCloseDate = mySet.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = mySet.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = mySet.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = mySet.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                // ModifyBill writes HPrintQty back from omodel, so the value read here is the one
                // it will save.
                omodel.HPrintQty = ClsPub.isInt(mySet.Tables[0].Rows[0]["HPrintQty"]);
                omodel.HSupID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HSupID"]);
                omodel.HQty = ClsPub.isDoule(mySet.Tables[0].Rows[0]["HQty"]);
                omodel.HPrice = ClsPub.isDoule(mySet.Tables[0].Rows[0]["HPrice"]);
                omodel.HMoney = ClsPub.isDoule(mySet.Tables[0].Rows[0]["HMoney"]);
                omodel.HICMOInterID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HICMOBillNo"]);
                omodel.HProcPlanInterID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HProcPlanInterID"]);
                omodel.HProcPlanEntryID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HProcPlanEntryID"]);
                omodel.HProcPlanBillNo = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HProcPlanBillNo"]);
                omodel.HProcExchInterID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HProcExchInterID"]);
                omodel.HProcExchEntryID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HProcExchEntryID"]);
                omodel.HProcExchBillNo = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HProcExchBillNo"]);
                omodel.HMaterID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HMaterID"]);
                omodel.HProcID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HProcID"]);
                omodel.HICMOQty = ClsPub.isDoule(mySet.Tables[0].Rows[0]["HICMOQty"]);
                omodel.HPlanQty = ClsPub.isDoule(mySet.Tables[0].Rows[0]["HPlanQty"]);
                // HStationInTime and HBarCodeMakeDate are read back as dates, and ModifyBill
                // writes them back as their ToString text inside quotes.
                omodel.HStationInTime = ClsPub.isDate(mySet.Tables[0].Rows[0]["HStationInTime"]);
                omodel.HSourceID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HSourceID"]);
                omodel.HGroupID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HGroupID"]);
                omodel.HDeptID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HDeptID"]);
                omodel.HEmpID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HEmpID"]);
                omodel.HReportType = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HReportType"]);
                omodel.HBarCode = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HBarCode"]);
                omodel.HAddr = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HAddr"]);
                omodel.HBarCodeMaker = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HBarCodeMaker"]);
                omodel.HBarCodeMakeDate = ClsPub.isDate(mySet.Tables[0].Rows[0]["HBarCodeMakeDate"]);
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                throw err;
            }
        }

        /// <summary>
        /// Stamps the current user and a server date as checker on the header row in MvarItemKey,
        /// which is Sc_StationInBillMain for this class. It is a single statement with no
        /// transaction, and on success it leaves sReturn empty.
        /// </summary>
        public bool CheckBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                string sChecker = ClsPub.CurUserName;
                string curServDate = ClsPub.GetServerDate(-1);

                // The checker name goes through SqlText, and the date is quoted exactly as
                // GetServerDate returns it.
                oCn.RunProc(" Update " + MvarItemKey + " set HChecker='" + SqlText(sChecker) + "',HCheckDate='" + curServDate + "' Where HInterID=" + lngBillKey.ToString());

                sReturn = "";
                return true;
            }
            catch (Exception err)
            {
                // No rollback is needed here because nothing was opened. The error text goes to
                // sReturn and the exception is rethrown.
                sReturn = err.Message;
                throw err;

            }
        }

    }
}
