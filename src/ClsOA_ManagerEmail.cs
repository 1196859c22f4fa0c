/*
 * Loads one manager-mailbox bill, a header row from OA_ManagerEmailMain plus its entry rows from
 * OA_ManagerEmailSub, into omodel and DetailColl. ShowBill does this in two queries keyed by the
 * same HInterID. The header query runs first, and a missing header stops the load before any
 * entries are read. The header fields are written onto the existing omodel instance. DetailColl is
 * cleared and refilled in HEntryID order, so after a true return both members describe the same
 * bill. The constructor fixes the table keys and the bill type that the base bill class relies on.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using SQLHelper;
using DBUtility;
using Model;
using Pub_Class;
using Pub_Control;


namespace DAL
{
    /// <summary>
    /// 表:OA_ManagerEmailSub 
    /// 功能:OA办公  表:总经理信箱 存储过程 
    /// </summary>
    public class ClsOA_ManagerEmail : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// ShowBill overwrites these fields in place without creating a new instance, so the object
        /// reference stays the same across loads.
        /// </summary>
        public ClsOA_ManagerEmailMain omodel = new ClsOA_ManagerEmailMain();
        /// <summary>
        /// This holds the entry rows of the last bill shown, in HEntryID order.
        /// </summary>
        public System.Collections.Generic.List<ClsOA_ManagerEmailSub> DetailColl = new System.Collections.Generic.List<ClsOA_ManagerEmailSub>();
        public ClsOA_ManagerEmail()
        {
            // Only the first sub-table key is set, and the other three stay empty.
            MvarItemKeySub = "OA_ManagerEmailSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "OA_ManagerEmailMain";
            MvarReportTitle = "总经理信箱";
            // BillType and HBillSubType carry the same code for this bill.
            BillType = "4516";
            HBillSubType = "4516";
        }

        /// <summary>
        /// The finalizer only drops the reference to the entry list.
        /// </summary>
        ~ClsOA_ManagerEmail()
        {
            DetailColl = null;
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The key is a long written straight into the query, so the text is only digits
                // with an optional minus sign.
                DataSet DS = oCn.RunProcReturn("Select * from OA_ManagerEmailMain"
                                                  + " Where HInterID=" + lngBillKey.ToString()
                                                  , "OA_ManagerEmailMain");
                // When the header is not found, the method returns false before the entries query
                // runs, and omodel and DetailColl keep their previous contents.
                if (DS.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                // Numeric, date and flag columns go through the ClsPub converters. The audit
                // columns further down are kept as trimmed text, so a DBNull there becomes "".
                omodel.HYear = ClsPub.isLong(DS.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(DS.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HInterID = ClsPub.isLong(DS.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(DS.Tables[0].Rows[0]["HDate"]);
                omodel.HBillNo = DS.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(DS.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HCheckItemNowID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(DS.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = DS.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBackDate = DS.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = DS.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = DS.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = DS.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = DS.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = DS.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = DS.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = DS.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HCloseDate = DS.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = DS.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(DS.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = DS.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = DS.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HPhone = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HPhone"]);
                omodel.HContext = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HContext"]);
                omodel.HDescription = ClsPub.isStrNull(DS.Tables[0].Rows[0]["HDescription"]);

                // Entries are matched on the same HInterID as the header and sorted by HEntryID,
                // which fixes their order in DetailColl.
                DataSet DS_Sub = oCn.RunProcReturn("Select * from OA_ManagerEmailSub  "
                                                + " Where HInterID=" + lngBillKey.ToString()
                                                + " order by HEntryID ", "OA_ManagerEmailSub");
                // Clearing first means that repeated calls do not pile up entries from earlier
                // bills.
                DetailColl.Clear();
                // A bill with no entries leaves DetailColl empty and still returns true.
                for (int j = 0; j < DS_Sub.Tables[0].Rows.Count; j++)
                {
                    ClsOA_ManagerEmailSub omodel_Sub = new ClsOA_ManagerEmailSub();
                    omodel_Sub.HInterID = ClsPub.isLong(DS_Sub.Tables[0].Rows[j]["HInterID"]);
                    omodel_Sub.HEntryID = ClsPub.isLong(DS_Sub.Tables[0].Rows[j]["HEntryID"]);
                    omodel_Sub.HSourceInterID = ClsPub.isLong(DS_Sub.Tables[0].Rows[j]["HSourceInterID"]);
                    omodel_Sub.HSourceEntryID = ClsPub.isLong(DS_Sub.Tables[0].Rows[j]["HSourceEntryID"]);
                    omodel_Sub.HSourceBillType = DS_Sub.Tables[0].Rows[j]["HSourceBillType"].ToString().Trim();
                    omodel_Sub.HSourceBillNo = DS_Sub.Tables[0].Rows[j]["HSourceBillNo"].ToString().Trim();
                    // HRelationQty and HRelationMoney are read through isDoule, spelled as it
                    // stands in ClsPub.
                    omodel_Sub.HRelationQty = ClsPub.isDoule(DS_Sub.Tables[0].Rows[j]["HRelationQty"]);
                    omodel_Sub.HRelationMoney = ClsPub.isDoule(DS_Sub.Tables[0].Rows[j]["HRelationMoney"]);
                    omodel_Sub.HCloseMan = ClsPub.isStrNull(DS_Sub.Tables[0].Rows[j]["HCloseMan"]);
                    omodel_Sub.HCloseType = ClsPub.isBool(DS_Sub.Tables[0].Rows[j]["HCloseType"]);
                    omodel_Sub.HEntryCloseDate = ClsPub.isDate(DS_Sub.Tables[0].Rows[j]["HEntryCloseDate"]);
                    omodel_Sub.HRemark = DS_Sub.Tables[0].Rows[j]["HRemark"].ToString().Trim();
                    DetailColl.Add(omodel_Sub);
                }
                // sReturn carries a message on every exit: not found, shown, or the exception
                // text.
                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception ex)
            {
                // The message is placed in sReturn before the exception is rethrown, but a caller
                // only sees it if it catches the exception.
                sReturn = ex.Message;
                throw ex;
            }
        }
    }

}
