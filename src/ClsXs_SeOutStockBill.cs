/*
 * Loads a notice bill from Xs_SeOutStockBillMain and Xs_SeOutStockBillSub and keeps its links to
 * sales orders in step, building on the shared bill base class and its connection oCn. ShowBill
 * fills the public omodel header and the DetailColl lines from the rows with a given HInterID. The
 * two relation overrides pass the bill key to stored procedures: one adds the notice's effect on
 * its sales orders, the other removes it. BackPrintQty raises the stored print count directly in
 * the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pub_Class;
using System.Windows.Forms;



namespace DAL
{
    /// <summary>
    /// Holds one notice's state between calls: omodel for the header and DetailColl for its lines.
    /// Both are overwritten by ShowBill when the header is found.
    /// </summary>
    public class ClsXs_SeOutStockBill : DBUtility.ClsXt_BaseBill
    {
        public Model.ClsXs_SeOutStockBillMain omodel = new Model.ClsXs_SeOutStockBillMain();
        /// <summary>
        /// Rebuilt by ShowBill, which clears it and then adds one entry for each detail row.
        /// </summary>
        public List<Model.ClsXs_SeOutStockBillSub> DetailColl = new List<Model.ClsXs_SeOutStockBillSub>();

        public ClsXs_SeOutStockBill()
            : base()
        {
            // Header and detail table names used by the base class.
            this.MvarItemKeySub = "Xs_SeOutStockBillSub";
            // The extra detail slots are set to empty strings. BillType and HBillSubType are both
            // 1402.
            this.MvarItemKeySub2 = "";
            this.MvarItemKeySub3 = "";
            this.MvarItemKeySub4 = "";
            this.MvarItemKey = "Xs_SeOutStockBillMain";
            this.MvarReportTitle = "发货通知单";
            this.BillType = "1402";
            this.HBillSubType = "1402";
        }
        /// <summary>
        /// On finalization this only drops the reference to the line list.
        /// </summary>
        ~ClsXs_SeOutStockBill()
        {
            DetailColl = null;
        }

        /// <summary>
        /// 删除关系类（如销售订单修改发货单关系, 此处从发货订单中取得销售订单ID及发货订单ID,再调用存储过程进行更新）
        /// </summary>
        public override void DeleteRelation(ref string sReturn, long lngBillKey)
        {
            // Calls the stored procedure that undoes this notice's effect on its sales orders. The
            // base DeleteBill runs it while the old lines still exist.
            try
            {
                // The key is formatted with ToString and placed unquoted after the procedure name.
                // sReturn is never set here, and any error goes straight back to the caller.
                this.oCn.RunProc("exec h_p_Xs_UpDateSeOrderRelation_Del " + lngBillKey.ToString());

            }
            catch (Exception err)
            {
                throw err;
            }
        }
        /// <summary>
        /// 增加关系类
        /// </summary>
        public override void AddNewRelation(ref string sReturn, long lngBillKey)
        {
            // Counterpart of DeleteRelation: it calls the _Add procedure with the bill key in the
            // same way, leaves sReturn untouched and rethrows errors.
            try
            {
                this.oCn.RunProc("exec h_p_Xs_UpDateSeOrderRelation_Add " + lngBillKey.ToString());

            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// 显示单据
        /// </summary>
        public override bool ShowBill(Int64 lngBillKey, ref string sReturn)
        {
            // Reads the header into omodel first, then the detail rows into DetailColl. When the
            // header is missing it returns false before DetailColl is touched, so lines from an
            // earlier call stay in the list.
            try
            {
                DataSet mySet;
                mySet = oCn.RunProcReturn("Select * from Xs_SeOutStockBillMain Where HInterID=" + lngBillKey.ToString(), "Xs_SeOutStockBillMain");
                if (mySet.Tables[0].Rows.Count == 0)
                {
                    sReturn = "单据未找到！";
                    return false;
                }

                // Each column goes through a ClsPub converter: isLong for IDs, isBool for
                // HCloseType and HDFflag, isSingle for HExRate and isDoule for HConveyMoney. The
                // audit names and dates stay as trimmed strings.
                omodel.HYear = ClsPub.isLong(mySet.Tables[0].Rows[0]["HYear"]);
                omodel.HPeriod = ClsPub.isLong(mySet.Tables[0].Rows[0]["HPeriod"]);
                omodel.HBillType = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HBillType"]);
                omodel.HBillSubType = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HBillSubType"]);

                omodel.HInterID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HInterID"]);
                omodel.HDate = ClsPub.isDate(mySet.Tables[0].Rows[0]["HDate"]);

                omodel.HBillNo = mySet.Tables[0].Rows[0]["HBillNo"].ToString().Trim();

                omodel.HBillStatus = ClsPub.isInt(mySet.Tables[0].Rows[0]["HBillStatus"]);

                omodel.HCheckItemNowID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HCheckItemNowID"]);
                omodel.HCheckItemNextID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HCheckItemNextID"]);
                omodel.HCheckFlowID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HCheckFlowID"]);
                omodel.HRemark = mySet.Tables[0].Rows[0]["HRemark"].ToString().Trim();

                omodel.HBackDate = mySet.Tables[0].Rows[0]["HBackDate"].ToString().Trim();
                omodel.HBacker = mySet.Tables[0].Rows[0]["HBacker"].ToString().Trim();

                omodel.HCheckDate = mySet.Tables[0].Rows[0]["HCheckDate"].ToString().Trim();
                omodel.HChecker = mySet.Tables[0].Rows[0]["HChecker"].ToString().Trim();
                omodel.HMaker = mySet.Tables[0].Rows[0]["HMaker"].ToString().Trim();
                omodel.HMakeDate = mySet.Tables[0].Rows[0]["HMakeDate"].ToString().Trim();

                omodel.HUpDateDate = mySet.Tables[0].Rows[0]["HUpDateDate"].ToString().Trim();
                omodel.HUpDater = mySet.Tables[0].Rows[0]["HUpDater"].ToString().Trim();

                omodel.HCloseDate = mySet.Tables[0].Rows[0]["HCloseDate"].ToString().Trim();
                omodel.HCloseMan = mySet.Tables[0].Rows[0]["HCloseMan"].ToString().Trim();
                omodel.HCloseType = ClsPub.isBool(mySet.Tables[0].Rows[0]["HCloseType"]);
                omodel.HDeleteDate = mySet.Tables[0].Rows[0]["HDeleteDate"].ToString().Trim();
                omodel.HDeleteMan = mySet.Tables[0].Rows[0]["HDeleteMan"].ToString().Trim();


                omodel.HAddress = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HAddress"]);

                omodel.HSSID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HSSID"]);
                omodel.HCusID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HCusID"]);
                omodel.HWHID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HWHID"]);
                omodel.HCurID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HCurID"]);
                omodel.HExRate = ClsPub.isSingle(mySet.Tables[0].Rows[0]["HExRate"]);
                omodel.HEmpID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HEmpID"]);
                omodel.HManagerID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HManagerID"]);
                omodel.HDeptID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HDeptID"]);
                omodel.HExplanation = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HExplanation"]);

                omodel.HInnerBillNo = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HInnerBillNo"]);

                omodel.HLinkMan = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HLinkMan"]);
                omodel.HLinkPhone = ClsPub.isStrNull(mySet.Tables[0].Rows[0]["HLinkPhone"]);
                omodel.HDFflag = ClsPub.isBool(mySet.Tables[0].Rows[0]["HDFflag"]);
                omodel.HConveyCompID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HConveyCompID"]);
                omodel.HConveyTypeID = ClsPub.isLong(mySet.Tables[0].Rows[0]["HConveyTypeID"]);
                omodel.HConveyMoney = ClsPub.isDoule(mySet.Tables[0].Rows[0]["HConveyMoney"]);



                DataSet mySub;
                // Lines are selected by HInterID only, with no ORDER BY, so DetailColl follows
                // whatever order the database returns.
                mySub = oCn.RunProcReturn("Select * from Xs_SeOutStockBillSub Where HInterID=" + lngBillKey.ToString(), "Xs_SeOutStockBillSub");
                // Clearing first keeps repeated ShowBill calls from piling up lines from earlier
                // bills.
                DetailColl.Clear();
                for (int i = 0; i < mySub.Tables[0].Rows.Count; i++)
                {
                    // A new model object for each row, so every list entry is a separate instance.
                    Model.ClsXs_SeOutStockBillSub oSub_M = new Model.ClsXs_SeOutStockBillSub();

                    oSub_M.HInterID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HInterID"]);
                    oSub_M.HEntryID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HEntryID"]);
                    // The HSource fields record the bill and line each notice line came from,
                    // apart from the sales order link read further down.
                    oSub_M.HSourceInterID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HSourceInterID"]);
                    oSub_M.HSourceEntryID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HSourceEntryID"]);
                    oSub_M.HSourceBillType = mySub.Tables[0].Rows[i]["HSourceBillType"].ToString().Trim();
                    oSub_M.HSourceBillNo = mySub.Tables[0].Rows[i]["HSourceBillNo"].ToString().Trim();
                    oSub_M.HRelationQty = ClsPub.isDoule(mySub.Tables[0].Rows[i]["HRelationQty"]);
                    oSub_M.HRelationMoney = ClsPub.isDoule(mySub.Tables[0].Rows[i]["HRelationMoney"]);

                    oSub_M.HCloseMan = ClsPub.isStrNull(mySub.Tables[0].Rows[i]["HCloseMan"]);
                    oSub_M.HCloseType = ClsPub.isBool(mySub.Tables[0].Rows[i]["HCloseType"]);
                    // HEntryCloseDate goes through isDate, unlike the header's HCloseDate, which
                    // stays a string.
                    oSub_M.HEntryCloseDate = ClsPub.isDate(mySub.Tables[0].Rows[i]["HEntryCloseDate"]);

                    oSub_M.HRemark = mySub.Tables[0].Rows[i]["HRemark"].ToString().Trim();
                    oSub_M.HMaterID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HMaterID"]);
                    oSub_M.HUnitID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HUnitID"]);
                    oSub_M.HQty = ClsPub.isDoule(mySub.Tables[0].Rows[i]["HQty"]);
                    oSub_M.HPrice = ClsPub.isDoule(mySub.Tables[0].Rows[i]["HPrice"]);
                    oSub_M.HMoney = ClsPub.isDoule(mySub.Tables[0].Rows[i]["HMoney"]);
                    oSub_M.HWHID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HWHID"]);

                    // The sales order ID and entry on each line are what the relation
                    // stored procedures use to find the order lines to update.
                    oSub_M.HSeOrderInterID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HSeOrderInterID"]);
                    oSub_M.HSeOrderEntryID = ClsPub.isLong(mySub.Tables[0].Rows[i]["HSeOrderEntryID"]);
                    oSub_M.HSeOrderBillNo = ClsPub.isStrNull(mySub.Tables[0].Rows[i]["HSeOrderBillNo"]);

                    DetailColl.Add(oSub_M);
                }

                // On success a success message is returned; any exception instead sets sReturn to
                // its text and is rethrown.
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
        /// 发货通知单打印次数反写
        /// </summary>
        public void BackPrintQty(long sInterID)
        {
            // Adds one to the stored print count in a single statement, so 2 becomes 3.
            // omodel.HPrintQty is not changed, and under SQL arithmetic a NULL count stays NULL.
            this.oCn.RunProc("update Xs_SeOutStockBillMain set HPrintQty=HPrintQty + 1 Where HInterID= " + sInterID.ToString());
        }
    }
}
