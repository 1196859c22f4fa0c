/*
 * Loads one saved inspection-tool repair acceptance bill, the header into omodel and its detail
 * lines into DetailColl. The constructor sets the table keys, report title and bill type codes.
 * ShowBill reads the header row by HInterID, then every detail row with the same HInterID. Callers
 * read omodel and DetailColl only after ShowBill returns true. Both objects live on the instance
 * and are reused, so each ShowBill call overwrites the previous bill's data.
 */
using System;
using System.Data;
using DBUtility;
using Pub_Class;
namespace DAL
{
    /// <summary>
    /// 逻辑处理类：检具维修验收
    /// </summary>
    public class ClsSc_CheckToolsRepairCheckBill : DBUtility.ClsXt_BaseBill
    {
        /// <summary>
        /// Header model filled by ShowBill. It is never recreated here, so a field that ShowBill
        /// does not map keeps whatever value an earlier caller left in it.
        /// </summary>
        public Model.ClsSc_CheckToolsRepairCheckBillMain omodel = new Model.ClsSc_CheckToolsRepairCheckBillMain();
        /// <summary>
        /// Detail lines of the bill last shown, one entry per Sc_CheckToolsRepairCheckBillSub row,
        /// in HEntryID order.
        /// </summary>
        public System.Collections.Generic.List<Model.ClsSc_CheckToolsRepairCheckBillSub> DetailColl = new System.Collections.Generic.List<Model.ClsSc_CheckToolsRepairCheckBillSub>();

        public ClsSc_CheckToolsRepairCheckBill()
        {
            // These keys name the same main and detail tables that ShowBill queries. The unused
            // Sub2 to Sub4 keys are left empty because this bill has only one detail table.
            MvarItemKeySub = "Sc_CheckToolsRepairCheckBillSub";
            MvarItemKeySub2 = "";
            MvarItemKeySub3 = "";
            MvarItemKeySub4 = "";
            MvarItemKey = "Sc_CheckToolsRepairCheckBillMain";
            MvarReportTitle = "检具维修验收单";
            // BillType and HBillSubType share one code, so both parts of the bill's type carry the
            // same value.
            BillType = "4115";
            HBillSubType = "4115";
        }

        ~ClsSc_CheckToolsRepairCheckBill()
        {
            // Drops the instance's reference to the detail list when the object is finalized.
            DetailColl = null;
        }

        /// <summary>
        /// 显示单据（全内容）
        /// </summary>
        /// <param name="lngBillKey">单据内码</param>
        /// <param name="sReturn">返回信息</param>
        /// <returns>成功返回真</returns>
        public override bool ShowBill(long lngBillKey, ref string sReturn)
        {
            try
            {
                // The key is a long, so the concatenated text can hold only digits and an optional
                // minus sign. The result is read from Tables[0].
                DataSet ds = oCn.RunProcReturn("Select * from Sc_CheckToolsRepairCheckBillMain Where HInterID=" + lngBillKey, "Sc_CheckToolsRepairCheckBillMain");
                // When no header row exists, the method returns false before touching omodel or
                // DetailColl, so the data of any earlier bill stays in place.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }
                #region 显示数据

                // Only the first returned row is mapped. Text columns are trimmed, and numeric,
                // date and flag columns go through the ClsPub converters.
                omodel.HInterID = ClsPub.isLong(ds.Tables[0].Rows[0]["HInterID"]);
                omodel.HBillNo = ds.Tables[0].Rows[0]["HBillNo"].ToString().Trim();
                omodel.HDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HDate"]);
                omodel.HYear = ClsPub.isLong(ds.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(ds.Tables[0].Rows[0]["HPeriod"]);
                omodel.HCheckItemNowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = ds.Tables[0].Rows[0]["HRemark"].ToString().Trim();
                omodel.HBillStatus = ClsPub.isInt(ds.Tables[0].Rows[0]["HBillStatus"]);
                omodel.HBillType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(ds.Tables[0].Rows[0]["HBillSubType"]);
                omodel.HMaker = ds.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = ds.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();
                omodel.HUpDateDate = ds.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = ds.Tables[0].Rows[0]["HUpDater"].ToString().Trim();
                omodel.HBackDate = ds.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = ds.Tables[0].Rows[0]["HBacker"].ToString().Trim();
                omodel.HCheckDate = ds.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = ds.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HCloseDate = ds.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = ds.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HDeleteDate = ds.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = ds.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();
                omodel.HCheckToolsID = ClsPub.isLong(ds.Tables[0].Rows[0]["HCheckToolsID"]);
                omodel.HCheckBeginDate = ClsPub.isDate(ds.Tables[0].Rows[0]["HCheckBeginDate"]);
                omodel.HCheckResult = ds.Tables[0].Rows[0]["HCheckResult"].ToString().Trim();
                omodel.HEmpID = ClsPub.isLong(ds.Tables[0].Rows[0]["HEmpID"]);
                omodel.HManagerID = ClsPub.isLong(ds.Tables[0].Rows[0]["HManagerID"]);
                omodel.HDeptID = ClsPub.isLong(ds.Tables[0].Rows[0]["HDeptID"]);
                omodel.HExplanation = ds.Tables[0].Rows[0]["HExplanation"].ToString().Trim();
                omodel.HInnerBillNo = ds.Tables[0].Rows[0]["HInnerBillNo"].ToString().Trim();
                #endregion
                #region 显示明细数据
                // Sorting by HEntryID makes list order follow entry order. For example, stored
                // entries 3, 1, 2 become DetailColl[0..2] = entries 1, 2, 3.
                DataSet ds2 = oCn.RunProcReturn("Select * from Sc_CheckToolsRepairCheckBillSub Where HInterID=" + lngBillKey + " order by HEntryID ", "Sc_CheckToolsRepairCheckBillSub");
                // The list is cleared before the loop so lines from a previously shown bill don't
                // stay mixed in. A header with no detail rows gives an empty list and still
                // returns true.
                DetailColl.Clear();
                for (int i = 0; i < ds2.Tables[0].Rows.Count; i++)
                {

                    Model.ClsSc_CheckToolsRepairCheckBillSub od = new Model.ClsSc_CheckToolsRepairCheckBillSub();

                    od.HInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HInterID"]);
                    od.HEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HEntryID"]);
                    od.HSourceInterID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSourceInterID"]);
                    od.HSourceEntryID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HSourceEntryID"]);
                    od.HSourceBillType = ds2.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    od.HSourceBillNo = ds2.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    od.HRelationQty = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HRelationQty"]);
                    od.HRelationMoney = ClsPub.isDoule(ds2.Tables[0].Rows[i]["HRelationMoney"]);
                    od.HCloseMan = ClsPub.isStrNull(ds2.Tables[0].Rows[i]["HCloseMan"]);
                    od.HCloseType = ClsPub.isBool(ds2.Tables[0].Rows[i]["HCloseType"]);
                    od.HEntryCloseDate = ClsPub.isDate(ds2.Tables[0].Rows[i]["HEntryCloseDate"]);
                    od.HRemark = ds2.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    od.HRepairCheckID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HRepairCheckID"]);
                    od.HRepairCheckContent = ds2.Tables[0].Rows[i]["HRepairCheckContent"].ToString().Trim();
                    od.HManagerID = ClsPub.isLong(ds2.Tables[0].Rows[i]["HManagerID"]);
                    DetailColl.Add(od);
                }

                #endregion

                sReturn = "显示单据成功！";
                return true;
            }
            catch (Exception error)
            {
                // sReturn is set before the rethrow, so a caller holding the ref string still gets
                // the message. If mapping fails partway, omodel may already be partly overwritten.
                sReturn = error.Message;
                throw error;
            }
        }

    }
}
