/*
 * Runs add, show, modify and delete, plus bill-specific operations, for several office, pay and
 * sales bills against a database that TestDb resets before each test. Saves are checked by reading
 * the rows back through a fresh bill object, so every field must survive the round trip. The
 * current user name set in the constructor is what the bills record as maker, checker or updater.
 * Bills that are only shown and deleted are seeded by SetUpBill and checked through AssertDeleted,
 * which works on the shared base bill type.
 */
using System;
using System.Linq;
using Pub_Class;
using Xunit;

namespace DAL.Tests
{
    public class OfficeBillTests
    {
        public OfficeBillTests()
        {
            TestDb.Reset();
            // The current user name is global state in ClsPub; setting it gives every save a known
            // maker.
            ClsPub.CurUserName = "张三";
        }

        static Model.ClsCB_ChangeMoneyBillSub CBLine(long lngEntry, double dQty)
        {
            // The material ID is 100 plus the entry ID, so the lines differ.
            return new Model.ClsCB_ChangeMoneyBillSub { HEntryID = lngEntry, HQty = dQty, HMaterID = 100 + lngEntry };
        }

        /// <summary>
        /// Adds a bill with two lines, quantities 3 and 5; AddBill fills in HInterID and HBillNo on
        /// the model.
        /// </summary>
        static ClsCB_ChangeMoneyBill NewCB()
        {
            ClsCB_ChangeMoneyBill oBill = new ClsCB_ChangeMoneyBill();
            oBill.omodel.HDate = new DateTime(2024, 3, 5);
            oBill.omodel.HRemark = "旧";
            oBill.DetailColl.Add(CBLine(1, 3));
            oBill.DetailColl.Add(CBLine(2, 5));
            string sReturn = "";
            Assert.True(oBill.AddBill(ref sReturn));
            return oBill;
        }

        [Fact]
        public void ChangeMoneyBill_AddShowModifyDelete()
        {
            ClsCB_ChangeMoneyBill oBill = NewCB();
            // On empty tables the first bill gets ID 1 and number 1803000001, and a second add
            // gets ID 2.
            Assert.Equal(1, oBill.omodel.HInterID);
            Assert.Equal("1803000001", oBill.omodel.HBillNo);
            Assert.Equal(2, NewCB().omodel.HInterID);

            string sReturn = "";
            ClsCB_ChangeMoneyBill oShow = new ClsCB_ChangeMoneyBill();
            Assert.True(oShow.ShowBill(1, ref sReturn));
            Assert.Equal(new DateTime(2024, 3, 5), oShow.omodel.HDate);
            Assert.Equal("张三", oShow.omodel.HMaker);
            Assert.Equal(new long[] { 1, 2 }, oShow.DetailColl.Select(o => o.HEntryID));
            Assert.Equal(5, oShow.DetailColl[1].HQty);

            oShow.omodel.HRemark = "新";
            // Modify replaces the lines: after clearing and adding one line of 9, a show returns
            // only that line.
            oShow.DetailColl.Clear();
            oShow.DetailColl.Add(CBLine(1, 9));
            Assert.True(oShow.ModifyBill(1, ref sReturn));
            Assert.True(oBill.ShowBill(1, ref sReturn));
            Assert.Equal("新", oBill.omodel.HRemark);
            Assert.Equal(9, oBill.DetailColl.Single().HQty);

            Assert.True(oBill.DeleteBill(1, ref sReturn));
            Assert.False(oBill.ShowBill(1, ref sReturn));
            Assert.Equal("单据未找到！", sReturn);
            // The two sub rows left belong to bill 2, so the delete removed only bill 1's lines.
            Assert.Equal(2, TestDb.Sql("select HInterID from CB_ChangeMoneyBillSub").Rows.Count);
        }

        [Fact]
        public void ChangeMoneyBill_AddDrawsAgainWhenNumberOrIdIsTaken()
        {
            // The first number is held by ID 99 and ID 1 is taken, so the add skips both and gets
            // ID 2 and number 1803000002.
            TestDb.Sql("insert into CB_ChangeMoneyBillMain (HInterID, HBillNo) values (99, '1803000001')");
            TestDb.Sql("insert into CB_ChangeMoneyBillMain (HInterID, HBillNo) values (1, 'X')");
            ClsCB_ChangeMoneyBill oBill = NewCB();
            Assert.Equal(2, oBill.omodel.HInterID);
            Assert.Equal("1803000002", oBill.omodel.HBillNo);
        }

        [Fact]
        public void ChangeMoneyBill_FailedModifyLeavesBillAsItWas()
        {
            ClsCB_ChangeMoneyBill oBill = NewCB();
            oBill.omodel.HRemark = "新";
            // A null batch number makes ModifyBill throw. The show afterwards finds the old remark
            // and both lines, so no part of the modify was kept.
            oBill.DetailColl[1].HBatchNo = null;
            string sReturn = "";
            Assert.ThrowsAny<Exception>(() => oBill.ModifyBill(1, ref sReturn));
            Assert.True(oBill.ShowBill(1, ref sReturn));
            Assert.Equal("旧", oBill.omodel.HRemark);
            Assert.Equal(2, oBill.DetailColl.Count);
        }

        [Fact]
        public void ChangeMoneyBill_ShownThenSaved_KeepsFractionalQtyMustAndCloseTime()
        {
            NewCB();
            // A fractional required quantity set straight in the table must survive a show
            // followed by a modify, and so must the line close date.
            TestDb.Sql("update CB_ChangeMoneyBillSub set HQtyMust = 2.5");
            ClsCB_ChangeMoneyBill oShow = new ClsCB_ChangeMoneyBill();
            string sReturn = "";
            Assert.True(oShow.ShowBill(1, ref sReturn));
            DateTime dClose = oShow.DetailColl[0].HEntryCloseDate;
            Assert.True(oShow.ModifyBill(1, ref sReturn));
            Assert.True(oShow.ShowBill(1, ref sReturn));
            Assert.Equal(2.5, oShow.DetailColl[0].HQtyMust);
            Assert.Equal(dClose, oShow.DetailColl[0].HEntryCloseDate);
        }

        [Fact]
        public void CheckToolsFile_AddModifyCheckDelete()
        {
            ClsGy_CheckToolsFileMain oBill = new ClsGy_CheckToolsFileMain();
            oBill.omodel.HBillNo = "JJ01";
            oBill.omodel.HName = "塞规";
            oBill.omodel.HDesignLife = 1000;
            string sReturn = "";
            // On an empty table the first file gets ID 1.
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;
            Assert.Equal(1, lngBillKey);

            oBill.omodel.HName = "环规";
            oBill.omodel.HUseLife = 10;
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            // CheckBill records the current user as checker and sets a check date that can be read
            // as a date.
            Assert.True(oBill.CheckBill(lngBillKey, ref sReturn));
            ClsGy_CheckToolsFileMain oShow = new ClsGy_CheckToolsFileMain();
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("环规", oShow.omodel.HName);
            Assert.Equal(1000, oShow.omodel.HDesignLife);
            Assert.Equal("张三", oShow.omodel.HMaker);
            Assert.Equal("张三", oShow.omodel.HChecker);
            Assert.NotEqual(DateTime.MinValue, ClsPub.isDate(oShow.omodel.HCheckDate));

            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oShow.ShowBill(lngBillKey, ref sReturn));
        }

        [Fact]
        public void CheckToolsFile_ShownThenSaved_KeepsPrintCountAndLife()
        {
            ClsGy_CheckToolsFileMain oBill = new ClsGy_CheckToolsFileMain();
            string sReturn = "";
            Assert.True(oBill.AddBill(ref sReturn));
            // Fields the form does not edit are set directly in the table; show then modify must
            // write them back unchanged.
            TestDb.Sql("update Gy_CheckToolsFileMain set HPrintQty = 2, HUseLife = 10, HLeaveLife = 990, HProdQty = 5, HProdWeight = 1.5");
            ClsGy_CheckToolsFileMain oShow = new ClsGy_CheckToolsFileMain();
            Assert.True(oShow.ShowBill(oBill.omodel.HInterID, ref sReturn));
            Assert.True(oShow.ModifyBill(oBill.omodel.HInterID, ref sReturn));
            Assert.Equal(new[] { 2, 10, 990, 5, 1.5 },
                TestDb.Sql("select HPrintQty, HUseLife, HLeaveLife, HProdQty, HProdWeight from Gy_CheckToolsFileMain").Rows[0].ItemArray.Select(ClsPub.isDoule));
        }

        [Fact]
        public void EmpMinMessage_AddShowModifyDelete()
        {
            ClsOA_EmpMinMessage oBill = new ClsOA_EmpMinMessage();
            oBill.omodel.HDate = new DateTime(2024, 3, 5);
            oBill.omodel.HSendMan = "张三";
            oBill.omodel.HDescription = "开会";
            string sReturn = "";
            Assert.True(oBill.AddBill(ref sReturn));
            // AddBill does not return the key, so it is read from HItemID.
            long lngBillKey = ClsPub.isLong(TestDb.Sql("select HItemID from OA_EmpMinMessage").Rows[0][0]);

            oBill.omodel.HDescription = "改期";
            // HReadFlag must be saved by modify and read back as true.
            oBill.omodel.HReadFlag = true;
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            ClsOA_EmpMinMessage oShow = new ClsOA_EmpMinMessage();
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("改期", oShow.omodel.HDescription);
            Assert.Equal("张三", oShow.omodel.HSendMan);
            Assert.True(oShow.omodel.HReadFlag);
            Assert.Equal(new DateTime(2024, 3, 5), oShow.omodel.HDate);
            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oShow.ShowBill(lngBillKey, ref sReturn));
        }

        // Header and two lines stored out of entry order, for the bills that only show and delete.
        static void SetUpBill(string sMain, string sSub, string sMainCols, string sMainValues)
        {
            // Extra header columns come as fragments that start with a comma and are appended to
            // the column and value lists.
            TestDb.Sql("insert into " + sMain + " (HInterID, HBillNo" + sMainCols + ") values (7, 'B7'" + sMainValues + ")");
            TestDb.Sql("insert into " + sSub + " (HInterID, HEntryID, HRemark) values (7, 2, '二')");
            TestDb.Sql("insert into " + sSub + " (HInterID, HEntryID, HRemark) values (7, 1, '一')");
        }

        static void AssertDeleted(DBUtility.ClsXt_BaseBill oBill)
        {
            string sReturn = "";
            Assert.True(oBill.DeleteBill(7, ref sReturn));
            Assert.False(oBill.ShowBill(7, ref sReturn));
            Assert.Equal(0, TestDb.Sql("select HInterID from " + oBill.MvarItemKeySub).Rows.Count);
        }

        [Fact]
        public void ManagerEmail_ShowDelete()
        {
            SetUpBill("OA_ManagerEmailMain", "OA_ManagerEmailSub", ", HPhone, HCloseType", ", '123', 1");
            ClsOA_ManagerEmail oBill = new ClsOA_ManagerEmail();
            string sReturn = "";
            Assert.True(oBill.ShowBill(7, ref sReturn));
            Assert.Equal("123", oBill.omodel.HPhone);
            // HCloseType stored as 1 is read back as true.
            Assert.True(oBill.omodel.HCloseType);
            Assert.Equal(new[] { "一", "二" }, oBill.DetailColl.Select(o => o.HRemark));
            AssertDeleted(oBill);
        }

        [Fact]
        public void SubsidyChange_ShowDelete()
        {
            SetUpBill("Pay_SubsidyChangeBillMain", "Pay_SubsidyChangeBillSub", ", HMoney, HWriteFlag", ", 12.5, 1");
            ClsPay_SubsidyChangeBill oBill = new ClsPay_SubsidyChangeBill();
            string sReturn = "";
            Assert.True(oBill.ShowBill(7, ref sReturn));
            Assert.Equal(12.5, oBill.omodel.HMoney);
            // HWriteFlag stored as 1 is read back as true.
            Assert.True(oBill.omodel.HWriteFlag);
            Assert.Equal(new[] { "一", "二" }, oBill.DetailColl.Select(o => o.HRemark));
            AssertDeleted(oBill);
        }

        [Fact]
        public void CheckToolsRepairCheck_ShowDelete()
        {
            SetUpBill("Sc_CheckToolsRepairCheckBillMain", "Sc_CheckToolsRepairCheckBillSub", ", HCheckToolsID, HCheckResult", ", 5, '合格'");
            ClsSc_CheckToolsRepairCheckBill oBill = new ClsSc_CheckToolsRepairCheckBill();
            string sReturn = "";
            Assert.True(oBill.ShowBill(7, ref sReturn));
            Assert.Equal(5, oBill.omodel.HCheckToolsID);
            Assert.Equal("合格", oBill.omodel.HCheckResult);
            Assert.Equal(new[] { "一", "二" }, oBill.DetailColl.Select(o => o.HRemark));
            AssertDeleted(oBill);
        }

        [Fact]
        public void MouldPOContract_AddModifyLookUpDelete()
        {
            ClsSc_MouldPOContractBill oBill = new ClsSc_MouldPOContractBill();
            oBill.omodel.HBillNo = "HT01";
            oBill.omodel.HContractName = "模具合同";
            oBill.omodel.HPlanEndDate = new DateTime(2024, 6, 30);
            oBill.omodel.HQty = 2;
            oBill.omodel.HMoney = 36000;
            string sReturn = "";
            Assert.True(oBill.AddBill(ref sReturn));
            // The key is narrowed to int because ModifyBill and GetByID are called with it.
            int iBillKey = (int)oBill.omodel.HInterID;

            oBill.omodel.HQty = 3;
            oBill.omodel.HPrice = 17500;
            oBill.omodel.HMoney = 52500;
            Assert.True(oBill.ModifyBill(iBillKey, ref sReturn));
            ClsSc_MouldPOContractBill oShow = new ClsSc_MouldPOContractBill();
            Assert.True(oShow.ShowBill(iBillKey, ref sReturn));
            Assert.Equal("模具合同", oShow.omodel.HContractName);
            Assert.Equal(new DateTime(2024, 6, 30), oShow.omodel.HPlanEndDate);
            Assert.Equal(new[] { 17500.0, 52500 }, new[] { oShow.omodel.HPrice, oShow.omodel.HMoney });
            // Modify records the current user as updater.
            Assert.Equal("张三", oShow.omodel.HUpDater);

            ClsSc_MouldPOContractBill oGet = new ClsSc_MouldPOContractBill();
            // GetByID loads the header by key and returns false for an unknown key.
            Assert.True(oGet.GetByID(iBillKey));
            Assert.Equal(new object[] { "模具合同", new DateTime(2024, 6, 30), 52500.0 }, new object[] { oGet.omodel.HContractName, oGet.omodel.HPlanEndDate, oGet.omodel.HMoney });
            Assert.False(oShow.GetByID(iBillKey + 1));
            Assert.True(oShow.DeleteBill(iBillKey, ref sReturn));
            Assert.False(oShow.ShowBill(iBillKey, ref sReturn));
        }

        [Fact]
        public void SeOutStock_RelationsAddedAndTakenBack_PrintCount()
        {
            // Order 50 has two lines, neither with any related quantity yet.
            TestDb.Sql("insert into Xs_SeOrderBillSub (HInterID, HEntryID, HQty, HRelationQty) values (50, 1, 10, 0)");
            TestDb.Sql("insert into Xs_SeOrderBillSub (HInterID, HEntryID, HQty, HRelationQty) values (50, 2, 20, 0)");
            TestDb.Sql("insert into Xs_SeOutStockBillMain (HInterID, HBillNo) values (7, 'FH7')");
            TestDb.Sql("insert into Xs_SeOutStockBillSub (HInterID, HEntryID, HQty, HSeOrderInterID, HSeOrderEntryID) values (7, 1, 3, 50, 1)");
            TestDb.Sql("insert into Xs_SeOutStockBillSub (HInterID, HEntryID, HQty, HSeOrderInterID, HSeOrderEntryID) values (7, 2, 5, 50, 1)");
            TestDb.Sql("insert into Xs_SeOutStockBillSub (HInterID, HEntryID, HQty, HSeOrderInterID, HSeOrderEntryID) values (8, 1, 4, 50, 2)");
            ClsXs_SeOutStockBill oBill = new ClsXs_SeOutStockBill();
            string sReturn = "";
            Func<long[]> RelationQty = () => TestDb.Sql("select HRelationQty from Xs_SeOrderBillSub order by HEntryID").Rows
                .Cast<System.Data.DataRow>().Select(r => ClsPub.isLong(r[0])).ToArray();

            oBill.AddNewRelation(ref sReturn, 7);
            Assert.Equal(new long[] { 8, 0 }, RelationQty());
            Assert.True(oBill.ShowBill(7, ref sReturn));
            Assert.Equal(new long[] { 1, 2 }, oBill.DetailColl.Select(o => o.HEntryID));
            Assert.Equal(50, oBill.DetailColl[0].HSeOrderInterID);

            // Each call adds one to the print count, so two calls leave 2.
            oBill.BackPrintQty(7);
            oBill.BackPrintQty(7);
            Assert.Equal(2, ClsPub.isLong(TestDb.Sql("select HPrintQty from Xs_SeOutStockBillMain").Rows[0][0]));

            // Delete takes the relation back, returning both order lines to 0.
            Assert.True(oBill.DeleteBill(7, ref sReturn));
            Assert.Equal(new long[] { 0, 0 }, RelationQty());
            Assert.False(oBill.ShowBill(7, ref sReturn));
        }
    }
}
