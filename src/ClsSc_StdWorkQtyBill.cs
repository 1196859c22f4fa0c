/*
 * Saves and loads header-only bill records in Sc_StdWorkQtyBillMain that hold cycle, output and
 * standard quantity values against a material, source and group. It also looks up the latest
 * matching row from the h_v_Sc_StdWorkQtyBill view. AddBill and ModifyBill build INSERT and UPDATE
 * text from the shared omodel inside a transaction on oCn, and ShowBill fills omodel back from the
 * stored row. AddBill_PDA inserts a row whose key the caller has already set, then runs the
 * h_p_Sc_StdWorkQtyBill_Check procedure in the same transaction. Each writer commits on success,
 * and on any exception it rolls back and rethrows, so the statements of one call are kept or
 * dropped together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Pub_Class;
namespace DAL
{
    public class ClsSc_StdWorkQtyBill : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header fields shared by every method: AddBill, AddBill_PDA and ModifyBill read it, and
        /// ShowBill overwrites it.
        /// </summary>
        public Model.ClsSc_StdWorkQtyBillMain omodel = new Model.ClsSc_StdWorkQtyBillMain();
        public List<Model.ClsSc_StdWorkQtyBillSub> DetailColl = new List<Model.ClsSc_StdWorkQtyBillSub>();
        public ClsSc_StdWorkQtyBill()
        {
            MvarItemKeySub = "Sc_StdWorkQtyBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_StdWorkQtyBillMain";
            MvarReportTitle = "模具产能表";
            // HBillSubType is not assigned here, so AddBill and AddBill_PDA write whatever value
            // the base class holds.
            BillType = "3736";
        }
        ~ClsSc_StdWorkQtyBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal. Null becomes an empty string and each
        /// apostrophe is doubled, so a remark it's is written as it''s and stays one literal.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        public override bool ModifyBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // The update and DeleteRelation share one transaction, so an exception from either
                // one rolls both back.
                oCn.BeginTran();
                // Text fields are passed through SqlText, while numbers and HDate are appended as
                // their ToString forms. HUpDater is always the current user and HUpDateDate the
                // server time, and HMaker and HMakeDate are left unchanged.
                oCn.RunProc("UpDate Sc_StdWorkQtyBillMain set " +
                    "   HBillNo='" + SqlText(omodel.HBillNo) + "',HDate='" +
                    omodel.HDate + "',HYear='" + omodel.HYear.ToString() + "',HPeriod='" + omodel.HPeriod.ToString()
                    + "',HRemark='" + SqlText(omodel.HRemark) + "',HUpDater='" + SqlText(ClsPub.CurUserName) + "',HUpDateDate=getdate(),HICMOInterID=" + omodel.HICMOInterID.ToString() +
                    ",HICMOBillNo='" + SqlText(omodel.HICMOBillNo) + "',HCycle=" + omodel.HCycle.ToString() + ",HOutput=" + omodel.HOutput.ToString() +
                    ",HStdQty=" + omodel.HStdQty.ToString() + ",HSourceID=" + omodel.HSourceID.ToString() + ",HGroupID=" + omodel.HGroupID.ToString() +
                    ",HMaterID=" + omodel.HMaterID.ToString() +
                    "" + " where HInterID=" + lngBillKey.ToString());

                // Called after the update but before Commit, with the same bill key. Any message
                // it puts in sReturn is replaced by the success text on the next line.
                DeleteRelation(ref sReturn, lngBillKey);
                sReturn = "修改单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }
        public override bool AddBill(ref string sReturn)
        {
            try
            {
                // The key comes from ClsPub.CreateBillID for BillType before the transaction
                // begins. It is stored in omodel, so both the insert and the caller use the same
                // value.
                omodel.HInterID = ClsPub.CreateBillID(BillType, ref ClsPub.sExeReturnInfo);
                oCn.BeginTran();
                // HMaker is the current user and HMakeDate the server time. HBillType is taken
                // from the class field BillType, not from omodel.
                oCn.RunProc("Insert Into Sc_StdWorkQtyBillMain " +
                      "   (HBillType,HBillSubType,HInterID,HBillNo,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark"
                      + ",HICMOInterID,HICMOBillNo,HCycle,HOutput,HStdQty,HSourceID,HGroupID,HMaterID"
                      + ")" +
                    "  values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "','" +
                    omodel.HDate + "','" + SqlText(ClsPub.CurUserName) + "',getdate(), " + omodel.HYear.ToString()
                    + "," + omodel.HPeriod.ToString() + ",'" + SqlText(omodel.HRemark) + "'," + omodel.HICMOInterID.ToString() + ",'" + SqlText(omodel.HICMOBillNo) + "', " + omodel.HCycle.ToString() +
                    "," + omodel.HOutput.ToString() +
                    "," + omodel.HStdQty.ToString() + "," + omodel.HSourceID.ToString() + "," + omodel.HGroupID.ToString() + "," + omodel.HMaterID.ToString() +
                    ") ");

                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // Only the header table is read; no detail table is queried.
                DataSet oDataSet = oCn.RunProcReturn("Select * from Sc_StdWorkQtyBillMain Where HInterID=" + lngBillKey.ToString(), "Sc_StdWorkQtyBillMain");
                // A missing bill returns false with a message and leaves omodel as it was.
                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                omodel.HInterID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = oDataSet.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(oDataSet.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = oDataSet.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(oDataSet.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(oDataSet.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(oDataSet.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = oDataSet.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = oDataSet.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = oDataSet.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = oDataSet.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = oDataSet.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = oDataSet.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = oDataSet.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = oDataSet.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = oDataSet.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = oDataSet.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();

                omodel.HDeleteDate = oDataSet.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = oDataSet.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                omodel.HICMOInterID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HICMOInterID"]);
                omodel.HICMOBillNo = ClsPub.isStrNull(oDataSet.Tables[0].Rows[0]["HICMOBillNo"]);
                // HCycle, HOutput and HStdQty are read as single-precision values; these are the
                // same fields that AddBill writes with ToString.
                omodel.HCycle = ClsPub.isSingle(oDataSet.Tables[0].Rows[0]["HCycle"]);
                omodel.HOutput = ClsPub.isSingle(oDataSet.Tables[0].Rows[0]["HOutput"]);
                omodel.HStdQty = ClsPub.isSingle(oDataSet.Tables[0].Rows[0]["HStdQty"]);
                omodel.HSourceID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HSourceID"]);
                omodel.HGroupID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HGroupID"]);
                omodel.HMaterID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HMaterID"]);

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
        /// 写入PDA数据
        /// </summary>
        /// <param name="sReturn"></param>
        /// <returns></returns>
        public bool AddBill_PDA(ref string sReturn)
        {
            try
            {
                // Unlike AddBill, no key is generated here, so omodel.HInterID must already be set
                // by the caller. HMaker also comes from omodel instead of the current user.
                oCn.BeginTran();
                // The stored HDate is the server time from getdate(), not omodel.HDate.
                oCn.RunProc("Insert Into Sc_StdWorkQtyBillMain " +
                     "(HBillType,HBillSubType,HInterID,HBillNo,HDate,HMaker,HMakeDate,HYear,HPeriod,HRemark"
                     + ",HICMOInterID,HICMOBillNo,HCycle,HOutput,HStdQty,HSourceID,HGroupID,HMaterID"
                     + ")" +
                   "  values('" + BillType + "','" + HBillSubType + "'," + omodel.HInterID.ToString() + ",'" + SqlText(omodel.HBillNo) + "',getdate(),'" +
                   SqlText(omodel.HMaker) + "',getdate(), " + omodel.HYear.ToString()
                   + "," + omodel.HPeriod.ToString() + ",'" + SqlText(omodel.HRemark) + "'," + omodel.HICMOInterID.ToString() + ",'" + SqlText(omodel.HICMOBillNo) + "', " + omodel.HCycle.ToString() +
                   "," + omodel.HOutput.ToString() +
                   "," + omodel.HStdQty.ToString() + "," + omodel.HSourceID.ToString() + "," + omodel.HGroupID.ToString() + "," + omodel.HMaterID.ToString() +
                   ") ");

                // The check procedure runs right after the insert in the same transaction. It
                // receives the new key, the maker, HICMOBillNo, HSourceID, HGroupID and
                // omodel.HDate, so if it raises an error the inserted row is rolled back too.
                oCn.RunProc("EXEC h_p_Sc_StdWorkQtyBill_Check " +
                   omodel.HInterID.ToString() + ",'" + SqlText(omodel.HMaker) + "','" + SqlText(omodel.HICMOBillNo) + "'," + omodel.HSourceID.ToString() +
                   "," + omodel.HGroupID.ToString() + ",'" + omodel.HDate + "'");

                sReturn = "新增单据成功！";
                oCn.Commit();
                return true;
            }
            catch (Exception err)
            {
                sReturn = err.Message;
                oCn.RollBack();
                throw err;
            }
        }

        /// <summary>
        /// 返回模具对应的工序，产出信息
        /// </summary>
        public DataSet GetInfoByHMaterID(Int64 HMaterID, string sWhere)
        {
            try
            {
                // sWhere is inserted verbatim between the ID test and the order by clause, so it
                // is expected to be empty or an extra condition beginning with and. Using top 1
                // with order by hmainid desc returns only the row with the highest hmainid; for
                // example, out of hmainid 17 and 42, only 42 comes back.
                DataSet oDataSet = oCn.RunProcReturn("Select top 1 * from h_v_Sc_StdWorkQtyBill Where HMaterID=" + HMaterID.ToString() + sWhere + "order by hmainid desc", "h_v_Sc_StdWorkQtyBill", ref ClsPub.sExeReturnInfo);
                // No match gives null rather than an empty DataSet, so callers must check for null
                // before reading Tables[0].
                if (oDataSet.Tables[0].Rows.Count == 0) return null;
                return oDataSet;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// 返回任务单对应的工序，产出信息
        /// </summary>
        public DataSet GetInfoByHICMOInterID(Int64 HICMOInterID, string sWhere)
        {
            try
            {
                // Same lookup as GetInfoByHMaterID but filtered on HICMOInterID, and the same
                // sWhere and null rules apply.
                DataSet oDataSet = oCn.RunProcReturn("Select top 1 * from h_v_Sc_StdWorkQtyBill Where HICMOInterID=" + HICMOInterID.ToString() + sWhere + "order by hmainid desc", "h_v_Sc_StdWorkQtyBill", ref ClsPub.sExeReturnInfo);
                if (oDataSet.Tables[0].Rows.Count == 0) return null;
                return oDataSet;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
