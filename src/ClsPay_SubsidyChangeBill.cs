/*
 * Loads one subsidy change bill, its header and its detail lines, from the database into in-memory
 * objects. The constructor points the shared bill base class at the Pay_SubsidyChangeBillMain and
 * Pay_SubsidyChangeBillSub tables and sets the bill type. ShowBill then fills omodel from the
 * header row keyed by HInterID and rebuilds DetailColl from that bill's detail rows. Callers read
 * omodel and DetailColl after a successful ShowBill, and both are reused between calls rather than
 * recreated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Pub_Class;
namespace DAL
{
    public class ClsPay_SubsidyChangeBill : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header of the bill most recently loaded by ShowBill. The same instance is overwritten
        /// field by field on each load, so any model field that ShowBill does not assign keeps its
        /// earlier value.
        /// </summary>
        public Model.ClsPay_SubsidyChangeBillMain omodel = new Model.ClsPay_SubsidyChangeBillMain();
        /// <summary>
        /// Detail lines of the loaded bill, in HEntryID order. After a successful load it holds
        /// only that bill's lines, because ShowBill clears it before refilling.
        /// </summary>
        public List<Model.ClsPay_SubsidyChangeBillSub> DetailColl = new List<Model.ClsPay_SubsidyChangeBillSub>();
        public ClsPay_SubsidyChangeBill()
        {
            // Table names and the report title that the base class reads. Only one detail table is
            // named here; the other three detail keys are blank.
            MvarItemKeySub = "Pay_SubsidyChangeBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Pay_SubsidyChangeBillMain";
            MvarReportTitle = "补助调整单";
            // BillType and HBillSubType carry the same code for this bill.
            BillType = "2234";
            HBillSubType = "2234";
        }
        ~ClsPay_SubsidyChangeBill()
        {
            DetailColl = null;
        }
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            try
            {
                // The key is numeric, so it is concatenated straight into the query. Only the
                // first returned row is read.
                DataSet oDataSet = oCn.RunProcReturn("Select * from Pay_SubsidyChangeBillMain Where HInterID=" + lngBillKey.ToString(), "Pay_SubsidyChangeBillMain");
                // A missing bill is reported through the return value and sReturn, not through an
                // exception.
                if (oDataSet.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                // Each column goes through a ClsPub converter that matches the model field's type.
                // Text columns use ToString().Trim() instead, so a DBNull text column becomes an
                // empty string.
                omodel.HYear = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(oDataSet.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(oDataSet.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(oDataSet.Tables[0].Rows[0]["HDate"]);
                omodel.HBillNo = oDataSet.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(oDataSet.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(oDataSet.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = oDataSet.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                // Audit dates such as HBackDate are kept as trimmed text rather than converted,
                // unlike HDate.
                omodel.HBackDate = oDataSet.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = oDataSet.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = oDataSet.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = oDataSet.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = oDataSet.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = oDataSet.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = oDataSet.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = oDataSet.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = oDataSet.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = oDataSet.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(oDataSet.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = oDataSet.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = oDataSet.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();

                omodel.HChangeReason = ClsPub.isStrNull(oDataSet.Tables[0].Rows[0]["HChangeReason"]);
                omodel.HAddFlag = ClsPub.isStrNull(oDataSet.Tables[0].Rows[0]["HAddFlag"]);
                omodel.HMoney = ClsPub.isDoule(oDataSet.Tables[0].Rows[0]["HMoney"]);
                omodel.HDiscount = ClsPub.isDoule(oDataSet.Tables[0].Rows[0]["HDiscount"]);
                omodel.HCash = ClsPub.isDoule(oDataSet.Tables[0].Rows[0]["HCash"]);
                omodel.HWriteFlag = ClsPub.isBool(oDataSet.Tables[0].Rows[0]["HWriteFlag"]);
                // Detail rows are fetched only after the header was found, and they are ordered by
                // HEntryID.
                DataSet oDataSet1 = oCn.RunProcReturn("Select * from Pay_SubsidyChangeBillSub Where HInterID=" + lngBillKey.ToString() + " order by HEntryID ", "Pay_SubsidyChangeBillSub");
                // The list is cleared here rather than at the start of the method, so a failed
                // header lookup leaves the previous lines in place.
                DetailColl.Clear();
                for (int I = 0; I < oDataSet1.Tables[0].Rows.Count; I++)
                {
                    // One new model object is created per row. A bill with no detail rows leaves
                    // DetailColl empty and still returns true.
                    Model.ClsPay_SubsidyChangeBillSub oItem = new Model.ClsPay_SubsidyChangeBillSub();
                    oItem.HInterID = ClsPub.isLong(oDataSet1.Tables[0].Rows[I]["HInterID"]);
                    oItem.HEntryID = ClsPub.isLong(oDataSet1.Tables[0].Rows[I]["HEntryID"]);
                    oItem.HSourceInterID = ClsPub.isLong(oDataSet1.Tables[0].Rows[I]["HSourceInterID"]);
                    oItem.HSourceEntryID = ClsPub.isLong(oDataSet1.Tables[0].Rows[I]["HSourceEntryID"]);
                    oItem.HSourceBillType = oDataSet1.Tables[0].Rows[I]["HSourceBillType"].ToString().Trim();
                    oItem.HSourceBillNo = oDataSet1.Tables[0].Rows[I]["HSourceBillNo"].ToString().Trim();
                    oItem.HRelationQty = ClsPub.isDoule(oDataSet1.Tables[0].Rows[I]["HRelationQty"]);
                    oItem.HRelationMoney = ClsPub.isDoule(oDataSet1.Tables[0].Rows[I]["HRelationMoney"]);
                    oItem.HCloseMan = ClsPub.isStrNull(oDataSet1.Tables[0].Rows[I]["HCloseMan"]);
                    oItem.HCloseType = ClsPub.isBool(oDataSet1.Tables[0].Rows[I]["HCloseType"]);
                    oItem.HEntryCloseDate = ClsPub.isDate(oDataSet1.Tables[0].Rows[I]["HEntryCloseDate"]);
                    oItem.HRemark = oDataSet1.Tables[0].Rows[I]["HRemark"].ToString().Trim();
                    DetailColl.Add(oItem);
                }
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception err)
            {
                // On any database or conversion error, sReturn receives the message and the
                // exception is still rethrown. Callers must therefore catch it as well as check
                // the return value.
                sReturn = err.Message;
                throw err;
            }
        }
    }
}
