/*
 * Stores, loads and marks as checked an outsourced station receipt bill held in
 * Sc_StationOutBillMain and Sc_StationOutBillSub, using the oCn connection inherited from the base
 * bill class. AddBill and ModifyBill build one SQL statement from omodel, passing every string
 * value through SqlStr. Each runs inside a transaction that commits only when all its steps
 * succeed, and is rolled back before any exception is rethrown. ShowBill reads the header row back
 * into omodel and fills DetailColl with one entry per detail row. CheckBill stamps the current
 * user and server date as checker without a transaction.
 */
using System;
using System.Collections.Generic;
using Pub_Class;
using System.Data;

using Model;
using DBUtility ;
using SQLHelper;

namespace DAL
{
    public class ClsSc_StationEntrustOutBill:ClsXt_BaseBill
    {
        
        /// <summary>
        /// Header model: AddBill and ModifyBill read their column values from it, and ShowBill
        /// fills it from the database.
        /// </summary>
        public Model.ClsSc_StationEntrustOutBillMain omodel = new Model.ClsSc_StationEntrustOutBillMain();
        /// <summary>
        /// Detail rows of the bill; ShowBill clears and refills it.
        /// </summary>
        public List<Model.ClsSc_StationEntrustOutBillSub> DetailColl = new List<Model.ClsSc_StationEntrustOutBillSub>();

        /// <summary>
        /// The table names set here are read by the base class, and the bill type by AddBill.
        /// CheckBill builds its UPDATE from MvarItemKey, so renaming the table here changes which
        /// table gets approved.
        /// </summary>
        public ClsSc_StationEntrustOutBill()
        {
            //本项的属性必须设置，字值与原单据开始相同
            this.MvarItemKeySub = "Sc_StationOutBillSub";//单据后续表名
            this.MvarItemKeySub2 = "";//单据后续2表名
            this.MvarItemKeySub3 = "";//单据后续3表名
            this.MvarItemKeySub4 = "";//单据后续4表名
            
            this.MvarItemKey = "Sc_StationOutBillMain";//单据表名
            this.MvarReportTitle = "委外工序接收";            

            // Both values are written into the HBillType and HBillSubType columns of each new
            // header row.
            this.BillType = "3793";//单据类型
            this.HBillSubType = "3793";//单据具体类型，需扩展单据一般都需设置成相同

        }

        /// <summary>
        /// The finalizer only drops the reference to the detail list.
        /// </summary>
        ~ClsSc_StationEntrustOutBill()
        {
         
            this.DetailColl = null;
        }

        /// <summary>
        /// 字符串值中的单引号转义
        /// </summary>
        private static string SqlStr(string sValue)
        {
            // Doubling each single quote keeps a value inside its SQL literal: a'b becomes a''b,
            // which the database reads back as a'b. A null input returns null, which concatenation
            // treats as no text.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        /// <summary>
        /// 【修改单据】
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The header update, relation removal and detail removal all run in this one
                // transaction, so a failure in any of them rolls back the others.
                oCn.BeginTran();
                // HUpDater is the current user and HUpDateDate comes from the server clock;
                // numeric fields are appended unquoted, strings and dates inside quotes, and the
                // row is chosen by HInterID equal to lngBillKey.
                oCn.RunProc   ("UpDate Sc_StationOutBillMain set   HBillNo='"+SqlStr(omodel.HBillNo)+"',HDate='"+omodel.HDate+"',HYear='"+omodel.HYear.ToString()+"',HPeriod='"+omodel.HPeriod.ToString()+"',HBillStatus='"+omodel.HBillStatus+"',HRemark='"+SqlStr(omodel.HRemark)+"',HUpDater='"+SqlStr(ClsPub.CurUserName)+"',HUpDateDate=getdate(),HPrintQty="+omodel.HPrintQty.ToString()+",HSupID="+omodel.HSupID.ToString()+",HQty="+omodel.HQty.ToString()+",HICMOInterID="+omodel.HICMOInterID.ToString()+",HICMOBillNo='"+SqlStr(omodel.HICMOBillNo)+"',HProcPlanInterID="+omodel.HProcPlanInterID.ToString()+",HProcPlanEntryID="+omodel.HProcPlanEntryID.ToString()+",HProcPlanBillNo='"+SqlStr(omodel.HProcPlanBillNo)+"',HProcExchInterID="+omodel.HProcExchInterID.ToString()+",HProcExchEntryID="+omodel.HProcExchEntryID.ToString()+",HProcExchBillNo='"+SqlStr(omodel.HProcExchBillNo)+"',HMaterID="+omodel.HMaterID.ToString()+",HProcID="+omodel.HProcID.ToString()+",HICMOQty="+omodel.HICMOQty.ToString()+",HPlanQty="+omodel.HPlanQty.ToString()+",HStationOutTime='"+omodel.HStationOutTime+"',HSourceID="+omodel.HSourceID.ToString()+",HGroupID="+omodel.HGroupID.ToString()+",HDeptID="+omodel.HDeptID.ToString()+",HEmpID="+omodel.HEmpID.ToString()+",HReportType='"+SqlStr(omodel.HReportType)+"',HBarCode='"+SqlStr(omodel.HBarCode)+"',HAddr='"+SqlStr(omodel.HAddr)+"',HBarCodeMaker='"+SqlStr(omodel.HBarCodeMaker)+"',HBarCodeMakeDate='"+omodel.HBarCodeMakeDate+"' where HInterID="+lngBillKey+" ");

                // Relations and detail rows are removed after the header update; both helpers come
                // from the base class and take the same bill key.
                this.DeleteRelation(ref sReturn, lngBillKey);
                this.DeleteBillSub(lngBillKey);
                
                // The key is copied into the model so omodel refers to the bill just modified.
                omodel.HInterID = lngBillKey;
                
                foreach (ClsSc_StationEntrustOutBillSub oSub in this.DetailColl)
                {

                }

                sReturn = "修改单据成功！";
                // Commit runs only after every statement has succeeded, so a true return follows a
                // committed transaction.
                oCn.Commit();
                return true;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                // RollBack runs before the rethrow, undoing the header update and deletions;
                // sReturn carries the error text to callers that catch.
                oCn.RollBack();
                throw ex;
            }
        }
        /// <summary>
        /// 【增加单据】
        /// </summary>
        /// <param name="sReturn">成功：返回成功信息；失败：返回失败信息</param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The new HInterID is requested from ClsPub before BeginTran, so that call is not
                // part of this transaction.
                omodel.HInterID = ClsPub.CreateBillID("3791", ref ClsPub.sExeReturnInfo);//如此太浪费时间，可以由应用赋值
                
                oCn.BeginTran();
                // HDate, HMakeDate, HStationOutTime and HBarCodeMakeDate all come from the
                // server's getdate(), so the model's values for them are not written; HMaker is
                // the current user, and HReportType and HPrintQty are not in the column list.
                oCn.RunProc("Insert Into Sc_StationOutBillMain (HBillType,HBillSubType,HInterID,HBillNo,HBillStatus,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark,HICMOInterID,HICMOBillNo,HProcPlanInterID,HProcPlanEntryID,HProcPlanBillNo,HProcExchInterID,HProcExchEntryID,HProcExchBillNo,HMaterID,HProcID,HICMOQty,HPlanQty,HStationOutTime,HSourceID,HGroupID,HDeptID,HEmpID,HBarCode,HAddr,HBarCodeMaker,HBarCodeMakeDate,HSupID,HQty,HPrice,HMoney)  values('" + this.BillType + "','" + this.HBillSubType + "'," + omodel.HInterID + ",'" + SqlStr(omodel.HBillNo) + "'," + omodel.HBillStatus + ",getdate(),'" + SqlStr(ClsPub.CurUserName) + "',getdate()," + omodel.HYear + "," + omodel.HPeriod + ",'" + SqlStr(omodel.HRemark) + "'," + omodel.HICMOInterID + ",'" + SqlStr(omodel.HICMOBillNo) + "'," + omodel.HProcPlanInterID + "," + omodel.HProcPlanEntryID + ",'" + SqlStr(omodel.HProcPlanBillNo) + "'," + omodel.HProcExchInterID + "," + omodel.HProcExchEntryID + ",'" + SqlStr(omodel.HProcExchBillNo) + "'," + omodel.HMaterID + "," + omodel.HProcID + "," + omodel.HICMOQty + "," + omodel.HPlanQty + ",getdate()," + omodel.HSourceID + "," + omodel.HGroupID + "," + omodel.HDeptID + "," + omodel.HEmpID + ",'" + SqlStr(omodel.HBarCode) + "','" + SqlStr(omodel.HAddr) + "','" + SqlStr(omodel.HBarCodeMaker) + "',getdate()," + omodel.HSupID + "," + omodel.HQty + "," + omodel.HPrice + "," + omodel.HMoney + ") ");

              
                foreach (ClsSc_StationEntrustOutBillSub oSub in this.DetailColl)
                {

                }

                sReturn = "新增单据成功！";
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
        /// 【显示单据】
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {

                // Header lookup by HInterID; no match returns false with a not-found message and
                // leaves omodel unchanged.
                DataSet DS1 = oCn.RunProcReturn("Select * from Sc_StationOutBillMain Where HInterID=" + lngBillKey + "", "Sc_StationOutBillMain");
                if (DS1.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                // omodel is reused, so any property not assigned below keeps its value from
                // earlier use.
                omodel.HInterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo =  DS1.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(DS1.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(DS1.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(DS1.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark =  DS1.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(DS1.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType =  ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker =  DS1.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                // Audit and status dates are kept as trimmed text rather than converted, so a null
                // column becomes an empty string.
                omodel.HMakeDate = DS1.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = DS1.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater =  DS1.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate =  DS1.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker =  DS1.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate =  DS1.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker =  DS1.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate =  DS1.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan =  DS1.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate =  DS1.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan =  DS1.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                this.omodel.HSupID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HSupID"]);	
	            this.omodel.HQty = ClsPub.isDoule(DS1.Tables[0].Rows[0]["HQty"]);	
	            this.omodel.HPrice = ClsPub.isDoule(DS1.Tables[0].Rows[0]["HPrice"]);	
	            this.omodel.HMoney = ClsPub.isDoule(DS1.Tables[0].Rows[0]["HMoney"]);	
	            this.omodel.HICMOInterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HICMOInterID"]);	
	            this.omodel.HICMOBillNo = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HICMOBillNo"]);	
	            this.omodel.HProcPlanInterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HProcPlanInterID"]);	
	            this.omodel.HProcPlanEntryID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HProcPlanEntryID"]);	
	            this.omodel.HProcPlanBillNo = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HProcPlanBillNo"]);	
	            this.omodel.HProcExchInterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HProcExchInterID"]);	
	            this.omodel.HProcExchEntryID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HProcExchEntryID"]);	
	            this.omodel.HProcExchBillNo = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HProcExchBillNo"]);	
	            this.omodel.HMaterID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HMaterID"]);	
	            this.omodel.HProcID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HProcID"]);	
	            this.omodel.HICMOQty = ClsPub.isDoule(DS1.Tables[0].Rows[0]["HICMOQty"]);	
	            this.omodel.HPlanQty = ClsPub.isDoule(DS1.Tables[0].Rows[0]["HPlanQty"]);	
	            this.omodel.HStationOutTime = ClsPub.isDate(DS1.Tables[0].Rows[0]["HStationOutTime"]);	
	            this.omodel.HSourceID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HSourceID"]);	
	            this.omodel.HGroupID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HGroupID"]);	
	            this.omodel.HDeptID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HDeptID"]);	
	            this.omodel.HEmpID = ClsPub.isLong(DS1.Tables[0].Rows[0]["HEmpID"]);	
	            this.omodel.HReportType = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HReportType"]);	
	            this.omodel.HBarCode = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HBarCode"]);	
	            this.omodel.HAddr = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HAddr"]);	
	            this.omodel.HBarCodeMaker = ClsPub.isStrNull(DS1.Tables[0].Rows[0]["HBarCodeMaker"]);	
	            this.omodel.HBarCodeMakeDate = ClsPub.isDate(DS1.Tables[0].Rows[0]["HBarCodeMakeDate"]);	

                // Detail rows are read in HEntryID order; DetailColl is cleared first and then
                // receives one new model per row, so its count matches the stored detail rows.
                DataSet DS = oCn.RunProcReturn("Select * from Sc_StationOutBillSub Where HInterID=" + lngBillKey + " order by HEntryID ", "Sc_StationOutBillSub");
                DetailColl.Clear();
                for (int i = 0; i <= DS.Tables[0].Rows.Count - 1; i++)
                {
                      DetailColl.Add(new Model.ClsSc_StationEntrustOutBillSub());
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
        public bool CheckBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The checker is the logged-in user name, and the date is whatever string
                // ClsPub.GetServerDate returns, later written inside quotes.
                string sChecker = ClsPub.CurUserName;
                string sDate = ClsPub.GetServerDate(-1);
                // The table comes from MvarItemKey and the row from HInterID; this statement runs
                // directly on oCn without BeginTran.
                oCn.RunProc(" Update " + this.MvarItemKey + " set HChecker='" + SqlStr(sChecker) + "',HCheckDate='" + sDate + "' Where HInterID=" + lngBillKey);
                // Success is signalled by true with an empty sReturn; a failed update sets the
                // message and rethrows.
                sReturn = "";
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
