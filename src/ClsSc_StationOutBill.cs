/*
 * Reads and writes a single station-out bill, made of one header row in Sc_StationOutBillMain and
 * its entry rows in Sc_StationOutBillSub, both keyed by HInterID. Header values travel through the
 * public omodel field. Callers fill it before AddBill or ModifyBill, and ShowBill fills it back
 * from the database. The connection oCn comes from the base bill class, along with the table keys
 * set in the constructor, which CheckBill reuses through MvarItemKey. AddBill and ModifyBill each
 * run inside one transaction on oCn and roll it back on any exception. GetInfo only passes through
 * the result of a stored procedure.
 */
using System;
using System.Collections.Generic;
using DBUtility;
using Pub_Class;
using Model;
using System.Data;
using System.Windows.Forms;
using SQLHelper;

namespace DAL
{
    /// <summary>
    /// Data access for station-out bills. Header fields live in omodel and are written to
    /// Sc_StationOutBillMain; DetailColl is filled from Sc_StationOutBillSub by ShowBill.
    /// </summary>
    public class ClsSc_StationOutBill : DBUtility.ClsXt_BaseBill
    {

        /// <summary>
        /// Shared header state for every method here: the save methods read from it, and ShowBill
        /// overwrites it field by field from the loaded row.
        /// </summary>
        public Model.ClsSc_StationOutBillMain omodel = new Model.ClsSc_StationOutBillMain();

        /// <summary>
        /// Entry list for the current bill. ShowBill clears it and then refills it with one element
        /// per row of Sc_StationOutBillSub.
        /// </summary>
        public List<Model.ClsSc_StationOutBillSub> DetailColl = new List<Model.ClsSc_StationOutBillSub>();


        /// <summary>
        /// Registers the main table, the single entry table and the report title with the base
        /// class. The other three sub-table keys are set to empty strings.
        /// </summary>
        public ClsSc_StationOutBill()
        {

            this.MvarItemKeySub = "Sc_StationOutBillSub";
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";

            this.MvarItemKey = "Sc_StationOutBillMain";

            this.MvarReportTitle = "出站记录表";

            // AddBill passes the same code to ClsPub.CreateBillID to get a new HInterID and also
            // writes it into the HBillType column. HBillSubType carries the same value into the
            // HBillSubType column.
            this.BillType = "3791";  //单据类型
            this.HBillSubType = "3791";   //单据子类型

        }

        ~ClsSc_StationOutBill()
        {
            DetailColl = null;
        }



        /// <summary>
        /// Updates the header row for lngBillKey from omodel, setting HUpDater to the current user
        /// and HUpDateDate to the server's getdate(). HMaker and HMakeDate are left untouched. The
        /// relation rows and entry rows are then removed inside the same transaction, so if any
        /// later step fails, the header update is rolled back as well.
        /// </summary>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                oCn.BeginTran();

                //表头表体修改
                oCn.RunProc("UpDate Sc_StationOutBillMain set   HBillNo='" + SqlStr(omodel.HBillNo) + "',HDate='" + omodel.HDate + "',HYear='" + omodel.HYear + "',HPeriod='" + omodel.HPeriod + "',HBillStatus='" + omodel.HBillStatus + "',HRemark='" + SqlStr(omodel.HRemark) + "',HUpDater='" + SqlStr(ClsPub.CurUserName) + "',HUpDateDate=getdate(),HPrintQty=" + omodel.HPrintQty+ ",HSupID=" + omodel.HSupID + ",HQty=" + omodel.HQty + ",HPrice=" + omodel.HPrice + ",HMoney=" + omodel.HMoney + ",HICMOInterID=" + omodel.HICMOInterID + ",HICMOBillNo='" + SqlStr(omodel.HICMOBillNo) + "',HProcPlanInterID=" + omodel.HProcPlanInterID + ",HProcPlanEntryID=" + omodel.HProcPlanEntryID + ",HProcPlanBillNo='" + SqlStr(omodel.HProcPlanBillNo) + "',HProcExchInterID=" + omodel.HProcExchInterID + ",HProcExchEntryID=" + omodel.HProcExchEntryID + ",HProcExchBillNo='" + SqlStr(omodel.HProcExchBillNo) + "',HMaterID=" + omodel.HMaterID + ",HProcID=" + omodel.HProcID + ",HICMOQty=" + omodel.HICMOQty + ",HPlanQty=" + omodel.HPlanQty + ",HStationOutTime='" + omodel.HStationOutTime + "',HSourceID=" + omodel.HSourceID + ",HGroupID=" + omodel.HGroupID + ",HDeptID=" + omodel.HDeptID + ",HEmpID=" + omodel.HEmpID + ",HReportType='" + SqlStr(omodel.HReportType) + "',HBarCode='" + SqlStr(omodel.HBarCode) + "',HAddr='" + SqlStr(omodel.HAddr) + "',HBarCodeMaker='" + SqlStr(omodel.HBarCodeMaker) + "',HBarCodeMakeDate='" + omodel.HBarCodeMakeDate+ "' where HInterID=" + lngBillKey);


                DeleteRelation(ref sReturn, lngBillKey);//更改时先删除源上级推式

                this.DeleteBillSub(lngBillKey);//删除分录

                // Sets omodel to the key that was actually updated, so later calls such as
                // ShowBill or CheckBill act on the same bill.
                omodel.HInterID = lngBillKey;

                foreach (Model.ClsSc_StationOutBillSub oSub in DetailColl)
                {
                }


                //更改时无需自动生成其他单据，请手动生成

                sReturn = "修改单据成功！";
                // The commit happens only after every statement above has succeeded. Any exception
                // goes to the catch block instead.
                oCn.Commit();

                return true;
            }
            catch (Exception E)
            {
                // The caller receives the message in sReturn and also gets the rethrown exception,
                // after the transaction has been rolled back.
                sReturn = E.Message;
                oCn.RollBack();
                throw (E);
            }
        }



        /// <summary>
        /// Takes a new HInterID from ClsPub.CreateBillID before the transaction opens, so the id is
        /// already in omodel even if the insert later fails. HDate, HMakeDate, HStationOutTime and
        /// HBarCodeMakeDate are set with the server's getdate(), so whatever values omodel holds
        /// for them are ignored. HMaker is taken from ClsPub.CurUserName. String fields pass
        /// through SqlStr, while numeric fields are concatenated as they are.
        /// </summary>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                //生成单据号
                this.omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);

                //开始事物
                oCn.BeginTran();

                //保存单据
                oCn.RunProc("Insert Into Sc_StationOutBillMain (HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark,HICMOInterID,HICMOBillNo,HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo,HProcExchInterID,HProcExchEntryID,HProcExchBillNo,HMaterID,HProcID,HICMOQty,HPlanQty,HStationOutTime,HSourceID,HGroupID,HDeptID,HEmpID,HBarCode,HAddr,HBarCodeMaker,HBarCodeMakeDate,HSupID,HQty,HPrice,HMoney)  values('" + BillType + "','" + this.HBillSubType + "'," + this.omodel.HInterID + ",'" + SqlStr(this.omodel.HBillNo) + "'," + this.omodel.HBillStatus + ",getdate(),'" + SqlStr(ClsPub.CurUserName) + "',getdate()," + this.omodel.HYear + "," + this.omodel.HPeriod + ",'" + SqlStr(this.omodel.HRemark) + "'," + omodel.HICMOInterID + ",'" + SqlStr(omodel.HICMOBillNo) + "'," + omodel.HProcPlanInterID + "," + omodel.HProcPlanEntryID + ",'" + SqlStr(omodel.HProcPlanBillNo) + "'," + omodel.HProcExchInterID + "," + omodel.HProcExchEntryID + ",'" + SqlStr(omodel.HProcExchBillNo) + "'," + omodel.HMaterID + "," + omodel.HProcID + "," + omodel.HICMOQty + "," + omodel.HPlanQty + ",getdate()," + omodel.HSourceID + "," + omodel.HGroupID + "," + omodel.HDeptID + "," + omodel.HEmpID + ",'" + SqlStr(omodel.HBarCode) + "','" + SqlStr(omodel.HAddr) + "','" + SqlStr(omodel.HBarCodeMaker) + "',getdate()," + omodel.HSupID + "," + omodel.HQty + "," + omodel.HPrice + "," + omodel.HMoney + ") ");

                foreach (Model.ClsSc_StationOutBillSub oSub in DetailColl)
                {
                }

                // The success message is set before the commit. If the commit throws, the catch
                // block replaces it with the exception text.
                sReturn = "新增单据成功！";
                oCn.Commit();

                return true;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                oCn.RollBack();
                throw (E);
            }
        }


        /// <summary>
        /// Loads one bill by key. Typed columns are converted with the ClsPub helpers (isLong,
        /// isDate, isInt, isDoule, isStrNull), and the audit names and dates are kept as trimmed
        /// text. The method opens no transaction because it only reads.
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                //显示表头信息
                DataSet tds = oCn.RunProcReturn("Select * from Sc_StationOutBillMain Where HInterID=" + lngBillKey, "Sc_StationOutBillMain");
                // If no header row exists, the method returns false and leaves omodel and
                // DetailColl holding whatever they held before.
                if (tds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Only Rows[0] is read. A DBNull in any of the ToString().Trim() columns becomes
                // an empty string.
                this.omodel.HInterID = ClsPub.isLong(tds.Tables[0].Rows[0]["HInterID"]);
                this.omodel.HBillNo = tds.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                this.omodel.HDate = ClsPub.isDate(tds.Tables[0].Rows[0]["HDate"]);
                this.omodel.HYear = ClsPub.isLong(tds.Tables[0].Rows[0]["HYear"]);
                this.omodel.HPeriod = ClsPub.isLong(tds.Tables[0].Rows[0]["HPeriod"]);
                this.omodel.HCheckItemNowID = ClsPub.isLong(tds.Tables[0].Rows[0]["HCheckItemNowID"]);
                this.omodel.HCheckItemNextID = ClsPub.isLong(tds.Tables[0].Rows[0]["HCheckItemNextID"]);
                this.omodel.HCheckFlowID = ClsPub.isLong(tds.Tables[0].Rows[0]["HCheckFlowID"]);
                this.omodel.HRemark = tds.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                this.omodel.HBillStatus = ClsPub.isInt(tds.Tables[0].Rows[0]["HBillStatus"]);
                this.omodel.HBillType = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HBillType"]);
                this.omodel.HBillSubType = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HBillSubType"]);
                this.omodel.HMaker = tds.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                // The audit timestamps from HMakeDate through HDeleteDate stay as strings rather
                // than being converted to dates.
                this.omodel.HMakeDate = tds.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                this.omodel.HUpDateDate = tds.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                this.omodel.HUpDater = tds.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                this.omodel.HBackDate = tds.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                this.omodel.HBacker = tds.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                this.omodel.HCheckDate = tds.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                this.omodel.HChecker = tds.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                this.omodel.HCloseDate = tds.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                this.omodel.HCloseMan = tds.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                this.omodel.HDeleteDate = tds.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                this.omodel.HDeleteMan = tds.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                this.omodel.HPrintQty = ClsPub.isInt(tds.Tables[0].Rows[0]["HPrintQty"]);
                this.omodel.HSupID = ClsPub.isLong(tds.Tables[0].Rows[0]["HSupID"]);
                this.omodel.HQty = ClsPub.isDoule(tds.Tables[0].Rows[0]["HQty"]);
                this.omodel.HPrice = ClsPub.isDoule(tds.Tables[0].Rows[0]["HPrice"]);
                this.omodel.HMoney = ClsPub.isDoule(tds.Tables[0].Rows[0]["HMoney"]);
                this.omodel.HICMOInterID = ClsPub.isLong(tds.Tables[0].Rows[0]["HICMOInterID"]);
                this.omodel.HICMOBillNo = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HICMOBillNo"]);
                this.omodel.HProcPlanInterID = ClsPub.isLong(tds.Tables[0].Rows[0]["HProcPlanInterID"]);
                this.omodel.HProcPlanEntryID = ClsPub.isLong(tds.Tables[0].Rows[0]["HProcPlanEntryID"]);
                this.omodel.HProcPlanBillNo = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HProcPlanBillNo"]);
                this.omodel.HProcExchInterID = ClsPub.isLong(tds.Tables[0].Rows[0]["HProcExchInterID"]);
                this.omodel.HProcExchEntryID = ClsPub.isLong(tds.Tables[0].Rows[0]["HProcExchEntryID"]);
                this.omodel.HProcExchBillNo = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HProcExchBillNo"]);
                this.omodel.HMaterID = ClsPub.isLong(tds.Tables[0].Rows[0]["HMaterID"]);
                this.omodel.HProcID = ClsPub.isLong(tds.Tables[0].Rows[0]["HProcID"]);
                this.omodel.HICMOQty = ClsPub.isDoule(tds.Tables[0].Rows[0]["HICMOQty"]);
                this.omodel.HPlanQty = ClsPub.isDoule(tds.Tables[0].Rows[0]["HPlanQty"]);
                this.omodel.HStationOutTime = ClsPub.isDate(tds.Tables[0].Rows[0]["HStationOutTime"]);
                this.omodel.HSourceID = ClsPub.isLong(tds.Tables[0].Rows[0]["HSourceID"]);
                this.omodel.HGroupID = ClsPub.isLong(tds.Tables[0].Rows[0]["HGroupID"]);
                this.omodel.HDeptID = ClsPub.isLong(tds.Tables[0].Rows[0]["HDeptID"]);
                this.omodel.HEmpID = ClsPub.isLong(tds.Tables[0].Rows[0]["HEmpID"]);
                this.omodel.HReportType = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HReportType"]);
                this.omodel.HBarCode = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HBarCode"]);
                this.omodel.HAddr = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HAddr"]);
                this.omodel.HBarCodeMaker = ClsPub.isStrNull(tds.Tables[0].Rows[0]["HBarCodeMaker"]);
                this.omodel.HBarCodeMakeDate = ClsPub.isDate(tds.Tables[0].Rows[0]["HBarCodeMakeDate"]);


                //显示表体信息
                DataSet myds = oCn.RunProcReturn("Select * from Sc_StationOutBillSub Where HInterID=" + lngBillKey + " order by HEntryID ", "Sc_StationOutBillSub");
                // Clearing the list first keeps entries from an earlier bill from piling up when
                // one instance shows several bills in turn.
                DetailColl.Clear();
                // The list ends up with the same count as the sub rows, which were queried in
                // HEntryID order.
                for (int i = 0; i < myds.Tables[0].Rows.Count; i++)
                {
                    DetailColl.Add(new Model.ClsSc_StationOutBillSub());
                }

                sReturn = "显示单据成功！";
                return true;

            }
            catch (Exception E)
            {
                sReturn = E.Message;
                throw (E);
            }
        }






        /// <summary>
        /// Writes the current user and ClsPub.GetServerDate(-1) into HChecker and HCheckDate on the
        /// MvarItemKey table. It does this without a transaction and does not touch HBillStatus.
        /// </summary>
        public bool CheckBill(long lngBillKey,ref string sReturn)
        {
            try
            {
                string myUserName = ClsPub.CurUserName;
                string myDate = ClsPub.GetServerDate(-1);

                // If no row matches lngBillKey, the update changes nothing and the method still
                // returns true with an empty sReturn.
                oCn.RunProc(" Update " + MvarItemKey + " set HChecker='" + SqlStr(myUserName) + "',HCheckDate='" + myDate + "' Where HInterID=" + lngBillKey);


                sReturn = "";

                return true;

            }
            catch (Exception E)
            {
                sReturn = E.Message;
                throw (E);
            }
        }





        /// <summary>
        /// Runs h_p_Sc_ProcessExchangeBill with the escaped key and stores its first result set
        /// under the table name "Gy_Czygl". Unlike the other methods, it does not rethrow on an
        /// exception. It returns null with the message in sReturn, so callers must check for null.
        /// </summary>
        public DataSet GetInfo( string sBillKey, ref string sReturn)
        {
            try
            {
                //显示表头信息
                DataSet tds = oCn.RunProcReturn("exec h_p_Sc_ProcessExchangeBill '" + SqlStr(sBillKey) + "'", "Gy_Czygl");
                // Both branches return the same DataSet, so an empty result reaches the caller as
                // a table with zero rows rather than as null.
                if (tds.Tables[0].Rows.Count == 0)
                {
                    return tds;
                }

                return tds;
            }
            catch (Exception E)
            {
                sReturn = E.Message;
                return null;
            }
             
        }

        //转义SQL字符串中的单引号
        private static string SqlStr(string sValue)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, for
            // example a'b becomes a''b. A null value stays null, and string concatenation then
            // turns it into the empty literal ''.
            return sValue == null ? null : sValue.Replace("'", "''");
        }
    }

}
