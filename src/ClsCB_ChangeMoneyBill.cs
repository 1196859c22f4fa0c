/*
 * Saves and loads a cost-adjustment bill as one header row in CB_ChangeMoneyBillMain and its
 * detail rows in CB_ChangeMoneyBillSub. The in-memory copy lives in omodel and DetailColl. Callers
 * fill both before AddBill or ModifyBill, and ShowBill refills both from the database. The two
 * save paths run their SQL on the inherited oCn inside one transaction, building statements by
 * string concatenation with EscapeSql doubling quotes in text values. Their catch blocks put the
 * error message in sReturn, roll back and rethrow. The relation hooks called near the end of each
 * save are empty overrides.
 */
using System;
using System.Collections.Generic;
using DBUtility;
using SQLHelper;
using System.Data;
using System.Windows.Forms;
using Model;
using Pub_Class;

namespace DAL
{
    /// <summary>
    /// 单据-成本调整单
    /// </summary>
    public class ClsCB_ChangeMoneyBill : ClsXt_BaseBill
    {
        #region 基本
        /// <summary>
        /// 主体模型
        /// </summary>
        public ClsCB_ChangeMoneyBillMain omodel = new ClsCB_ChangeMoneyBillMain();
        /// <summary>
        /// 明细集合
        /// </summary>
        public List<ClsCB_ChangeMoneyBillSub> DetailColl = new List<ClsCB_ChangeMoneyBillSub>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClsCB_ChangeMoneyBill()
            : base()
        {
            // Tells the base class which table holds the detail rows. Only this one detail table
            // is written here, so the other three sub-table keys stay empty.
            MvarItemKeySub = "CB_ChangeMoneyBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            
            // The header key is taken from the enum member's name, so renaming that member changes
            // the key the base class sees.
            MvarItemKey = Enum_ModerTableClass.CB_ChangeMoneyBillMain.ToString();
            MvarReportTitle = "成本调整单";
            // AddBill passes BillType to CreateBillID and CreateBillCode and writes it to
            // HBillType. HBillSubType is written to the header's HBillSubType column.
            BillType = "1803";
            HBillSubType = "1803";
        }

        /// <summary>
        /// The finalizer only drops the detail list reference and releases nothing else.
        /// </summary>
        ~ClsCB_ChangeMoneyBill()
        {
            DetailColl = null;
        }
        #endregion

        #region 保存操作
        /// <summary>
        /// 更改主体数据和明细表中的数据，删除先前的关联关系，再加入新的
        /// </summary>
        /// <param name="lngBillKey">单据</param>
        /// <param name="sReturn">提示信息</param>
        /// <returns></returns>
        public override bool ModifyBill(long lngBillKey, ref string sReturn)
        {
            // Any exception below lands in the catch, which undoes the header update and the
            // detail rewrite together.
            try
            {
                // The transaction opens before the header update, so the update, the detail delete
                // and the detail inserts commit or roll back as one unit.
                this.oCn.BeginTran();
                // Only editable header fields are rewritten. Status, check-flow and maker columns
                // are left as stored. Text values go through EscapeSql, while HDate and the
                // numeric IDs are concatenated as they stand. HUpDater is the current user and
                // HUpDateDate is set by the server's getdate().
                oCn.RunProc("UpDate CB_ChangeMoneyBillMain set   HBillNo='" + EscapeSql(omodel.HBillNo) 
                    + "',HDate='" + omodel.HDate 
                    + "',HYear='" + omodel.HYear.ToString() 
                    + "',HPeriod='" + omodel.HPeriod.ToString() 
                    + "',HRemark='" + EscapeSql(omodel.HRemark) 
                    + "',HUpDater='" + EscapeSql(ClsPub.CurUserName) 
                    + "',HUpDateDate=getdate(),HSecManagerID='" + omodel.HSecManagerID
                    +"',HSupID="+omodel.HSupID.ToString()
                    + ",HSCWHID=" + omodel.HSCWHID.ToString()
                    + ",HWHID=" + omodel.HWHID.ToString()
                    + ",HKeeperID=" + omodel.HKeeperID.ToString()
                    + ",HEmpID=" + omodel.HEmpID.ToString()
                    + ",HManagerID=" + omodel.HManagerID.ToString()
                    + ",HDeptID=" + omodel.HDeptID.ToString()
                    + ",HExplanation='" + EscapeSql(omodel.HExplanation)
                    + "',HInnerBillNo='" + EscapeSql(omodel.HInnerBillNo)
                    + "' where HInterID=" + lngBillKey.ToString());

                // Detail lines are not updated in place. After base.DeleteBillSub runs for this
                // key, every entry of DetailColl is inserted anew, so lines removed from the list
                // do not come back.
                base.DeleteBillSub(lngBillKey);
                // The detail inserts read omodel.HInterID, so it must hold lngBillKey first.
                // Otherwise the rows would attach to whatever ID the model last held.
                omodel.HInterID = lngBillKey;
                foreach (ClsCB_ChangeMoneyBillSub oItem in DetailColl)
                {
                    // Every value, numeric ones included, is sent as a quoted literal. HBillNo_bak
                    // copies the header's bill number, HCloseType becomes 1 or 0, and
                    // HEntryCloseDate keeps each item's own value, unlike AddBill.
                    string ss = "Insert into CB_ChangeMoneyBillSub (HInterID,HBillNo_bak,HEntryID,HCloseMan,HEntryCloseDate,HCloseType,HRemark,"
                         + "HSourceInterID,HSourceEntryID,HSourceBillNo,HSourceBillType,HRelationQty,HRelationMoney,"
                         + "HMaterID,HUnitID,"
                         + "HQty,HQtyMust,HPrice,HMoney,HWHID ,HSCWHID,HSPID,HSCSPID,HBatchNo)values('" + omodel.HInterID
                         + "','" + EscapeSql(omodel.HBillNo)
                         + "','" + oItem.HEntryID.ToString()
                         + "','" + EscapeSql(oItem.HCloseMan)
                        + "','" + oItem.HEntryCloseDate.ToString()
                         + "','" + System.Convert.ToString((oItem.HCloseType ? 1 : 0))
                         + "','" + EscapeSql(oItem.HRemark)
                         + "','" + oItem.HSourceInterID.ToString()
                         + "','" + oItem.HSourceEntryID.ToString()
                         + "','" + EscapeSql(oItem.HSourceBillNo)
                         + "','" + EscapeSql(oItem.HSourceBillType)
                         + "','" + oItem.HRelationQty.ToString()
                         + "','" + oItem.HRelationMoney.ToString()
                         + "','" + oItem.HMaterID.ToString()
                         + "','" + oItem.HUnitID.ToString()
                         + "','" + oItem.HQty.ToString()
                         + "','" + oItem.HQtyMust.ToString()
                         + "','" + oItem.HPrice.ToString()
                         + "','" + oItem.HMoney.ToString()
                         + "','" + oItem.HWHID.ToString()
                         + "','" + oItem.HSCWHID.ToString()
                         + "','" + oItem.HSPID.ToString()
                         + "','" + oItem.HSCSPID.ToString()
                         + "','" + EscapeSql(oItem.HBatchNo.ToString())
                         + "') ";
                    // Each line is a separate statement in the open transaction. An empty
                    // DetailColl leaves the bill with a header and no detail rows.
                    oCn.RunProc(ss);
                }


                // AddNewRelation runs while the transaction is still open, before Commit. Whatever
                // message it sets is overwritten on the next line.
                AddNewRelation(ref sReturn, omodel.HInterID);
                sReturn = "修改单据成功！";
                // Commit is reached only after the header update and every detail insert have
                // succeeded.
                this.oCn.Commit();
                return true;
            }
            catch (System.Exception _Err)
            {
                // The message is kept for the caller, the transaction is undone and the exception
                // is rethrown, so this method never returns false.
                sReturn = _Err.Message;
                this.oCn.RollBack();
                throw _Err;
            }
        }

       
        /// <summary>
        /// 重载新增方法
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public override bool AddBill(ref string sReturn)
        {
            // One timestamp is taken before the loop and written as HEntryCloseDate on every
            // detail row, in place of each item's own HEntryCloseDate.
            string HCloseDate = System.DateTime.Now.ToString();
            try
            {
                // A new internal ID and bill number are generated for BillType. Status text from
                // these calls goes into the shared ClsPub.sExeReturnInfo.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                omodel.HBillNo = ClsPub.CreateBillCode(BillType, ref ClsPub.sExeReturnInfo, true);
                // If the generated number already exists, one more number is generated. The second
                // number is not checked again.
                if (IsExistBillNo(ref ClsPub.sExeReturnInfo,
                    omodel.HBillNo, ClsPub.Enum_BillStatus.EDIT, omodel.HInterID))
                {
                    omodel.HBillNo = ClsPub.CreateBillCode(BillType, ref ClsPub.sExeReturnInfo, true);
                }
                // The ID gets the same single retry. The number check above was made against the
                // ID held at that moment.
                if (IsExistMainID(ref ClsPub.sExeReturnInfo, omodel.HInterID, ClsPub.Enum_BillStatus.EDIT))
                {
                    omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                }
                // ID and number generation happen before BeginTran, so they lie outside this
                // transaction.
                this.oCn.BeginTran();
                // HBillType and HBillSubType come from the class fields, not from omodel. HBacker
                // and HBackDate are written as empty strings. HMaker is the current user and
                // HMakeDate is the server's getdate(). Status and check-flow IDs are whatever the
                // caller left in omodel.
                oCn.RunProc("Insert Into CB_ChangeMoneyBillMain  (HInterID,HYear,HPeriod,HBillType,HBillSubType,HDate,HBillNo,HBillStatus,HCheckItemNowID,HCheckItemNextID,HCheckFlowID,HRemark,HBacker,HBackDate,HBackRemark,"
                    + "HMaker,HMakeDate,HMainSourceBillType,"
                    + "HMainSourceInterID,HMainSourceEntryID,HMainSourceBillNo,HPrintQty,"
                    + "HSupID,HWHID,HSCWHID,HEmpID,HManagerID,HSecManagerID,HKeeperID,"
                    + "HDeptID,HExplanation,HInnerBillNo"
                 + ")  values('" + omodel.HInterID.ToString()
                 + "','" + omodel.HYear.ToString()
                 + "','" + omodel.HPeriod.ToString()
                 + "','" + this.BillType
                 + "','" + HBillSubType
                 + "','" + omodel.HDate
                 + "','" + EscapeSql(omodel.HBillNo.ToString())
                 + "','" + omodel.HBillStatus
                 + "','" + omodel.HCheckItemNowID
                 + "','" + omodel.HCheckItemNextID
                 + "','" + omodel.HCheckFlowID
                 + "','" + EscapeSql(omodel.HRemark)
                 + "','" + ""
                 + "','" + ""
                 + "','" + EscapeSql(omodel.HBackRemark)
                 + "','" + EscapeSql(ClsPub.CurUserName)
                 + "',getdate(),'" + EscapeSql(omodel.HMainSourceBillType)
                 + "','" + omodel.HMainSourceInterID.ToString()
                 + "','" + omodel.HMainSourceEntryID.ToString()
                 + "','" + EscapeSql(omodel.HMainSourceBillNo.ToString())
                 + "','" + omodel.HPrintQty.ToString()
                 + "','" + omodel.HSupID.ToString()
                 + "','" + omodel.HWHID.ToString()
                 + "','" + omodel.HSCWHID
                 + "','" + omodel.HEmpID
                 + "','" + omodel.HManagerID.ToString()
                 + "','" + omodel.HSecManagerID.ToString()
                 + "','" + omodel.HKeeperID.ToString()
                 + "','" + omodel.HDeptID.ToString()
                 + "','" + EscapeSql(omodel.HExplanation)
                 + "','" + EscapeSql(omodel.HInnerBillNo) + "') ");
                // Same column list as ModifyBill, keyed by the freshly created HInterID, with the
                // single timestamp used for HEntryCloseDate.
                foreach (ClsCB_ChangeMoneyBillSub oItem in DetailColl)
                {
                    string ss = "Insert into CB_ChangeMoneyBillSub (HInterID,HBillNo_bak,HEntryID,HCloseMan,HEntryCloseDate,HCloseType,HRemark,"
                        + "HSourceInterID,HSourceEntryID,HSourceBillNo,HSourceBillType,HRelationQty,HRelationMoney,"
                        + "HMaterID,HUnitID,"
                        + "HQty,HQtyMust,HPrice,HMoney,HWHID ,HSCWHID,HSPID,HSCSPID,HBatchNo)values('" + omodel.HInterID
                        + "','" + EscapeSql(omodel.HBillNo)
                        + "','" + oItem.HEntryID.ToString()
                        + "','" + EscapeSql(oItem.HCloseMan)
                        + "','" + HCloseDate
                        + "','" + System.Convert.ToString((oItem.HCloseType ? 1 : 0))
                        + "','" + EscapeSql(oItem.HRemark)
                        + "','" + oItem.HSourceInterID.ToString()
                        + "','" + oItem.HSourceEntryID.ToString()
                        + "','" + EscapeSql(oItem.HSourceBillNo)
                        + "','" + EscapeSql(oItem.HSourceBillType)
                        + "','" + oItem.HRelationQty.ToString()
                        + "','" + oItem.HRelationMoney.ToString()
                        + "','" + oItem.HMaterID.ToString()
                        + "','" + oItem.HUnitID.ToString()
                        + "','" + oItem.HQty.ToString()
                        + "','" + oItem.HQtyMust.ToString()
                        + "','" + oItem.HPrice.ToString()
                        + "','" + oItem.HMoney.ToString()
                        + "','" + oItem.HWHID.ToString()
                        + "','" + oItem.HSCWHID.ToString()
                        + "','" + oItem.HSPID.ToString()
                        + "','" + oItem.HSCSPID.ToString()
                        + "','" + EscapeSql(oItem.HBatchNo.ToString())
                        + "') ";
                    oCn.RunProc(ss);
                }

                // Called inside the open transaction, just before the success message and the
                // commit.
                AddNewRelation(ref sReturn, omodel.HInterID);

                sReturn = "新增单据成功！";
                // The header and all detail rows become visible together here.
                this.oCn.Commit();
                return true;
            }
            catch (System.Exception _Err)
            {
                // As in ModifyBill, the exception always propagates after rollback.
                sReturn = _Err.Message;
                this.oCn.RollBack();
                throw _Err;
            }
        }

      
        /// <summary>
        /// 读取单据
        /// </summary>
        /// <param name="lngBillKey">单据编号</param>
        /// <param name="sReturn">提示信息</param>
        /// <returns></returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // Reads the header row by internal ID. The key is a long, so it is concatenated
                // without quotes.
                DataSet tmpRs = oCn.RunProcReturn("Select * from CB_ChangeMoneyBillMain Where HInterID=" + lngBillKey.ToString(),
                    "CB_ChangeMoneyBillMain");
                // A missing bill is reported through sReturn and false rather than an exception,
                // and omodel and DetailColl are left as they were.
                if (tmpRs.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Most columns pass through the ClsPub conversion helpers. A few text columns use
                // ToString().Trim() directly, which also strips stored leading and trailing
                // spaces.
                omodel.HMainSourceBillType = ClsPub.isStrNull(tmpRs.Tables[0].Rows[0]["HMainSourceBillType"]);
                omodel.HYear = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(tmpRs.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(tmpRs.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(tmpRs.Tables[0].Rows[0]["HDate"]);
                omodel.HBillNo = tmpRs.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(tmpRs.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = tmpRs.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBackDate = ClsPub.isDate(tmpRs.Tables[0].Rows[0]["HBackDate"]);
                omodel.HBacker = tmpRs.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ClsPub.isDate(tmpRs.Tables[0].Rows[0]["HCheckDate"]);
                omodel.HChecker = tmpRs.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = tmpRs.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ClsPub.isDate(tmpRs.Tables[0].Rows[0]["HMakeDate"]);
                omodel.HUpDateDate = ClsPub.isDate(tmpRs.Tables[0].Rows[0]["HUpDateDate"]);
                omodel.HUpDater = tmpRs.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = ClsPub.isDate(tmpRs.Tables[0].Rows[0]["HCloseDate"]);
                omodel.HCloseMan = tmpRs.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(tmpRs.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = ClsPub.isDate(tmpRs.Tables[0].Rows[0]["HDeleteDate"]);
                omodel.HDeleteMan = tmpRs.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HPrintQty = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HPrintQty"]);
                omodel.HSupID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HSupID"]);
                omodel.HWHID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HWHID"]);
                omodel.HSCWHID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HSCWHID"]);
                omodel.HEmpID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HEmpID"]);
                omodel.HManagerID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HManagerID"]);
                omodel.HDeptID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HDeptID"]);
                omodel.HSecManagerID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HSecManagerID"]);
                omodel.HKeeperID = ClsPub.isLong(tmpRs.Tables[0].Rows[0]["HKeeperID"]);
                omodel.HExplanation = ClsPub.isStrNull(tmpRs.Tables[0].Rows[0]["HExplanation"]);
                omodel.HInnerBillNo = ClsPub.isStrNull(tmpRs.Tables[0].Rows[0]["HInnerBillNo"]);

                // Detail rows are sorted by HEntryID, so DetailColl keeps entry order and a later
                // ModifyBill re-inserts the lines in that order.
                DataSet Rs = oCn.RunProcReturn("Select * from CB_ChangeMoneyBillSub Where HInterID=" + lngBillKey.ToString()
                    + " order by HEntryID ",
                   "CB_ChangeMoneyBillSub");
                // Clearing first keeps a second ShowBill on the same object from appending to the
                // previous bill's lines.
                DetailColl.Clear();
                // A fresh object is built for each row so that list entries never share state.
                for (int i = 0; i < Rs.Tables[0].Rows.Count; i++)
                {
                    ClsCB_ChangeMoneyBillSub oItem = new ClsCB_ChangeMoneyBillSub();
                    oItem.HInterID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HInterID"]);
                    oItem.HBillNo_bak = ClsPub.isStrNull(Rs.Tables[0].Rows[i]["HBillNo_bak"]);
                    oItem.HEntryID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HEntryID"]);
                    oItem.HCloseMan = ClsPub.isStrNull(Rs.Tables[0].Rows[i]["HCloseMan"]);
                    oItem.HEntryCloseDate = ClsPub.isDate(Rs.Tables[0].Rows[i]["HEntryCloseDate"]);
                    oItem.HCloseType = ClsPub.isBool(Rs.Tables[0].Rows[i]["HCloseType"]);
                    oItem.HRemark = Rs.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    oItem.HSourceInterID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HSourceInterID"]);
                    oItem.HSourceEntryID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HSourceEntryID"]);
                    oItem.HSourceBillType = Rs.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    oItem.HSourceBillNo = Rs.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    oItem.HRelationQty = ClsPub.isDoule(Rs.Tables[0].Rows[i]["HRelationQty"]);
                    oItem.HRelationMoney = ClsPub.isDoule(Rs.Tables[0].Rows[i]["HRelationMoney"]);
                    oItem.HMaterID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HMaterID"]);
                    oItem.HUnitID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HUnitID"]);
                    oItem.HQtyMust = ClsPub.isDoule(Rs.Tables[0].Rows[i]["HQtyMust"]);
                    oItem.HQty = ClsPub.isDoule(Rs.Tables[0].Rows[i]["HQty"]);
                    oItem.HPrice = ClsPub.isDoule(Rs.Tables[0].Rows[i]["HPrice"]);
                    oItem.HMoney = ClsPub.isDoule(Rs.Tables[0].Rows[i]["HMoney"]);
                    oItem.HWHID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HWHID"]);
                    oItem.HSCWHID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HSCWHID"]);
                    oItem.HSPID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HSPID"]);
                    oItem.HSCSPID = ClsPub.isLong(Rs.Tables[0].Rows[i]["HSCSPID"]);
                    oItem.HBatchNo = ClsPub.isStrNull(Rs.Tables[0].Rows[i]["HBatchNo"]);

                    DetailColl.Add(oItem);
                }

                // Success is reported only after both the header and every detail row are loaded.
                sReturn = "显示单据成功！";
                return true;
            }
            catch (System.Exception _Err)
            {
                // Nothing is written here, so there is no rollback. The message is set and the
                // exception rethrown.
                sReturn = _Err.Message;
                throw _Err;
            }
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            // A null value becomes an empty string, and each single quote is doubled so that a
            // quoted SQL literal stays closed, for example it's becomes it''s. Only text fields
            // are passed through it.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        #endregion

        #region 关联关系处理
        /// <summary>
        /// 删除关联关系
        /// </summary>
        /// <param name="sReturn">提示信息</param>
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {
            // The try block is empty, so this override does nothing. The catch only rethrows.
            try
            {
            }
            catch (System.Exception _Err)
            {
                throw _Err;
            }
        }

        /// <summary>
        /// 增加关联关系
        /// </summary>
        /// <param name="sReturn"></param>
        public override void AddNewRelation(ref string sReturn, long lngBillKey)
        {
            // Empty override called at the end of AddBill and ModifyBill before Commit. Code
            // placed here runs inside their transaction and is rolled back with them on failure.
            try
            {
            }
            catch (System.Exception _Err)
            {
                throw _Err;
            }
        }

        #endregion

    }
}
