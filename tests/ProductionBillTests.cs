/*
 * Exercises the production bill classes against a reset database, with the current user name set
 * so that saved bills record it as maker, checker or updater. Station-in, station-out and
 * outsourcing bills go through add, show, modify, check and delete. Some of their lines and print
 * counts are written by direct SQL, to see what the classes keep. Production report bills are
 * built from an order's barcodes, read back, deleted with their barcode effects undone, and split
 * into qualified and unqualified reports. Standard output bills are added through the normal and
 * PDA paths and looked up by material and by order.
 */
using System;
using System.Data;
using Pub_Class;
using Xunit;

namespace DAL.Tests
{
    public class ProductionBillTests
    {
        /// <summary>
        /// Shared by every call as the ref message slot; tests read it after a failure.
        /// </summary>
        string sReturn = "";

        public ProductionBillTests()
        {
            TestDb.Reset();
            // Bills saved or checked in these tests record this name as maker, checker or updater,
            // unless a test sets the maker itself.
            ClsPub.CurUserName = "张三";
        }

        // ---- 进站 / 出站 / 委外发出 / 委外接收 ----

        [Fact]
        public void StationInBill_SaveShowChangeAuditDelete()
        {
            ClsSc_StationInBill oBill = new ClsSc_StationInBill();
            oBill.omodel.HBillNo = "JZ001";
            // The apostrophe checks that the bar code is saved and read back unchanged.
            oBill.omodel.HBarCode = "B'1";
            oBill.omodel.HQty = 5;
            oBill.DetailColl.Add(new Model.ClsSc_StationInBillSub());
            oBill.DetailColl.Add(new Model.ClsSc_StationInBillSub());
            Assert.True(oBill.AddBill(ref sReturn));
            // AddBill fills HInterID, and every later call takes it as the bill key.
            long lngBillKey = oBill.omodel.HInterID;

            // The print count is set outside the class. The show after ModifyBill still reads 2,
            // so modify leaves this column alone.
            TestDb.Sql("update Sc_StationInBillMain set HPrintQty = 2");
            ClsSc_StationInBill oShow = new ClsSc_StationInBill();
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("B'1", oShow.omodel.HBarCode);
            // The shown bill carries the class's own bill type, and its maker comes from the
            // current user.
            Assert.Equal("3790", oShow.omodel.HBillType);
            Assert.Equal("张三", oShow.omodel.HMaker);
            oShow.omodel.HQty = 8;
            oShow.omodel.HStationInTime = new DateTime(2024, 3, 5, 10, 30, 0);
            oShow.omodel.HPrice = 2.5;
            oShow.omodel.HMoney = 20;
            // Modify, then check, then show again. The new quantity, time, price and money are
            // read back, and checking records the checker and check date.
            Assert.True(oShow.ModifyBill(lngBillKey, ref sReturn));
            Assert.True(oShow.CheckBill(lngBillKey, ref sReturn));
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(8, oShow.omodel.HQty);
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), oShow.omodel.HStationInTime);
            Assert.Equal(new[] { 2.5, 20, 2 }, new[] { oShow.omodel.HPrice, oShow.omodel.HMoney, oShow.omodel.HPrintQty });
            Assert.Equal("张三", oShow.omodel.HChecker);
            Assert.NotEqual("", oShow.omodel.HCheckDate);

            Assert.True(oShow.DeleteBill(lngBillKey, ref sReturn));
            // After delete, show fails and leaves 单据未找到！ in sReturn.
            Assert.False(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("单据未找到！", sReturn);
        }

        [Fact]
        public void StationEntrustInBill_SharesStationInTableAndIdSeries()
        {
            ClsSc_StationInBill oIn = new ClsSc_StationInBill();
            oIn.omodel.HBillNo = "JZ001";
            // A station-in bill is saved first so that the two bills' keys can be compared.
            Assert.True(oIn.AddBill(ref sReturn));
            ClsSc_StationEntrustInBill oBill = new ClsSc_StationEntrustInBill();
            oBill.omodel.HBillNo = "WF001";
            oBill.omodel.HSupID = 9;
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;
            // Both bills live in Sc_StationInBillMain, yet their keys differ.
            Assert.NotEqual(oIn.omodel.HInterID, lngBillKey);
            // This update hits every row of the shared main table, so the outsourcing bill then
            // shows 3.
            TestDb.Sql("update Sc_StationInBillMain set HPrintQty = 3");

            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            // Shown through its own class, the row reports a different bill type than a station-in
            // bill does.
            Assert.Equal("3792", oBill.omodel.HBillType);
            Assert.Equal(9, oBill.omodel.HSupID);
            oBill.omodel.HQty = 4;
            oBill.omodel.HPrice = 2.5;
            oBill.omodel.HMoney = 10;
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            Assert.True(oBill.CheckBill(lngBillKey, ref sReturn));
            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(4, oBill.omodel.HQty);
            Assert.Equal(new[] { 2.5, 10, 3 }, new[] { oBill.omodel.HPrice, oBill.omodel.HMoney, oBill.omodel.HPrintQty });
            Assert.Equal("张三", oBill.omodel.HChecker);

            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oBill.ShowBill(lngBillKey, ref sReturn));
            // Deleting the outsourcing bill leaves the station-in bill in the shared table.
            Assert.True(oIn.ShowBill(oIn.omodel.HInterID, ref sReturn));
        }

        [Fact]
        public void StationOutBill_SaveShowWithLinesChangeAuditDelete()
        {
            ClsSc_StationOutBill oBill = new ClsSc_StationOutBill();
            oBill.omodel.HBillNo = "CZ001";
            oBill.omodel.HProcID = 3;
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;
            // Lines are written by SQL as entry 2 and then entry 1, and the show must load both
            // from the sub table.
            TestDb.Sql("insert into Sc_StationOutBillSub (HInterID, HEntryID) values (" + lngBillKey + ", 2) insert into Sc_StationOutBillSub (HInterID, HEntryID) values (" + lngBillKey + ", 1)");
            TestDb.Sql("update Sc_StationOutBillMain set HPrintQty = 4");

            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(2, oBill.DetailColl.Count);
            Assert.Equal("3791", oBill.omodel.HBillType);
            oBill.omodel.HRemark = "改";
            oBill.omodel.HPrice = 2.5;
            oBill.omodel.HMoney = 10;
            // Modify leaves HProcID at 3 and the SQL-set print count at 4.
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            Assert.True(oBill.CheckBill(lngBillKey, ref sReturn));
            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("改", oBill.omodel.HRemark);
            Assert.Equal(3, oBill.omodel.HProcID);
            Assert.Equal(new[] { 2.5, 10, 4 }, new[] { oBill.omodel.HPrice, oBill.omodel.HMoney, oBill.omodel.HPrintQty });
            Assert.Equal("张三", oBill.omodel.HChecker);

            // Delete removes the sub-table lines as well as the main row.
            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.Equal(0, TestDb.Sql("select * from Sc_StationOutBillSub").Rows.Count);
            Assert.False(oBill.ShowBill(lngBillKey, ref sReturn));
        }

        [Fact]
        public void StationEntrustOutBill_SaveShowWithLinesChangeAuditDelete()
        {
            ClsSc_StationOutBill oOut = new ClsSc_StationOutBill();
            Assert.True(oOut.AddBill(ref sReturn));
            ClsSc_StationEntrustOutBill oBill = new ClsSc_StationEntrustOutBill();
            oBill.omodel.HBillNo = "WJ001";
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;
            // The outsourcing-receive bill and the station-out bill also get distinct keys.
            Assert.NotEqual(oOut.omodel.HInterID, lngBillKey);
            TestDb.Sql("insert into Sc_StationOutBillSub (HInterID, HEntryID) values (" + lngBillKey + ", 1) insert into Sc_StationOutBillSub (HInterID, HEntryID) values (" + lngBillKey + ", 2)");

            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(2, oBill.DetailColl.Count);
            Assert.Equal("3793", oBill.omodel.HBillType);
            oBill.omodel.HQty = 6;
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            Assert.True(oBill.CheckBill(lngBillKey, ref sReturn));
            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(6, oBill.omodel.HQty);
            Assert.Equal("张三", oBill.omodel.HChecker);

            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oBill.ShowBill(lngBillKey, ref sReturn));
        }

        [Fact]
        public void StationBills_GetInfo_ReadsProcessExchangeCardByNumber()
        {
            // Exchange card 7 has number LZ001 and two step lines, inserted as entry 2 and then
            // entry 1.
            TestDb.Sql("insert into Sc_ProcessExchangeBillMain (HInterID, HBillNo, HICMOInterID, HICMOBillNo, HMaterID, HICMOQty) values (7, 'LZ001', 100, 'WORK100', 55, 20)" +
                " insert into Sc_ProcessExchangeBillSub (HInterID, HEntryID, HProcID, HPlanQty) values (7, 2, 32, 20)" +
                " insert into Sc_ProcessExchangeBillSub (HInterID, HEntryID, HProcID, HPlanQty) values (7, 1, 31, 20)");
            // GetInfo looks the card up by number. The first row is proc 31, and it carries the
            // order number from the main row.
            DataTable oTable = new ClsSc_StationInBill().GetInfo("LZ001", ref sReturn).Tables[0];
            Assert.Equal(2, oTable.Rows.Count);
            Assert.Equal(31L, ClsPub.isLong(oTable.Rows[0]["HProcID"]));
            Assert.Equal("WORK100", oTable.Rows[0]["HICMOBillNo"]);
            // An unknown number gives an empty table, not null, and the station-out class reads
            // the same way.
            Assert.Equal(0, new ClsSc_StationOutBill().GetInfo("LZ999", ref sReturn).Tables[0].Rows.Count);
        }

        // ---- 生产汇报单 ----

        void AddBarCodes()
        {
            // Order 100 gets B2 (6) and B1 (10), and order 200 gets C1 (9). All are unreported
            // with HReadyQty 0, and they are inserted out of barcode order.
            TestDb.Sql("insert into Gy_BarCodeBill (HBarCode, HBarCodeStatus, HICMOInterID, HICMOBillNo, HMaterID, HInitQty, HQty, HReadyQty) values ('B2', '', 100, 'WORK100', 55, 6, 6, 0)" +
                " insert into Gy_BarCodeBill (HBarCode, HBarCodeStatus, HICMOInterID, HICMOBillNo, HMaterID, HInitQty, HQty, HReadyQty) values ('B1', '', 100, 'WORK100', 55, 10, 10, 0)" +
                " insert into Gy_BarCodeBill (HBarCode, HBarCodeStatus, HICMOInterID, HICMOBillNo, HMaterID, HInitQty, HQty, HReadyQty) values ('C1', '', 200, 'WORK200', 56, 9, 9, 0)");
        }

        /// <summary>
        /// Prepares a report bill with a key drawn for its bill type, a new number, and the given
        /// check type. Nothing is saved until a PDA add call.
        /// </summary>
        ClsSc_ICMOReportBill NewReport(string sCheckType)
        {
            ClsSc_ICMOReportBill oBill = new ClsSc_ICMOReportBill();
            oBill.omodel.HInterID = ClsPub.CreateBillID(oBill.BillType, ref sReturn);
            oBill.omodel.HBillNo = oBill.GetNewBillNo();
            oBill.omodel.HMaker = "李四";
            oBill.omodel.HCheckType = sCheckType;
            return oBill;
        }

        [Fact]
        public void ICMOReportBill_AddForOrder_ReportsItsBarCodesAndShowsLines()
        {
            AddBarCodes();
            ClsSc_ICMOReportBill oBill = NewReport("合格");
            // The new bill number starts with the same digits as the report bill type.
            Assert.StartsWith("3711", oBill.omodel.HBillNo);
            // Adding for order 100 takes every barcode of that order as a line.
            Assert.True(oBill.AddBillMul_PDA(100, ref sReturn));

            ClsSc_ICMOReportBill oShow = new ClsSc_ICMOReportBill();
            Assert.True(oShow.ShowBill(oBill.omodel.HInterID, ref sReturn));
            Assert.Equal(oBill.omodel.HBillNo, oShow.omodel.HBillNo);
            Assert.Equal("合格", oShow.omodel.HCheckType);
            // Lines come back in barcode order: B1 first, with its full quantity 10 and order 100.
            Assert.Equal(new[] { "B1", "B2" }, oShow.DetailColl.ConvertAll(s => s.HBarCode).ToArray());
            Assert.Equal(10, oShow.DetailColl[0].HQty);
            Assert.Equal(100, oShow.DetailColl[0].HICMOInterID);
            DataTable oCodes = TestDb.Sql("select HBarCode, HBarCodeStatus, HReadyQty from Gy_BarCodeBill order by HBarCode");
            // Only the two reported barcodes are marked 汇报. C1 of order 200 is untouched, and B2's
            // HReadyQty becomes its 6.
            Assert.Equal(new object[] { "汇报", "汇报", "" }, new object[] { oCodes.Rows[0][1], oCodes.Rows[1][1], oCodes.Rows[2][1] });
            Assert.Equal(6, ClsPub.isDoule(oCodes.Rows[1]["HReadyQty"]));

            // GetInfo takes the bill key as text and returns its lines with B1 first. An unknown
            // key gives an empty table.
            DataSet DS = oShow.GetInfo(oBill.omodel.HInterID.ToString(), ref sReturn);
            Assert.Equal(2, DS.Tables[0].Rows.Count);
            Assert.Equal("B1", DS.Tables[0].Rows[0]["HBarCode"]);
            Assert.Equal(0, oShow.GetInfo("999", ref sReturn).Tables[0].Rows.Count);
        }

        [Fact]
        public void ICMOReportBill_AddWithNothingLeftToReport_RollsBack()
        {
            AddBarCodes();
            // The first report uses up order 100's barcodes, so the second finds nothing to
            // report.
            Assert.True(NewReport("合格").AddBillMul_PDA(100, ref sReturn));
            ClsSc_ICMOReportBill oBill = NewReport("合格");
            Assert.False(oBill.AddBillMul_PDA(100, ref sReturn));
            Assert.Equal("没有可汇报的条码！", sReturn);
            // The failed add leaves no bill under the key that was drawn for it.
            Assert.False(oBill.ShowBill(oBill.omodel.HInterID, ref sReturn));
        }

        [Fact]
        public void ICMOReportBill_Unqualified_LeavesBarCodesUnreported()
        {
            AddBarCodes();
            // A 不合格 report saves but leaves C1's status blank.
            Assert.True(NewReport("不合格").AddBillMul_PDA(200, ref sReturn));
            Assert.Equal("", TestDb.Sql("select HBarCodeStatus from Gy_BarCodeBill where HBarCode = 'C1'").Rows[0][0]);
        }

        [Fact]
        public void ICMOReportBill_LatestReportOfOrder()
        {
            AddBarCodes();
            ClsSc_ICMOReportBill oFirst = NewReport("合格");
            Assert.True(oFirst.AddBillMul_PDA(100, ref sReturn));
            ClsSc_ICMOReportBill oLast = NewReport("合格");
            Assert.True(oLast.AddBillMul_PDA(200, ref sReturn));
            // SQL points the second report's lines at order 100, so both reports now belong to
            // that order.
            TestDb.Sql("update Sc_ICMOReportBillSub set HICMOInterID = 100, HSourceInterID = 100 where HInterID = " + oLast.omodel.HInterID);

            // For the order, the lookup lists the latest report first.
            Assert.Equal(oLast.omodel.HBillNo, oFirst.GetInfoByHICMOInterID(100, "").Tables[0].Rows[0]["单据号"]);
            DataRow oRow = oFirst.GetInfoByHICMOInterID_chanliang(100, "").Tables[0].Rows[0];
            Assert.Equal(oLast.omodel.HInterID, ClsPub.isLong(oRow["hmainid"]));
            // The output sum for order 100 covers every line now pointing there: 10 + 6 from the
            // first report plus 9 from C1 gives 25, on the row of the latest report.
            Assert.Equal(25, ClsPub.isDoule(oRow["HSumQty"]));
            // The extra condition on the 条码 column narrows the lookup to the first report.
            Assert.Equal(oFirst.omodel.HBillNo, oFirst.GetInfoByHICMOInterID(100, " and 条码 = 'B2' ").Tables[0].Rows[0]["单据号"]);
            // An order with no report gives null from both lookups, not an empty set.
            Assert.Null(oFirst.GetInfoByHICMOInterID(300, ""));
            Assert.Null(oFirst.GetInfoByHICMOInterID_chanliang(300, ""));
        }

        [Fact]
        public void ICMOReportBill_DeleteRelationThenDelete_RestoresBarCodes()
        {
            AddBarCodes();
            ClsSc_ICMOReportBill oBill = NewReport("合格");
            Assert.True(oBill.AddBillMul_PDA(100, ref sReturn));
            // B1's quantity is raised to 15 after reporting, so the undo shows in the numbers.
            TestDb.Sql("update Gy_BarCodeBill set HQty = 15 where HBarCode = 'B1'");

            // DeleteRelation undoes the barcode effects before DeleteBill removes the bill.
            oBill.DeleteRelation(oBill.omodel.HInterID);
            Assert.True(oBill.DeleteBill(oBill.omodel.HInterID, ref sReturn));
            DataTable oCodes = TestDb.Sql("select HBarCodeStatus, HQty, HReadyQty from Gy_BarCodeBill where HICMOInterID = 100 order by HBarCode");
            // B1 keeps 汇报 and ends at 5, which is 15 less the 10 reported. B2 returns to a blank
            // status with HQty 6 and HReadyQty 0.
            Assert.Equal("汇报", oCodes.Rows[0][0]);
            Assert.Equal(5, ClsPub.isDoule(oCodes.Rows[0][1]));
            Assert.Equal("", oCodes.Rows[1][0]);
            Assert.Equal(6, ClsPub.isDoule(oCodes.Rows[1][1]));
            Assert.Equal(0, ClsPub.isDoule(oCodes.Rows[1][2]));
            // No report lines remain after the delete.
            Assert.Equal(0, TestDb.Sql("select * from Sc_ICMOReportBillSub").Rows.Count);
        }

        [Fact]
        public void ICMOReportBill_Split_MakesQualifiedAndUnqualifiedReportsAndDeletesSource()
        {
            AddBarCodes();
            ClsSc_ICMOReportBill oBill = NewReport("合格");
            // C1 (9) of order 200 is reported as a single line before the split.
            Assert.True(oBill.AddBillMul_PDA(200, ref sReturn));

            // Splitting C1 into 7 qualified and 2 unqualified makes two new reports with source
            // order 200.
            Assert.True(oBill.AddBill_Cai_PDA(oBill.omodel.HInterID, "C1", 7, 2, ref sReturn));
            // The original report is excluded by key, and ordering by hmainid puts the qualified
            // report first.
            DataTable oList = TestDb.Sql("select 检验结果, 汇报数量 from h_v_Sc_ICMOReportBillList where 源单主内码 = 200 and hmainid <> " + oBill.omodel.HInterID + " order by hmainid");
            Assert.Equal(2, oList.Rows.Count);
            Assert.Equal("合格", oList.Rows[0][0]);
            Assert.Equal(7, ClsPub.isDoule(oList.Rows[0][1]));
            Assert.Equal("不合格", oList.Rows[1][0]);
            Assert.Equal(2, ClsPub.isDoule(oList.Rows[1][1]));
            // C1's HReadyQty ends at the qualified 7.
            Assert.Equal(7, ClsPub.isDoule(TestDb.Sql("select HReadyQty from Gy_BarCodeBill where HBarCode = 'C1'").Rows[0][0]));

            // The split deletes the source report, so GetInfo on its key leaves 汇报单已删除！ in
            // sReturn.
            oBill.GetInfo(oBill.omodel.HInterID.ToString(), ref sReturn);
            Assert.Equal("汇报单已删除！", sReturn);
        }

        // ---- 模具产能表 ----

        [Fact]
        public void StdWorkQtyBill_SaveShowChangeDelete()
        {
            ClsSc_StdWorkQtyBill oBill = new ClsSc_StdWorkQtyBill();
            oBill.omodel.HBillNo = "CN001";
            oBill.omodel.HDate = DateTime.Today;
            oBill.omodel.HMaterID = 55;
            oBill.omodel.HCycle = 1.5f;
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;

            ClsSc_StdWorkQtyBill oShow = new ClsSc_StdWorkQtyBill();
            // The cycle of 1.5 and the date are read back unchanged.
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(1.5f, oShow.omodel.HCycle);
            Assert.Equal(DateTime.Today, oShow.omodel.HDate);
            oShow.omodel.HStdQty = 120;
            // Modify saves the new standard output and records the current user as updater.
            Assert.True(oShow.ModifyBill(lngBillKey, ref sReturn));
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(120f, oShow.omodel.HStdQty);
            Assert.Equal("张三", oShow.omodel.HUpDater);

            Assert.True(oShow.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oShow.ShowBill(lngBillKey, ref sReturn));
        }

        /// <summary>
        /// Builds an unsaved standard output bill for order 100 and group 3, dated now, with the
        /// given key. HStdQty is key × 10, so bill 3 carries 30 and can be told apart in lookups.
        /// </summary>
        ClsSc_StdWorkQtyBill NewStdWorkQty(long lngBillKey, long HMaterID, long HSourceID)
        {
            ClsSc_StdWorkQtyBill oBill = new ClsSc_StdWorkQtyBill();
            oBill.omodel.HInterID = lngBillKey;
            oBill.omodel.HBillNo = "CN" + lngBillKey;
            oBill.omodel.HDate = DateTime.Now;
            oBill.omodel.HMaker = "李四";
            oBill.omodel.HICMOInterID = 100;
            oBill.omodel.HICMOBillNo = "WORK100";
            oBill.omodel.HSourceID = HSourceID;
            oBill.omodel.HGroupID = 3;
            oBill.omodel.HMaterID = HMaterID;
            oBill.omodel.HStdQty = lngBillKey * 10;
            return oBill;
        }

        [Fact]
        public void StdWorkQtyBill_PDA_LatestOfMaterialAndOrder()
        {
            ClsSc_StdWorkQtyBill oBill = NewStdWorkQty(1, 55, 8);
            // Bills 1 and 3 are for material 55 and bill 2 is for 56. All are for order 100, with
            // sources 8, 9 and 10.
            Assert.True(oBill.AddBill_PDA(ref sReturn));
            Assert.True(NewStdWorkQty(2, 56, 9).AddBill_PDA(ref sReturn));
            Assert.True(NewStdWorkQty(3, 55, 10).AddBill_PDA(ref sReturn));

            // By material, the first row is 30 (bill 3) for material 55 and 20 (bill 2) for
            // material 56.
            Assert.Equal(30.0, ClsPub.isDoule(oBill.GetInfoByHMaterID(55, "").Tables[0].Rows[0]["标准产能"]));
            Assert.Equal(20.0, ClsPub.isDoule(oBill.GetInfoByHMaterID(56, "").Tables[0].Rows[0]["标准产能"]));
            // By order, the first row is bill 3. Adding the source condition narrows the result to
            // bill 1.
            Assert.Equal(3L, ClsPub.isLong(oBill.GetInfoByHICMOInterID(100, "").Tables[0].Rows[0]["hmainid"]));
            Assert.Equal(1L, ClsPub.isLong(oBill.GetInfoByHICMOInterID(100, " and HSourceID = 8 ").Tables[0].Rows[0]["hmainid"]));
            // An unknown material or order gives null.
            Assert.Null(oBill.GetInfoByHMaterID(99, ""));
            Assert.Null(oBill.GetInfoByHICMOInterID(99, ""));
        }

        [Fact]
        public void StdWorkQtyBill_PDA_SameOrderSourceGroupAndDay_RollsBack()
        {
            Assert.True(NewStdWorkQty(1, 55, 8).AddBill_PDA(ref sReturn));
            // This bill has the same order, source and group as bill 1 and is made the same day.
            // The PDA add throws, leaves its message, and bill 1 stays the only row.
            Assert.ThrowsAny<Exception>(() => NewStdWorkQty(2, 55, 8).AddBill_PDA(ref sReturn));
            Assert.Contains("当天已录入标准产能", sReturn);
            Assert.Equal(1, TestDb.Sql("select HInterID from Sc_StdWorkQtyBillMain").Rows.Count);
        }
    }
}
