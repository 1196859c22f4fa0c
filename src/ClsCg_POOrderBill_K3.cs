/*
 * Reads and writes purchase-order bills in the K3 database, using the POOrder header table and the
 * POOrderEntry detail table through oK3Cn. omodel and DetailColl hold the header and the lines in
 * memory. ShowBill fills them from the tables, and AddBill and ModifyBill write whatever they hold
 * at the time, so a caller must set or load them before saving. Saves and deletes run between
 * BeginTran and Commit, with RollBack on error. AddBill also marks the source purchase-request
 * lines as committed and runs follow-up stored procedures. ShowBill_View, WebAccept and WebRefuse
 * use the inherited oCn connection and views instead, and the flag methods mark single lines as
 * accepted or refused.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DBUtility;
using SQLHelper;
using Pub_Class;
using Model;
namespace DAL
{
	public class ClsCg_POOrderBill_K3:ClsXt_BaseBill
	{
        /// <summary>
        /// AddBill and ModifyBill read this to build the POOrder row, and ShowBill overwrites it.
        /// AddBill also stores the newly allocated key in its HInterID, so after a successful add
        /// HInterID holds the new bill's key.
        /// </summary>
        public ClsCg_POOrderBillMain_K3 omodel = new ClsCg_POOrderBillMain_K3();//单据主表MODEL
        /// <summary>
        /// AddBill and ModifyBill turn each item into one POOrderEntry row, in list order and with
        /// the HEntryID the item already carries; nothing renumbers the lines. ShowBill clears this
        /// list and refills it ordered by FEntryID.
        /// </summary>
        public System.Collections.Generic.List<ClsCg_POOrderBillSub_K3> DetailColl = new System.Collections.Generic.List<ClsCg_POOrderBillSub_K3>();//单据子表集合

        /// <summary>
        /// Only ShowBill_View fills this, and it adds display names such as supplier and department
        /// names that omodel does not have. No save method reads it.
        /// </summary>
        public ClsCg_POOrderBillMain_K3_View omodel_View = new ClsCg_POOrderBillMain_K3_View();//单据主表MODEL
        /// <summary>
        /// ShowBill_View refills this, ordered by HEntryID, and each line carries material and unit
        /// numbers and names. No method in this class writes it back to the database.
        /// </summary>
        public System.Collections.Generic.List<ClsCg_POOrderBillSub_K3_View> DetailColl_View = new System.Collections.Generic.List<ClsCg_POOrderBillSub_K3_View>();//单据子表集合
        /// <summary>
        /// All K3 table reads and writes in this class go through this connection. Its BeginTran,
        /// Commit and RollBack calls wrap the multi-statement saves so they succeed or fail as a
        /// unit.
        /// </summary>
        public ClsCNK3 oK3Cn = new ClsCNK3();//K3数据库连接
        /// <summary>
        /// These hold view names for web-side queries. The constructor sets them, but no method of
        /// this class reads them.
        /// </summary>
        public string MvarItemKeyForWeb, MvarItemKeySubForWeb;
		public ClsCg_POOrderBill_K3()
		{
            MvarItemKeyForWeb = "h_v_K3_POOrderBillMain_ForWeb";//用于客户端网络查询，属性名称可自定义 
            MvarItemKeySubForWeb = "h_v_K3_POOrderBillSub_ForWeb";//用于客户端网络查询，属性名称可自定义
            MvarItemKeySub = "POOrderEntry";//用于客户端网络查询，属性名称可自定义
            MvarItemKeySub2 = "";//用于客户端网络查询，属性名称可自定义
            MvarItemKeySub3 = "";//用于客户端网络查询，属性名称可自定义
            MvarItemKeySub4 = "";//用于客户端网络查询，属性名称可自定义
            
            MvarItemKey = "POOrder";//用于客户端网络查询，属性名称可自定义对应单据的表名
            MvarReportTitle = "采购订单";
            // BillType is pasted into the FTranType filter of IsExistBillNo, into the POOrder
            // inserts and into the p_UpdateBillRelateData call. Changing it therefore changes
            // which rows the duplicate check sees and how new rows are typed.
            BillType = "71";//专业版系统是71,标准版系统为21
        }
        ~ClsCg_POOrderBill_K3()
        {
            DetailColl = null;
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        private static string SqlQuote(string sValue)
        {
            // Doubling each quote keeps a value inside its SQL string literal: a'b becomes a''b. A
            // null value becomes an empty string, so a null remark is stored as '' rather than
            // NULL.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }
        /// <summary>
        /// 判断单据号是否重复
        /// </summary>
        /// <param name="sReturn"></param>
        /// <param name="sBillNo">单据号</param>
        /// <param name="oBillStatus">单据状态，如是新增单据状态，则表示单据号不能重复，如未作废单据状态，则表示单据号在未作废的情况下不能重复</param>
        /// <param name="lngBillKey">单据内码</param>
        /// <returns></returns>
        public bool IsExistBillNo(ref string sReturn, string sBillNo, Pub_Class.ClsPub.Enum_BillStatus oBillStatus, long lngBillKey)//针对客户端用的方法
        {
            try
            {
                string sSql="";

                // For a new bill there is no own key to exclude yet, so any POOrder row of this
                // FTranType with the same FBillNo counts as a duplicate.
                if (oBillStatus == Pub_Class.ClsPub.Enum_BillStatus.AddNew)
                {
                    sSql = "Select FInterID from POOrder where FTranType='" + BillType + "' and FBillNo ='" + SqlQuote(sBillNo) + "'";
                }
                else
                {
                    // Every other status excludes only the bill's own FInterID; no cancellation
                    // column is filtered. Example: when editing bill 1005, whose number no other
                    // row uses, the query returns no rows and the method returns false.
                    sSql = "Select FInterID from POOrder where FTranType='" + BillType + "' and FBillNo ='" + SqlQuote(sBillNo) + "' and FInterID<>" + lngBillKey.ToString();
                }
                DataSet oDS =oK3Cn.RunProcReturn(sSql, "POOrder");
                // Any returned row counts as a duplicate; the number of matches is not used.
                if (oDS.Tables[0].Rows.Count > 0)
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
            catch (Exception err)
            {
                sReturn = err.Message;//异常信息
                // Failure also returns false, the same value as "not duplicate". Only sReturn,
                // which then holds the exception message, tells the two cases apart.
                return false;
            }           
        }
        /// <summary>
        /// 删除POOrderEntry
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillSub(long lngBillKey)
        {
            // This method has no transaction or try block of its own. DeleteBill and ModifyBill
            // call it inside their transactions, and its exceptions reach them.
            oK3Cn.RunProc("Delete From POOrderEntry where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 删除POOrder
        /// </summary>
        /// <param name="lngBillKey"></param>
        public void DeleteBillMain(long lngBillKey)
        {
            oK3Cn.RunProc("Delete From POOrder where FInterID=" + lngBillKey.ToString());
        }
        /// <summary>
        /// 删除整张单据，包括单据头和单据身
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool DeleteBill(long lngBillKey,ref string sReturn)
        {    
            try
            {
                // The lines are deleted before the header inside one transaction, so a failure
                // between the two statements rolls back and neither table is left half-deleted.
                oK3Cn.BeginTran();
                DeleteBillSub(lngBillKey);//删除单据子表                
                DeleteBillMain(lngBillKey);//删除单据主表                              
                sReturn = "删除单据成功！";//返回客户端单据创建信息
                oK3Cn.Commit();//提交执行
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;//异常信息
                oK3Cn.RollBack();//回滚事务
                return false;
            }  
        }
        /// <summary>
        /// 服务端修改网络单据
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override  bool ModifyBill(long lngBillKey,ref string sReturn)
        {          
            try
            {
                // Because the delete and all inserts share this transaction, an error in any
                // insert restores the bill's original header and lines.
                oK3Cn.BeginTran();//开始事务
                //先删除原单据主表和单据子表，再重新插入
                DeleteBillMain(lngBillKey);
                // The old lines are removed first so that the bill ends up with exactly the lines
                // now in DetailColl. The header insert that follows reuses lngBillKey as FInterID,
                // so the bill keeps its key. It takes FExplanation from omodel and writes
                // GetServerDate(-1) into FSettleDate.
                DeleteBillSub(lngBillKey);

                //接着执行单据新增操作                            
                oK3Cn.RunProc("Insert Into POOrder (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FSupplyID,Fdate,FCurrencyID,FCheckDate,FMangerID,FDeptID,FEmpID,FBillerID,FExchangeRate,FPOStyle,FRelateBrID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FBrID,FExplanation,FSettleID,FSettleDate,FAreaPS,FPOOrdBillNo,FManageType,FSysStatus,FValidaterName,FConsignee,FVersionNo,FChangeDate,FChangeUser,FChangeCauses,FChangeMark,FPrintCount)  " +
        "values(" + lngBillKey.ToString () + ",'" + SqlQuote(omodel.HBillNo) + "','0'," + BillType +",0,0," + omodel.HCusID.ToString () + ",'" + omodel.HDate.ToShortDateString () +"'," + omodel.HCurID.ToString () + ",null," + omodel.HMangerID.ToString () +"," + omodel.HDeptID.ToString () + "," + omodel.HEmpID.ToString () + ",16394," + omodel.HExRate.ToString () + ",252,0,null,null,null,null,null,null,70,0,'" + SqlQuote(omodel.HExplanation) + "',0,'" + Pub_Class.ClsPub.GetServerDate(-1)+"',20302,'',0,0,'',0,'000',Null,0,'','',0) ");
                
                // Each line is inserted under lngBillKey, not under omodel.HInterID, so a stale
                // HInterID in the model does not move the lines to another bill.
                foreach (ClsCg_POOrderBillSub_K3 omodelSub in DetailColl)
                {
                    // HQty is written to both FQty and Fauxqty, and HMaterID goes into FItemID.
                    // Text values pass through SqlQuote, numbers are written with ToString, and
                    // dates with ToShortDateString, which formats by the server process's current
                    // culture.
                    oK3Cn.RunProc("Insert into POOrderEntry  (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FQty,FUnitID,Fauxqty,FSecCoefficient,FSecQty,Fauxprice,FAuxTaxPrice,Famount,FTaxRate,FAuxPriceDiscount,FDescount,FCess,FTaxAmount,FAllAmount,Fdate,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID,FContractBillNo,FContractInterID,FContractEntryID,FAuxQtyInvoice,FSecInvoiceQty,FQtyInvoice,FMrpLockFlag,FReceiveAmountFor_Commit,FPlanMode,FMTONo) values(" + lngBillKey.ToString() + "," + omodelSub.HEntryID.ToString() + ",'0','','',"+omodelSub.HMaterID.ToString ()+",0," +omodelSub.HQty.ToString () + "," + omodelSub.HUnitID.ToString () + "," + omodelSub.HQty.ToString () + ",0,0," + omodelSub.HPrice.ToString ()+"," + omodelSub.HTaxPrice.ToString () + "," + omodelSub.HMoney.ToString () + "," + omodelSub.HTaxRate.ToString () + ",0,0,17,"+ omodelSub.HTaxMoney.ToString () + "," + omodelSub.HlineTotal.ToString () + ",'"+omodelSub.HDate.ToShortDateString() +"','"+SqlQuote(omodelSub.HRemark) + "','" + SqlQuote(omodelSub.HSourceBillNo)+ "','" + SqlQuote(omodelSub.HSourceBillType) +"'," + omodelSub.HSourceInterID.ToString ()+"," + omodelSub.HSourceEntryID.ToString () +",'',0,0,0,0,0,0,0,14036,'') ");
                }
                sReturn = "修改单据成功！";//'返回客户端单据创建信息
                                
                // The commit runs only after the header and every line are written; an empty
                // DetailColl saves a header with no lines.
                oK3Cn.Commit();//提交执行
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;//异常信息
                oK3Cn.RollBack();//回滚事务
                // sReturn is set before the rethrow, but callers get an exception here rather than
                // a false return.
                throw err;//触发修改单据异常，以便于客户端捕抓
            }
        }
        /// <summary>
        /// 服务端新增单据
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {           
            try
            {
                // GetICMaxNum allocates the next POOrder key and returns it as trimmed text. It
                // runs before BeginTran, so the allocation is not part of the transaction.
                DataSet dsh1 = oK3Cn.RunProcReturn("declare @InterID int set @InterID=0 exec GetICMaxNum 'POOrder', @InterID output, 1, 16394 select ltrim(@InterID)", "GetICMaxNum");//获得最大的单据内码信息
                // The new key replaces whatever HInterID the model held. The header and every line
                // insert below use it.
                omodel.HInterID = ClsPub.isLong(dsh1.Tables[0].Rows[0][0]);//新增的单据内码值
                oK3Cn.BeginTran();//开始事务

                // This header differs from ModifyBill's: FExplanation is the fixed text '自动导入'
                // instead of omodel.HExplanation, FSettleDate takes omodel.HDate, and FSysStatus
                // is 2 instead of 0.
                oK3Cn.RunProc("Insert Into POOrder (FInterID,FBillNo,FBrNo,FTranType,FCancellation,FStatus,FSupplyID,Fdate,FCurrencyID,FCheckDate,FMangerID,FDeptID,FEmpID,FBillerID,FExchangeRate,FPOStyle,FRelateBrID,FMultiCheckDate1,FMultiCheckDate2,FMultiCheckDate3,FMultiCheckDate4,FMultiCheckDate5,FMultiCheckDate6,FSelTranType,FBrID,FExplanation,FSettleID,FSettleDate,FAreaPS,FPOOrdBillNo,FManageType,FSysStatus,FValidaterName,FConsignee,FVersionNo,FChangeDate,FChangeUser,FChangeCauses,FChangeMark,FPrintCount)  " +
"values(" + omodel.HInterID.ToString() + ",'" + SqlQuote(omodel.HBillNo) + "','0'," + BillType +",0,0," + omodel.HCusID.ToString () + ",'" + omodel.HDate.ToShortDateString () +"'," + omodel.HCurID.ToString () + ",null," + omodel.HMangerID.ToString () +"," + omodel.HDeptID.ToString () + "," + omodel.HEmpID.ToString () + ",16394," + omodel.HExRate.ToString () + ",252,0,null,null,null,null,null,null,70,0,'自动导入',0,'" + omodel.HDate.ToShortDateString () + "',20302,'',0,2,'',0,'000',Null,0,'','',0) ");
                // For each line the loop inserts the entry and runs p_UpdateBillRelateData. It
                // then closes the source purchase-request line identified by HSourceInterID and
                // HSourceEntryID, which are passed as @p0 and @p1. That update sets the committed
                // quantities equal to the full quantities and FMRPClosed to 1, only where FItemID
                // matches the line's material and the request line is not already closed. A line
                // with no matching request changes nothing.
                foreach (ClsCg_POOrderBillSub_K3 omodelSub in this.DetailColl)
                {
                    // This is the same entry insert as in ModifyBill, keyed by the newly allocated
                    // HInterID.
                    oK3Cn.RunProc("Insert into POOrderEntry  (FInterID,FEntryID,FBrNo,FMapNumber,FMapName,FItemID,FAuxPropID,FQty,FUnitID,Fauxqty,FSecCoefficient,FSecQty,Fauxprice,FAuxTaxPrice,Famount,FTaxRate,FAuxPriceDiscount,FDescount,FCess,FTaxAmount,FAllAmount,Fdate,Fnote,FSourceBillNo,FSourceTranType,FSourceInterId,FSourceEntryID,FContractBillNo,FContractInterID,FContractEntryID,FAuxQtyInvoice,FSecInvoiceQty,FQtyInvoice,FMrpLockFlag,FReceiveAmountFor_Commit,FPlanMode,FMTONo) values(" + omodel.HInterID.ToString() + "," + omodelSub.HEntryID.ToString() + ",'0','','',"+omodelSub.HMaterID.ToString ()+",0," +omodelSub.HQty.ToString () + "," + omodelSub.HUnitID.ToString () + "," + omodelSub.HQty.ToString () + ",0,0," + omodelSub.HPrice.ToString ()+"," + omodelSub.HTaxPrice.ToString () + "," + omodelSub.HMoney.ToString () + "," + omodelSub.HTaxRate.ToString () + ",0,0,17,"+ omodelSub.HTaxMoney.ToString () + "," + omodelSub.HlineTotal.ToString () + ",'"+omodelSub.HDate.ToShortDateString() +"','"+SqlQuote(omodelSub.HRemark) + "','" + SqlQuote(omodelSub.HSourceBillNo)+ "','" + SqlQuote(omodelSub.HSourceBillType) +"'," + omodelSub.HSourceInterID.ToString ()+"," + omodelSub.HSourceEntryID.ToString () +",'',0,0,0,0,0,0,0,14036,'') ");
                    // This call sits inside the loop, so it runs once per line with the same
                    // bill-level arguments, each time after that line's insert.
                    oK3Cn.RunProc("EXEC p_UpdateBillRelateData "+ BillType +"," + omodel.HInterID.ToString() + ",'POOrder','POOrderEntry'");

                    //递交关闭采购申请单子表
                    oK3Cn.RunProcReturn("update porequestentry set fcommitqty=Fqty,fauxcommitqty=Fauxqty,FMRPClosed=1 where FMRPClosed<>1 and Fitemid=" + omodelSub.HMaterID + " and FInterID=@p0 and FEntryID=@p1", "porequestentry", omodelSub.HSourceInterID, omodelSub.HSourceEntryID);
                }
                //递交关联状态至在WEB模块创建的关联表中，以便于实现采购订单递交采购申请状态跟随同步功能
                oK3Cn.RunProc("EXEC h_p_Cg_POOrderToUpdate_K3 " + omodel.HInterID.ToString());
                // Reaching this line means h_p_Cg_POOrderToUpdate_K3 ran once for the whole bill
                // after all lines. Every statement since BeginTran, including the request-line
                // updates, commits together below.
                sReturn = "新增单据成功！";//'返回客户端单据创建信息
                
                
                oK3Cn.Commit();//提交执行
                return true;
            }
            catch (Exception err)
            {
                // The transaction is rolled back and the exception is rethrown. The new FInterID
                // may already be used up by GetICMaxNum even though no bill was saved.
                sReturn = err.Message;//异常信息
                oK3Cn.RollBack();//回滚事务
                throw err;//触发新增单据异常，以便于客户端捕抓
            }
        }      
        /// <summary>
        /// 接受标记方法
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="HBillType"></param>
        /// <param name="sReturn"></param>
        public void WebAccept(long lngBillKey, long HBillType, ref string sReturn)
        {
            try
            {
                // This runs on the inherited oCn connection with no transaction, and the two
                // numbers are appended straight into the exec text. On success sReturn is cleared
                // to an empty string.
                oCn.RunProc(" exec h_p_Web_WebAccept " + lngBillKey + "," + HBillType);
                sReturn = "";
            }
            catch(Exception err)
            {
                sReturn = err.Message;
                // The caller sees the failure as an exception, with the message also placed in
                // sReturn.
                throw err;
            }
        }
        /// <summary>
        /// 拒绝标记方法
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="HBillType"></param>
        /// <param name="sReturn"></param>
        public void WebRefuse(long lngBillKey, long HBillType, ref string sReturn)
        {
            try
            {
                // This mirrors WebAccept on the same connection but calls the refuse procedure,
                // with the same empty sReturn on success and rethrow on failure.
                oCn.RunProc(" exec h_p_Web_WebRefuse " + lngBillKey + "," + HBillType);
                sReturn = "";
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                throw err;
            }
        }
        //显示单据，更新omodel实体数据和DetailColl集合数据
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The header is read straight from the K3 POOrder table by key, not through a
                // view, so only IDs are loaded and no names.
                DataSet ds = oK3Cn.RunProcReturn("Select * from POOrder Where FInterID=" + lngBillKey.ToString(), "POOrder");
                // A missing header returns false before anything is assigned, so omodel and
                // DetailColl keep whatever an earlier call loaded.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                //为单据主表附值
                omodel.HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["FInterID"]);
                omodel.HBillNo = ds.Tables[0].Rows[0]["FBillNo"].ToString().Trim();
                // The date is converted from its text form. An empty or null Fdate makes
                // Convert.ToDateTime throw, which reaches the catch and is rethrown.
                omodel.HDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["Fdate"].ToString().Trim());   
                omodel.HExplanation = ds.Tables[0].Rows[0]["FExplanation"].ToString().Trim();
                omodel.HCusID = ClsPub.isLong(ds.Tables[0].Rows[0]["FSupplyID"]);
                omodel.HCurID = ClsPub.isLong(ds.Tables[0].Rows[0]["FCurrencyID"]);
                omodel.HDeptID = ClsPub.isLong(ds.Tables[0].Rows[0]["FDeptID"]);
                omodel.HEmpID = ClsPub.isLong(ds.Tables[0].Rows[0]["FEmpID"]);
                omodel.HMangerID = ClsPub.isLong(ds.Tables[0].Rows[0]["FMangerID"]);
                omodel.HSSID = ClsPub.isLong(ds.Tables[0].Rows[0]["FSettleID"]);
                omodel.HExRate = ClsPub.isDoule(ds.Tables[0].Rows[0]["FExchangeRate"]);
                // FFetchAdd is read here, although the inserts in this class do not list that
                // column.
                omodel.HAddress = ds.Tables[0].Rows[0]["FFetchAdd"].ToString().Trim();
                omodel.HBillerID = ClsPub.isLong(ds.Tables[0].Rows[0]["FBillerID"]);
                // HMakeDate is the same Fdate value kept as text, not a separate column.
                omodel.HMakeDate = ds.Tables[0].Rows[0]["Fdate"].ToString().Trim();
                omodel.HCheckerID = ClsPub.isLong(ds.Tables[0].Rows[0]["FCheckerID"]);
                // A null FCheckDate turns into an empty string through ToString, so an unchecked
                // bill has an empty HCheckDate.
                omodel.HCheckDate = ds.Tables[0].Rows[0]["FCheckDate"].ToString().Trim();
                //显示子表（装入集合）
                DataSet ds1 = oK3Cn.RunProcReturn("Select * from POOrderEntry Where FInterID=" + lngBillKey.ToString() +" order by FEntryID ", "POOrderEntry");
                // The list is cleared only after the header was found, so repeated calls do not
                // append the same lines twice.
                DetailColl.Clear();//清空原子表集合，防止重复增加             
                //循环装入子表集合
                for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                {
                    ClsCg_POOrderBillSub_K3 subModel = new ClsCg_POOrderBillSub_K3();
                    subModel.HInterID = ClsPub.isLong(ds1.Tables[0].Rows[i]["FInterID"].ToString());
                    subModel.HEntryID = ClsPub.isLong(ds1.Tables[0].Rows[i]["FEntryID"].ToString());
                    subModel.HMaterID = ClsPub.isLong(ds1.Tables[0].Rows[i]["FItemID"].ToString());
                    subModel.HUnitID = ClsPub.isLong(ds1.Tables[0].Rows[i]["FUnitID"].ToString());
                    // HQty is loaded from Fauxqty, which the inserts set to the same value as
                    // FQty.
                    subModel.HQty = ClsPub.isDoule(ds1.Tables[0].Rows[i]["Fauxqty"].ToString());
                    subModel.HPrice = ClsPub.isDoule(ds1.Tables[0].Rows[i]["Fauxprice"].ToString());
                    subModel.HTaxPrice = ClsPub.isDoule(ds1.Tables[0].Rows[i]["FAuxTaxPrice"].ToString());
                    subModel.HMoney =ClsPub.isDoule(ds1.Tables[0].Rows[i]["Famount"].ToString());
                    // HTaxRate is read from FTaxRate, where the inserts write it (FCess holds a
                    // fixed value).
                    subModel.HTaxRate = ClsPub.isDoule(ds1.Tables[0].Rows[i]["FTaxRate"].ToString());
                    subModel.HTaxMoney = ClsPub.isDoule(ds1.Tables[0].Rows[i]["FTaxAmount"].ToString());
                    subModel.HlineTotal = ClsPub.isDoule(ds1.Tables[0].Rows[i]["FAllAmount"].ToString());
                    // Each line date is parsed the same way as the header date, so one bad FDate
                    // fails the whole load.
                    subModel.HDate =Convert.ToDateTime(ds1.Tables[0].Rows[i]["FDate"].ToString().Trim()) ;
                    subModel.HRemark = ds1.Tables[0].Rows[i]["Fnote"].ToString().Trim();
                    subModel.HSourceInterID = ClsPub.isLong(ds1.Tables[0].Rows[i]["FSourceInterID"].ToString());
                    subModel.HSourceEntryID = ClsPub.isLong(ds1.Tables[0].Rows[i]["FSourceEntryID"].ToString());
                    subModel.HSourceBillType = ds1.Tables[0].Rows[i]["FSourceTranType"].ToString().Trim();
                    subModel.HSourceBillNo = ds1.Tables[0].Rows[i]["FSourceBillNo"].ToString().Trim();
                    // Lines are added in FEntryID order, which the query guarantees.
                    DetailColl.Add(subModel);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                // An exception propagates to the caller; a missing bill is the only case that
                // returns false.
                throw err;
            }
        }
        //显示服务端单据,服务端用
        public bool ShowBill_View(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The header comes from a view on oCn, which supplies the names alongside the IDs
                // that the K3 tables hold.
                DataSet ds = oCn.RunProcReturn("Select * from h_v_K3_POOrderBillMain_View Where HInterID=" + lngBillKey.ToString(), "h_v_K3_POOrderBillMain_View");
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                //为单据主表附值
                omodel_View.HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HInterID"]);
                omodel_View.HBillNo = ds.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel_View.HDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["HDate"].ToString().Trim());
                omodel_View.HExplanation = ds.Tables[0].Rows[0]["HExplanation"].ToString().Trim();
                omodel_View.HCusID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCusID"]);
                // Name columns go through ClsPub.isStrNull, while the address and remark columns
                // use ToString().Trim().
                omodel_View.HCusName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCusName"]);
                omodel_View.HCurID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCurID"]);
                omodel_View.HCurName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCurName"]);
                omodel_View.HDeptID = ClsPub.isLong(ds.Tables[0].Rows[0]["HDeptID"]);
                omodel_View.HDeptName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HDeptName"]);
                omodel_View.HEmpID = ClsPub.isLong(ds.Tables[0].Rows[0]["HEmpID"]);
                omodel_View.HEmpName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HEmpName"]);
                omodel_View.HMangerID = ClsPub.isLong(ds.Tables[0].Rows[0]["HMangerID"]);
                omodel_View.HMangerName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HMangerName"]);
                omodel_View.HSSID = ClsPub.isLong(ds.Tables[0].Rows[0]["HSSID"]);
                omodel_View.HSSName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HSSName"]);
                omodel_View.HExRate = ClsPub.isDoule(ds.Tables[0].Rows[0]["HExRate"]);
                omodel_View.HAddress = ds.Tables[0].Rows[0]["HAddress"].ToString().Trim();
                omodel_View.HBillerID = ClsPub.isLong(ds.Tables[0].Rows[0]["HBillerID"]);
                omodel_View.HBillerName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillerName"]);
                // As in ShowBill, HMakeDate repeats the bill date as text.
                omodel_View.HMakeDate = ds.Tables[0].Rows[0]["HDate"].ToString().Trim();
                omodel_View.HCheckerID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckerID"]);
                omodel_View.HCheckerName = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HCheckerName"]);
                omodel_View.HCheckDate = ds.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                //显示子表（装入集合）
                DataSet ds1 = oCn.RunProcReturn("Select * from h_v_K3_POOrderBillSub_View Where HInterID=" + lngBillKey.ToString() + " order by HEntryID ", "h_v_K3_POOrderBillSub_View");
                // DetailColl_View is cleared only after the header was found, so a missing bill
                // leaves the previous lines in place.
                DetailColl_View.Clear();//清空原子表集合，防止重复增加             
                //循环装入子表集合
                for (int i = 0; i < ds1.Tables[0].Rows.Count; i++)
                {
                    ClsCg_POOrderBillSub_K3_View subModel = new ClsCg_POOrderBillSub_K3_View();
                    subModel.HInterID = ClsPub.isLong(ds1.Tables[0].Rows[i]["HInterID"].ToString());
                    subModel.HEntryID = ClsPub.isLong(ds1.Tables[0].Rows[i]["HEntryID"].ToString());
                    subModel.HMaterID = ClsPub.isLong(ds1.Tables[0].Rows[i]["HMaterID"].ToString());
                    subModel.HMaterNumber = ClsPub.isStrNull(ds1.Tables[0].Rows[i]["HMaterNumber"].ToString());
                    subModel.HMaterName = ClsPub.isStrNull(ds1.Tables[0].Rows[i]["HMaterName"].ToString());
                    subModel.HMaterModel = ClsPub.isStrNull(ds1.Tables[0].Rows[i]["HMaterModel"].ToString());
                    subModel.HUnitID = ClsPub.isLong(ds1.Tables[0].Rows[i]["HUnitID"].ToString());
                    subModel.HUnitNumber = ClsPub.isStrNull(ds1.Tables[0].Rows[i]["HUnitNumber"].ToString());
                    subModel.HUnitName = ClsPub.isStrNull(ds1.Tables[0].Rows[i]["HUnitName"].ToString());
                    subModel.HQty = ClsPub.isDoule(ds1.Tables[0].Rows[i]["HQty"].ToString());
                    subModel.HPrice = ClsPub.isDoule(ds1.Tables[0].Rows[i]["HPrice"].ToString());
                    subModel.HTaxPrice = ClsPub.isDoule(ds1.Tables[0].Rows[i]["HTaxPrice"].ToString());
                    subModel.HMoney = ClsPub.isDoule(ds1.Tables[0].Rows[i]["HMoney"].ToString());
                    subModel.HTaxRate = ClsPub.isDoule(ds1.Tables[0].Rows[i]["HTaxRate"].ToString());
                    subModel.HTaxMoney = ClsPub.isDoule(ds1.Tables[0].Rows[i]["HTaxMoney"].ToString());
                    subModel.HlineTotal = ClsPub.isDoule(ds1.Tables[0].Rows[i]["HlineTotal"].ToString());
                    subModel.HDate = Convert.ToDateTime(ds1.Tables[0].Rows[i]["HDate"].ToString().Trim());
                    subModel.HRemark = ds1.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    subModel.HSourceInterID = ClsPub.isLong(ds1.Tables[0].Rows[i]["HSourceInterID"].ToString());
                    subModel.HSourceEntryID = ClsPub.isLong(ds1.Tables[0].Rows[i]["HSourceEntryID"].ToString());
                    subModel.HSourceBillType = ds1.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    subModel.HSourceBillNo = ds1.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    DetailColl_View.Add(subModel);
                }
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
        /// 接受标记方法
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="lngBillSubKey"></param>
        /// <param name="sReturn"></param>
        public bool AcceptFlagBill(long lngBillKey, long lngBillSubKey, ref string sReturn)
        {
            try
            {
                // One entry line, matched by FInterID and FEntryID, gets flag value 1 and an empty
                // FEntrySelfP0275 remark, so a remark from an earlier refusal is erased. There is
                // no transaction; a failure returns false with the message instead of throwing.
                oK3Cn.RunProc(" Update POOrderEntry set FEntrySelfP0274=1,FEntrySelfP0275='' Where FInterID=" + lngBillKey.ToString()+ "and FEntryID=" + lngBillSubKey.ToString ());
                sReturn = "";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                return false;
            }
        }
        /// <summary>
        /// 拒绝标记方法
        /// </summary>
        /// <param name="lngBillKey"></param>
        /// <param name="lngBillSubKey"></param>
        /// <param name="HRefuseRemark"></param>
        /// <param name="sReturn"></param>
        public bool RefuseFlagBill(long lngBillKey, long lngBillSubKey, string HRefuseRemark, ref string sReturn)
        {
            try
            {
                // Refusing sets the same flag to 2 and stores the quoted remark. A null remark is
                // stored as an empty string through SqlQuote.
                oK3Cn.RunProc(" Update POOrderEntry set FEntrySelfP0274=2,FEntrySelfP0275='" + SqlQuote(HRefuseRemark) + "' Where FInterID=" + lngBillKey.ToString() + "and FEntryID=" + lngBillSubKey.ToString());
                sReturn = "";
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                return false;
            }
        }
    }
}
