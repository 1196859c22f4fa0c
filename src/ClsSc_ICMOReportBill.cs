/*
 * Reads, creates and unwinds production report bills (生产汇报单), kept as a header in
 * Sc_ICMOReportBillMain and lines in Sc_ICMOReportBillSub, and keeps the matching barcode rows in
 * Gy_BarCodeBill in step. ShowBill loads a stored bill into omodel and DetailColl. AddBillMul_PDA
 * expects omodel to be filled first, then writes the lines, the header and the barcode quantities
 * in one transaction that is checked by h_p_Sc_ICMOReportBill_Check. AddBill_Cai_PDA files one
 * barcode as a passing and a failing bill, and DeleteRelation takes back the barcode quantities a
 * bill added. The lookup helpers return the newest row from report-list views, or the result sets
 * of a checking procedure.
 */
using System;
using System.Collections.Generic;
using DBUtility;
using Model;
using Pub_Class;
using Pub_Control;
using System.Data ;
using SQLHelper;
using System.Windows.Forms;


namespace DAL
{
    ///<summary>
    ///生产汇报单。
    ///</summary>
	public class ClsSc_ICMOReportBill : ClsXt_BaseBill
	{
        /// <summary>
        /// Header of the bill being shown or saved. ShowBill fills it and AddBillMul_PDA reads it,
        /// so it must be set before saving.
        /// </summary>
        public  Model.ClsSc_ICMOReportBillMain omodel = new Model.ClsSc_ICMOReportBillMain();
		public  Model.ClsSc_ICMOReportBillSub oSub = new Model.ClsSc_ICMOReportBillSub();		
		/// <summary>
		/// Lines of the bill last shown. ShowBill clears the list before refilling it, so entries
		/// from two bills never mix.
		/// </summary>
		public System.Collections.Generic.List<Model.ClsSc_ICMOReportBillSub> DetailColl = new List<Model.ClsSc_ICMOReportBillSub>();
		
		public ClsSc_ICMOReportBill()
		{
			MvarItemKeySub = "Sc_ICMOReportBillSub";
			MvarItemKeySub2 = "";
			MvarItemKeySub3 = "";
			MvarItemKeySub4 = "";
			MvarItemKey = "Sc_ICMOReportBillMain";
			MvarReportTitle = "生产汇报单";
			// The same code goes into both the bill type and the sub type. AddBillMul_PDA writes
			// both into the header, and the ID and number generators read BillType.
			BillType = "3711";
			HBillSubType = "3711";
		}
        ~ClsSc_ICMOReportBill()
		{
			DetailColl = null;
		}

        /// <summary>
        /// Doubles each single quote for use inside a quoted SQL literal, e.g. it's becomes it''s;
        /// null passes through unchanged.
        /// </summary>
        private static string SqlQuote(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

		/// <summary>
		/// 根据主内码显示单据
		/// </summary>	
		/// <returns></returns>
		public override bool ShowBill(long lngBillKey,ref string sReturn)
		{
			try
			{
				// When the header is missing, the method returns false with a message and reads no
				// lines. Only row 0 of the header result is used.
				System.Data.DataSet DS = oCn.RunProcReturn( "Select * from Sc_ICMOReportBillMain Where HInterID=" + lngBillKey.ToString() ,"Sc_ICMOReportBillMain");
				if (DS.Tables[0].Rows.Count == 0)
				{
					sReturn = "单据未找到！";
					return false;
				}
				omodel.HInterID = ClsPub.isLong(DS.Tables[0].Rows[0]["HInterID"]);
				omodel.HBillNo = DS.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
				omodel.HDate = ClsPub.isDate(DS.Tables[0].Rows[0]["HDate"]);
				omodel.HYear = ClsPub.isLong(DS.Tables[0].Rows[0]["HYear"]);
				omodel.HPeriod = ClsPub.isLong(DS.Tables[0].Rows[0]["HPeriod"]);
				omodel.HCheckItemNowID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckItemNowID"]);
				omodel.HCheckItemNextID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckItemNextID"]);
				omodel.HCheckFlowID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckFlowID"]);
				omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
				omodel.HBillStatus = ClsPub.isInt(DS.Tables[0].Rows[0]["HBillStatus"]);
				omodel.HBillType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HBillType"]);
				omodel.HBillSubType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HBillSubType"]);
				omodel.HMaker = DS.Tables[0].Rows[0]["HMaker"].ToString().Trim();
				omodel.HMakeDate = DS.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
				omodel.HUpDateDate = DS.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
				omodel.HUpDater = DS.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
				omodel.HBackDate = DS.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
				omodel.HBacker = DS.Tables[0].Rows[0]["HBacker"].ToString().Trim();
				omodel.HCheckDate = DS.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
				omodel.HChecker = DS.Tables[0].Rows[0]["HChecker"].ToString().Trim();
				omodel.HCloseDate = DS.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
				omodel.HCloseMan = DS.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
				omodel.HDeleteDate = DS.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
				omodel.HDeleteMan = DS.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
				omodel.HDeptID = ClsPub.isLong(DS.Tables[0].Rows[0]["HDeptID"]);
				omodel.HDeptNumber = ClsPub.isStrNull (DS.Tables[0].Rows[0]["HDeptNumber"]);
				omodel.HEmpID = ClsPub.isLong(DS.Tables[0].Rows[0]["HEmpID"]);
				omodel.HEmpNumber =ClsPub.isStrNull (DS.Tables[0].Rows[0]["HEmpNumber"]);
				omodel.HGroupID = ClsPub.isLong(DS.Tables[0].Rows[0]["HGroupID"]);
                omodel.HCheckType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HCheckType"]);



				// Lines are ordered by HEntryID, so DetailColl keeps entry order.
				System.Data.DataSet DSS = oCn.RunProcReturn( "Select * from Sc_ICMOReportBillSub Where HInterID=" + lngBillKey.ToString() +" order by HEntryID " ,"Sc_ICMOReportBillSub");
				DetailColl.Clear();
				for (int i = 0 ; i < DSS.Tables[0].Rows.Count; i++)
				{
					// A new model is made for each row because DetailColl stores references;
					// reusing one object would make every entry show the last row.
					Model.ClsSc_ICMOReportBillSub oSub = new Model.ClsSc_ICMOReportBillSub();		
					oSub.HInterID = ClsPub.isLong(DSS.Tables[0].Rows[i]["HInterID"]);
					oSub.HEntryID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HEntryID"]);
					oSub.HSourceInterID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HSourceInterID"]);
					oSub.HSourceEntryID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HSourceEntryID"]);
					oSub.HSourceBillType = DSS.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
					oSub.HSourceBillNo = DSS.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
					oSub.HRelationQty = ClsPub.isDoule(DSS.Tables [0].Rows[i]["HRelationQty"]);
					oSub.HRelationMoney = ClsPub.isDoule(DSS.Tables [0].Rows[i]["HRelationMoney"]);
					oSub.HCloseMan =ClsPub.isStrNull(DSS.Tables [0].Rows[i]["HCloseMan"]);
					oSub.HCloseType =ClsPub.isBool(DSS.Tables [0].Rows[i]["HCloseType"]);
					oSub.HEntryCloseDate = ClsPub.isDate(DSS.Tables[0].Rows[i]["HEntryCloseDate"]);
					oSub.HRemark = DSS.Tables[0].Rows[i]["HRemark"].ToString().Trim();
					oSub.HWorkerID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HWorkerID"]);
					oSub.HWorkerNumber = DSS.Tables[0].Rows[i]["HWorkerNumber"].ToString().Trim();
					oSub.HSourceID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HSourceID"]);
					oSub.HMaterID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HMaterID"]);
					oSub.HMaterNumber = DSS.Tables[0].Rows[i]["HMaterNumber"].ToString().Trim();
					oSub.HUnitID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HUnitID"]);
					oSub.HUnitNumber = DSS.Tables[0].Rows[i]["HUnitNumber"].ToString().Trim();
					oSub.HTimes = ClsPub.isSingle(DSS.Tables [0].Rows[i]["HTimes"]);
					oSub.HQty = ClsPub.isDoule(DSS.Tables [0].Rows[i]["HQty"]);
					oSub.HQtyMust = ClsPub.isDoule(DSS.Tables [0].Rows[i]["HQtyMust"]);
					oSub.HBadCount = ClsPub.isDoule(DSS.Tables [0].Rows[i]["HBadCount"]);
					oSub.HWasterQty = ClsPub.isDoule(DSS.Tables [0].Rows[i]["HWasterQty"]);
					oSub.HSeOrderInterID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HSeOrderInterID"]);
					oSub.HSeOrderEntryID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HSeOrderEntryID"]);
					oSub.HSeOrderBillNo = DSS.Tables[0].Rows[i]["HSeOrderBillNo"].ToString().Trim();
					oSub.HICMOInterID = ClsPub.isLong(DSS.Tables [0].Rows[i]["HICMOInterID"]);
					oSub.HICMOBillNo =DSS.Tables[0].Rows[i]["HICMOBillNo"].ToString().Trim();
                    oSub.HBarCode = ClsPub.isStrNull(DSS.Tables[0].Rows[i]["HBarCode"]);
					DetailColl.Add(oSub);
				}
				sReturn = "显示单据成功！";
				return true;
			}
			catch (Exception ex)
			{
				// The message is stored in sReturn before rethrowing, so a caller that catches the
				// exception can still read it.
				sReturn = ex.Message;
				throw ex;
			}
		}
		///<summary>
		///功能说明：获取明细源单信息
		///</summary>	
		/// <returns></returns>
        public DataSet GetInfoByHICMOInterID_chanliang(long HICMOInterID, string sWhere)
		{
			try
			{
               
                // sWhere is inserted as-is between the ID and the ORDER BY, so it must be a
                // complete condition fragment such as " and ..." with its own spacing. Top 1 with
                // hmainid descending returns only the newest row, and null means no match.
                DataSet DS = oCn.RunProcReturn("Select top 1 * from h_v_IF_ICMOReportBillList Where HICMOInterID=" + HICMOInterID.ToString() + sWhere + "order by hmainid desc", "h_v_IF_ICMOReportBillList", ref ClsPub.sExeReturnInfo);	
                if (DS.Tables[0].Rows.Count == 0)
                    return null;
                return DS;
				
			}
			catch(Exception ex)
			{
				throw ex;	
			}
		}
		///<summary>
		///功能说明：新增单据
		///</summary>
		///<returns></returns>
		public bool AddBillMul_PDA(long HSource,ref string sReturn)
		{
			try
			{
                // Everything up to Commit runs in one transaction: the line procedure, the header
                // insert, the barcode update and the check. A thrown error or a failed check rolls
                // all of them back.
                oCn.BeginTran();
                //本单累计汇报数量
                oCn.RunProc("EXEC h_p_Sc_ICMOReportBillSub_Insert " + omodel.HInterID.ToString() + "," + HSource.ToString() + ",'" + SqlQuote(omodel.HBillNo) + "'");
                // HDate and HMakeDate come from the server clock through getdate(), not from
                // omodel.
                oCn.RunProc("Insert Into Sc_ICMOReportBillMain " +
                               "(HBillType,HBillSubType,HInterID,HBillNo,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark,HEmpID,HGroupID,HDeptID,HCheckType,HWorkShift) "  +
                               " values('"+ SqlQuote(BillType)+ "','"+ SqlQuote(HBillSubType)+"'," +omodel.HInterID.ToString() + ",'" + SqlQuote(omodel.HBillNo) + "',getdate()" +
                               ",'" + SqlQuote(omodel.HMaker) + "',getdate()," + omodel.HYear.ToString() + "," + omodel.HPeriod.ToString() + "" +
                               ",'" + SqlQuote(omodel.HRemark) + "'," + omodel.HEmpID.ToString() + "," + omodel.HGroupID.ToString() + "" +
                               "," + omodel.HDeptID.ToString() + ",'" + SqlQuote(omodel.HCheckType) + "','" + SqlQuote(omodel.HWorkShift)+ "') ");
                //条码状态
                if (omodel.HCheckType =="合格")
                {
                    // Only passing (合格) reports touch barcodes. This bill's line quantities are
                    // summed per barcode. If a barcode's HReadyQty is 0 its HQty is replaced;
                    // otherwise the sum is added. HReadyQty then records this bill's sum. Example:
                    // HQty 10, HReadyQty 4, bill sum 6 gives HQty 16 and HReadyQty 6; with
                    // HReadyQty 0 the result is HQty 6.
                    oCn.RunProc("update b set b.hbarcodestatus='汇报',b.HQty = case when HReadyQty=0 then a.HQty else a.HQty+b.HQty end "+
                                                           ",HReadyQty = a.HQty "+
                                    "  from (select HInterID,HBarCode,SUM(HQty) HQty from Sc_ICMOReportBillSub Group by HInterID,HBarCode)as a "+
                                        "inner join Gy_BarCodeBill b on a.HBarCode=b.HBarCode "+
                                        " Where a.HInterID=" + omodel.HInterID.ToString() + " ");
                }

                //判断条码
                DataSet DS = oCn.RunProcReturn("EXEC h_p_Sc_ICMOReportBill_Check  " + omodel.HInterID.ToString() + ",'" + SqlQuote(omodel.HMaker) + "'", "h_p_Sc_ICMOReportBill_Check");
                // A null result counts as a failed check. Otherwise, a first column of 2 or more
                // in the first row rejects the bill, and its second column becomes the message.
                // Both cases roll back; an empty result passes.
                if (DS == null)
                {
                    sReturn = "判断条码汇报数量出错！";
                    oCn.RollBack();
                    return false;
                }
                else
                {
                    if (DS.Tables[0].Rows.Count != 0)
                    {
                        if (ClsPub.isLong(DS.Tables[0].Rows[0][0]) >= 2)
                        {
                            sReturn = ClsPub.isStrNull(DS.Tables[0].Rows[0][1]);
                            oCn.RollBack();
                            return false;
                        }
                    }
                }
				sReturn = "新增单据成功！";
                oCn.Commit();
				return true;
			}
			catch (Exception ex)
			{
				sReturn  = ex.Message;
                oCn.RollBack();
				throw ex;
			}
		}

        /// <summary>
        /// Draws the next bill number for BillType through ClsPub.CreateBillCode, passing the
        /// shared return-info string by ref.
        /// </summary>
        public string GetNewBillNo()
        {
                return ClsPub.CreateBillCode(BillType, ref ClsPub.sExeReturnInfo, true);
        }

        public DataSet GetInfo(string sBillKey, ref string sReturn)
        {
            try
            {
                // Table 0 holds the rows and table 1 a status row, which is read only when table 0
                // has rows. A nonzero first status column puts its second column into sReturn, but
                // the DataSet is returned in every case, so callers must check sReturn. Errors
                // return null instead of throwing.
                DataSet DS = oCn.RunProcReturn("exec h_p_Sc_CheckICMOReportBill '" + SqlQuote(sBillKey) + "'", "h_p_Sc_CheckICMOReportBill");

                if (DS.Tables[0].Rows.Count == 0)
                {
                    return DS;
                }
                if (ClsPub.isInt(DS.Tables[1].Rows[0][0]) != 0)
                {
                    sReturn = DS.Tables[1].Rows[0][1].ToString();
                    return DS;
                }
                return DS;
            }
            catch (Exception ex)
            {
                sReturn = ex.Message;
                return null;
            }
        }
        public bool AddBill_Cai_PDA(long HSoureInterID, string sHBarCode, long sHQty, long sHQty1, ref string sReturn)
        {
            try
            {
                // Two passes run here. Pass 0 files sHQty as 合格 and pass 1 files sHQty1 as 不合格.
                // Each pass draws its own ID and bill number and commits its own transaction, so
                // pass 0 is already committed when pass 1 starts.
                for (int i = 0; i < 2; i++)
                {
                    long Qty = 0;
                    string sCheckType = "";
                    if (i == 0)
                    {
                        Qty = sHQty;
                        sCheckType = "合格";
                    }
                    else
                    {
                        Qty = sHQty1;
                        sCheckType = "不合格";
                    }
                    long HInterID = 0;
                    string HBillNo = "";
                     // The ID and number are drawn before BeginTran, so they are used up even when
                     // the pass later rolls back.
                     HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                     HBillNo = ClsPub.CreateBillCode(BillType, ref ClsPub.sExeReturnInfo, true);
                    oCn.BeginTran();
                    oCn.RunProcReturn("exec h_p_Sc_CaiICMOReportBill '" + SqlQuote(sHBarCode) + "'," + HInterID.ToString() +
                                                   "," + Qty.ToString() + ", '" + sCheckType + "','" + SqlQuote(HBillNo) + "'," + HSoureInterID.ToString() + "", "h_p_Sc_CaiICMOReportBill");
                    // After the failing bill is filed, the source bill HSoureInterID is marked
                    // deleted by admin, but only when it has lines, because of the inner join. The
                    // barcode is then updated with the passing amount sHQty, using the same
                    // replace-or-add rule as AddBillMul_PDA.
                    if (i == 1)
                    {
                        oCn.RunProc(" UpDate a  set   a.HDeleteMan='admin'   ,a.HDeleteDate=getdate()   from Sc_ICMOReportBillMain a inner join Sc_ICMOReportBillSub b on a.HInterID=b.HInterID  where a.HInterID = " + HSoureInterID.ToString());
                        oCn.RunProc("update Gy_BarCodeBill set hbarcodestatus='汇报',HQty =case when HReadyQty=0 then  " + sHQty.ToString() + " else HQty + " + sHQty.ToString() + " end ,HReadyQty=    " + sHQty.ToString() + " where HBarCode = '" + SqlQuote(sHBarCode) + "'");
                    }
                    oCn.Commit();
                }
                sReturn = "新增单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // This rollback reaches only the pass in progress; a pass that has already
                // committed stays in place.
                sReturn = ex.Message;
                oCn.RollBack();
                throw ex;
            }
        }
        
		///<summary>
		///功能说明：获取明细源单信息
		///</summary>	
		/// <returns></returns>
		public DataSet GetInfoByHICMOInterID(long HSourceInterID,string sWhere)
		{
			try
			{
                // Works like GetInfoByHICMOInterID_chanliang but reads h_v_Sc_ICMOReportBillList,
                // filtered on its 源单主内码 column. sWhere follows the same spacing rule.
                DataSet DS = oCn.RunProcReturn("Select top 1 * from h_v_Sc_ICMOReportBillList Where 源单主内码=" + HSourceInterID.ToString() + sWhere + "order by hmainid desc", "h_v_Sc_ICMOReportBillList", ref ClsPub.sExeReturnInfo);
                if (DS.Tables[0].Rows.Count == 0)
                    return null;
                return DS;
			}
			catch(Exception ex)
			{
				throw ex;	
			}
		}
        //删除单的时候更新本单被下游引用的数据
        public void DeleteRelation(long lngBillKey)
        {
            // Takes back what a bill added to each barcode, summed per barcode from this bill's
            // lines. Example: barcode HQty 16 with bill sum 6 leaves 10, keeps status 汇报 and sets
            // HReadyQty to 6. A bill sum of 16 or more clears the status, resets HQty to HinitQty
            // and sets HReadyQty to 0. Because it reads the lines from Sc_ICMOReportBillSub, it
            // has to run before those lines are deleted. It opens no transaction of its own.
            oCn.RunProc("update b set b.HBarCodeStatus = case when b.HQty - a.HQty > 0 then '汇报' else '' end " +
                            " ,b.HQty = case when b.HQty - a.HQty > 0 then b.HQty-a.HQty else b.HinitQty end "+
                            "  ,b.HReadyQty = case when b.HQty - a.HQty > 0 then a.HQty else 0 end " +
                             "from (select HInterID,HBarCode,SUM(HQty) HQty from Sc_ICMOReportBillSub Group by HInterID,HBarCode)as a " +
                            "inner join Gy_BarCodeBill b on a.HBarCode=b.HBarCode " +
                            " Where a.HInterID=" + lngBillKey.ToString());
        }
	}
}
