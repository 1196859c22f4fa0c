/*
 * Exercises the K3 bill classes for purchase orders, purchase stock-in, production BOMs,
 * entrust-processing stock-in and product stock-in against a test database that is reset before
 * each test and holds user 7 named Li, items 11 (Acme) and 21 (Bolt) and unit 31. Desk-side tests
 * save, show, modify and delete a bill and check the source line's committed or stocked quantity
 * after each step. PDA tests first write scan rows with Scan, then run the PDA save, check and
 * audit methods and read the results back with raw SQL through One. Failure tests expect an
 * exception, a message in sReturn and no rows left behind.
 */
using System;
using Model;
using Pub_Class;
using Xunit;

namespace DAL.Tests
{
    public class K3BillTests
    {
        public K3BillTests()
        {
            // xUnit runs this constructor before every test, so each test starts from an empty
            // database with these rows only.
            TestDb.Reset();
            // The current user name Li matches user 7 in t_User; shown bills are expected to give
            // back Li as maker or checker.
            ClsPub.CurUserName = "Li";
            // Several inserts in one batch with no separators, as T-SQL allows; the multi-row
            // values lists give item 11 (Acme, used as supplier, customer and department) and
            // material 21 (Bolt).
            TestDb.Sql("insert into t_User (FUserID,FName) values (7,'Li') insert into t_Item (FItemID,FNumber,FName,FModel) values (11,'S1','Acme',''), (21,'M1','Bolt','M6')"
                + " insert into t_MeasureUnit (FMeasureUnitID,FNumber,FName) values (31,'PCS','Piece')");
        }

        private static object One(string sSQL)
        {
            // Gives the first column of the first row, and throws when the query returns no row,
            // which fails the test.
            return TestDb.Sql(sSQL).Rows[0][0];
        }

        // barcode sBarCode of source line (lngSource, 1) of type sSourceType, scanned for bill lngBillKey of type sBillType
        private static void Scan(string sBillType, long lngBillKey, string sBarCode, string sSourceType, long lngSource, double dQty)
        {
            // Writes a barcode record and one scan row for it; every scan uses material 21, batch
            // B1, warehouse 5, maker Li, source entry 1 and source bill number "S" plus the source
            // key. The values are pasted into the SQL text, so barcodes passed here must not
            // contain quotes.
            TestDb.Sql("insert into Gy_BarCodeBill (HBarCode,HMaterID,HBatchNo,HQty) values ('" + sBarCode + "',21,'B1'," + dQty + ")"
                + " insert into KF_PonderationBillMain_Temp (HInterID,HBillType,HBarCode,HMaterID,HBatchNo,HWhID,HQty,HMaker,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo) values ("
                + lngBillKey + ",'" + sBillType + "','" + sBarCode + "',21,'B1',5," + dQty + ",'Li'," + lngSource + ",1,'" + sSourceType + "','S" + lngSource + "')");
        }

        private static ClsCg_POOrderBillSub_K3 POLine(long lngEntry, double dQty)
        {
            // Every line uses material 21, unit 31, price 2 and tax rate 13 and points at request
            // 900 with the same entry number as the line; the quote in the remark checks escaping
            // on save.
            return new ClsCg_POOrderBillSub_K3 { HEntryID = lngEntry, HMaterID = 21, HUnitID = 31, HQty = dQty, HPrice = 2, HTaxRate = 13, HDate = new DateTime(2024, 3, 1), HRemark = "r'1", HSourceInterID = 900, HSourceEntryID = lngEntry, HSourceBillType = "70", HSourceBillNo = "REQ1" };
        }

        [Fact]
        public void PurchaseOrderSaveShowChangeDelete()
        {
            // Request 900 holds the two lines the order draws on; request 901 is not referenced
            // and serves to show that unrelated lines are left alone.
            TestDb.Sql("insert into POrequestEntry (FInterID,FEntryID,FItemID,FQty,Fauxqty) values (900,1,21,10,10), (900,2,22,10,10), (901,1,21,10,10)");
            ClsCg_POOrderBill_K3 oBill = new ClsCg_POOrderBill_K3();
            string sReturn = "";
            oBill.omodel = new ClsCg_POOrderBillMain_K3 { HBillNo = "PO'1", HDate = new DateTime(2024, 3, 1), HCusID = 11, HDeptID = 11, HExRate = 1 };
            oBill.DetailColl.Add(POLine(1, 4));
            oBill.DetailColl.Add(POLine(2, 6));
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;
            Assert.Equal(1L, lngBillKey);
            Assert.Equal(4.0, Convert.ToDouble(One("select FCommitQty from POrequestEntry where FInterID=900 and FEntryID=1")));
            Assert.Equal(0L, Convert.ToInt64(One("select FMRPClosed from POrequestEntry where FInterID=901")));
            Assert.Equal(2L, Convert.ToInt64(One("select count(*) from Cg_POOrderRelation_K3 where HInterID=1")));

            // ShowBill reloads header and lines from the database, so the number with its quote
            // and the second line's 6 and 13 must survive the round trip.
            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("PO'1", oBill.omodel.HBillNo);
            Assert.Equal(2, oBill.DetailColl.Count);
            Assert.Equal(6, oBill.DetailColl[1].HQty);
            Assert.Equal(13, oBill.DetailColl[1].HTaxRate);
            // ShowBill_View fills the display models with names looked up by id: customer 11 gives
            // Acme, material 21 Bolt and unit 31 Piece.
            Assert.True(oBill.ShowBill_View(lngBillKey, ref sReturn));
            Assert.Equal("Acme", oBill.omodel_View.HCusName);
            Assert.Equal("Bolt", oBill.DetailColl_View[0].HMaterName);
            Assert.Equal("Piece", oBill.DetailColl_View[0].HUnitName);

            // When adding, an existing number counts as a duplicate; when editing, the bill's own
            // key is excluded, so its own number is not a duplicate.
            Assert.True(oBill.IsExistBillNo(ref sReturn, "PO'1", ClsPub.Enum_BillStatus.AddNew, 0));
            Assert.False(oBill.IsExistBillNo(ref sReturn, "PO'1", ClsPub.Enum_BillStatus.EDIT, lngBillKey));
            // Dropping the second line and modifying must leave one line in the database, not keep
            // the removed one.
            oBill.DetailColl.RemoveAt(1);
            oBill.omodel.HExplanation = "changed";
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            Assert.True(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("changed", oBill.omodel.HExplanation);
            Assert.Single(oBill.DetailColl);

            // After DeleteBill, ShowBill returns false and no K3 order lines remain.
            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oBill.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(0L, Convert.ToInt64(One("select count(*) from POOrderEntry")));
        }

        [Fact]
        public void PurchaseOrderAcceptAndRefuse()
        {
            TestDb.Sql("insert into POOrderEntry (FInterID,FEntryID) values (3,1), (3,2)");
            ClsCg_POOrderBill_K3 oBill = new ClsCg_POOrderBill_K3();
            string sReturn = "";
            // Refusing writes flag 2 and the reason, quotes included; accepting writes flag 1 with
            // an empty reason, as the "1," read back shows.
            Assert.True(oBill.RefuseFlagBill(3, 2, "too 'late'", ref sReturn));
            Assert.True(oBill.AcceptFlagBill(3, 1, ref sReturn));
            Assert.Equal("1,", One("select convert(varchar(9),FEntrySelfP0274) + ',' + FEntrySelfP0275 from POOrderEntry where FEntryID=1"));
            Assert.Equal("2,too 'late'", One("select convert(varchar(9),FEntrySelfP0274) + ',' + FEntrySelfP0275 from POOrderEntry where FEntryID=2"));

            // WebAccept and WebRefuse record the web status of bill 3 of type 71; after the
            // refuse, the row read back holds 拒绝, not 接受.
            oBill.WebAccept(3, 71, ref sReturn);
            Assert.Equal("接受", One("select HStatus from Web_BillStatus where HInterID=3 and HBillType=71"));
            oBill.WebRefuse(3, 71, ref sReturn);
            Assert.Equal("拒绝", One("select HStatus from Web_BillStatus where HInterID=3 and HBillType=71"));
        }

        private static ClsKf_POStockInBill_K3 StockIn(string sBillNo)
        {
            ClsKf_POStockInBill_K3 oBill = new ClsKf_POStockInBill_K3();
            oBill.omodel = new ClsKf_POStockInBillMain_K3 { HBillNo = sBillNo, HDate = new DateTime(2024, 3, 2), HSupID = 11, HRedBlueFlag = true, HRemark = "n'1" };
            oBill.DetailColl.Add(new ClsKf_POStockInBillSub_K3 { HEntryID = 1, HMaterID = 21, HQty = 3, HAuxQty = 3, HPrice = 1.5, HBatchNo = "B'1", HSourceInterID = 40, HSourceEntryID = 1, HSourceBillType = "72", HSourceBillNo = "N40" });
            return oBill;
        }

        [Fact]
        public void StockInSaveShowChangeDeleteAndBillNoCheck()
        {
            // The notice line allows 10, more than the 3 and 5 used below.
            TestDb.Sql("insert into POInStockEntry (FInterID,FEntryID,FQty) values (40,1,10)");
            ClsKf_POStockInBill_K3 oBill = StockIn("WIN'1");
            string sReturn = "";
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;
            // Saving raises the notice line's stocked quantity from 0 to the line's 3.
            Assert.Equal(3.0, Convert.ToDouble(One("select FStockQty from POInStockEntry")));
            Assert.True(oBill.IsExistBillNo(ref sReturn, "WIN'1", ClsPub.Enum_BillStatus.AddNew, 0));
            Assert.False(oBill.IsExistBillNo(ref sReturn, "WIN'1", ClsPub.Enum_BillStatus.EDIT, lngBillKey));

            ClsKf_POStockInBill_K3 oShow = new ClsKf_POStockInBill_K3();
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("WIN'1", oShow.omodel.HBillNo);
            Assert.Equal(new DateTime(2024, 3, 2), oShow.omodel.HDate);
            Assert.True(oShow.omodel.HRedBlueFlag);
            Assert.Equal("Li", oShow.omodel.HMaker);
            Assert.Equal("B'1", oShow.DetailColl[0].HBatchNo);
            Assert.Equal(1.5, oShow.DetailColl[0].HPrice);

            // Modifying the line to 5 must leave FStockQty at 5, not 3 + 5 = 8, so the old
            // quantity is taken back before the new one is applied.
            oBill.DetailColl[0].HQty = 5;
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Single(oShow.DetailColl);
            Assert.Equal(5, oShow.DetailColl[0].HQty);
            Assert.Equal(5.0, Convert.ToDouble(One("select FStockQty from POInStockEntry")));

            // Deleting removes the bill so ShowBill fails, and no K3 stock-in lines remain.
            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal(0L, Convert.ToInt64(One("select count(*) from ICStockBillEntry")));
        }

        [Fact]
        public void StockInOverNoticeQtyLeavesNothing()
        {
            // The notice line allows only 2 while the bill line asks for 3.
            TestDb.Sql("insert into POInStockEntry (FInterID,FEntryID,FQty) values (40,1,2)");
            ClsKf_POStockInBill_K3 oBill = StockIn("WIN2");
            string sReturn = "";
            // The save throws, sReturn carries the 超过 message, and neither header nor lines nor
            // the notice's stocked quantity are left changed.
            Assert.Throws<Exception>(() => oBill.AddBill(ref sReturn));
            Assert.Contains("超过", sReturn);
            Assert.Equal(0L, Convert.ToInt64(One("select (select count(*) from ICStockBill) + (select count(*) from ICStockBillEntry)")));
            Assert.Equal(0.0, Convert.ToDouble(One("select FStockQty from POInStockEntry")));
        }

        [Fact]
        public void StockInPdaSavesThroughWmsLines()
        {
            TestDb.Sql("insert into POInStockEntry (FInterID,FEntryID,FQty) values (40,1,10) insert into POOrderEntry (FInterID,FEntryID,FQty) values (50,1,10)");
            string sReturn = "";
            // Builds a header with the given key, number, bill type "1", biller 7 and supplier 11,
            // and calls AddBill_WMS_PDA on it before the PDA save under test.
            Func<long, string, ClsKf_POStockInBill_K3> Bill = (lngKey, sNo) =>
            {
                ClsKf_POStockInBill_K3 oPda = new ClsKf_POStockInBill_K3();
                oPda.omodel = new ClsKf_POStockInBillMain_K3 { HInterID = lngKey, HBillNo = sNo, HBillType = "1", HBillerID = 7, HSupID = 11 };
                Assert.True(oPda.AddBill_WMS_PDA(ref sReturn));
                return oPda;
            };
            // A blue bill of 4 and a red bill of 1 against notice 40 leave its stocked quantity at
            // 4 - 1 = 3.
            Scan("1", 101, "C1", "72", 40, 4);
            Assert.True(Bill(101, "P1").AddBill_PDA(ref sReturn));
            Scan("1", 102, "C2", "72", 40, 1);
            Assert.True(Bill(102, "P2").AddBill_PDA_Red(ref sReturn));
            Assert.Equal(3.0, Convert.ToDouble(One("select FStockQty from POInStockEntry")));
            // The same against order 50: 6 in and 2 back leave 4, and the blue line keeps order
            // key 50 in FOrderInterID.
            Scan("1", 103, "C3", "71", 50, 6);
            Assert.True(Bill(103, "P3").AddBill_PDA_POOrder(ref sReturn));
            Scan("1", 104, "C4", "71", 50, 2);
            Assert.True(Bill(104, "P4").AddBill_PDA_POOrder_Red(ref sReturn));
            Assert.Equal(4.0, Convert.ToDouble(One("select FStockQty from POOrderEntry")));
            Assert.Equal(50L, Convert.ToInt64(One("select FOrderInterID from ICStockBillEntry where FInterID=103")));
            // The FROB values of blue bill 101 and red bill 102 must add up to 0, and the lower
            // FCheckerID of the two must be 7, the HBillerID set in Bill.
            Assert.Equal("0,7", One("select convert(varchar(9),sum(FROB)) + ',' + convert(varchar(9),min(FCheckerID)) from ICStockBill where FInterID in (101,102)"));

            ClsKf_POStockInBill_K3 oBill = new ClsKf_POStockInBill_K3();
            // ShowBill_Scheme loads the scan-level lines of bill 101 into DetailSubColl: barcode
            // C1 with quantity 4.
            Assert.True(oBill.ShowBill_Scheme(101, ref sReturn));
            Assert.Equal("C1", oBill.DetailSubColl[0].HBarCode);
            Assert.Equal(4, oBill.DetailSubColl[0].HQty);

            // red check: lines rebuilt from the red bill's scans
            Scan("1", 102, "C5", "72", 40, 2);
            // Bill 102 now has scans C2 (1) and C5 (2) and biller 8; the check rebuilds its lines
            // to a total of -3, and the notice line falls from 3 to 4 - 3 = 1, so the old red
            // quantity of 1 is replaced, not added to.
            oBill = Bill(102, "P2");
            oBill.omodel.HBillerID = 8;
            Assert.True(oBill.CheckAddBill_RedPDA(ref sReturn));
            Assert.Equal(-3.0, Convert.ToDouble(One("select sum(FQty) from ICStockBillEntry where FInterID=102")));
            Assert.Equal(1.0, Convert.ToDouble(One("select FStockQty from POInStockEntry")));
        }

        [Fact]
        public void StockInPdaCheckAndAudit()
        {
            string sReturn = "";
            // Header 101 exists without K3 lines, which makes the first check fail.
            TestDb.Sql("insert into ICStockBill (FInterID,FBillNo,FTranType) values (101,'P1',1)");
            // Two scans point at sources 40 and 41, while the header's main source is 41.
            Scan("1", 101, "C1", "72", 40, 4);
            Scan("1", 101, "C2", "72", 41, 2);
            ClsKf_POStockInBill_K3 oBill = new ClsKf_POStockInBill_K3();
            oBill.omodel = new ClsKf_POStockInBillMain_K3 { HInterID = 101, HBillNo = "P1", HBillerID = 7, HMainSourceInterID = 41 };
            // no K3 lines yet: the check fails and the WMS lines written in the same step go too
            Assert.Throws<Exception>(() => oBill.CheckBill_PDA(ref sReturn));
            // The failed check must not leave any WMS line behind.
            Assert.Equal(0L, Convert.ToInt64(One("select count(*) from Kf_ICStockBillSub_WMS")));
            TestDb.Sql("insert into ICStockBillEntry (FInterID,FEntryID) values (101,1)");
            // With a K3 line present the check passes, keeps only C2, the scan from main source
            // 41, and sets checker 7 on the header.
            Assert.True(oBill.CheckBill_PDA(ref sReturn));
            Assert.Equal("C2", One("select group_concat(HBarCode) from Kf_ICStockBillSub_WMS where HInterID=101"));
            Assert.Equal(7L, Convert.ToInt64(One("select FCheckerID from ICStockBill")));

            // Auditing throws while C2 has no audit scan row; once one is added, the audit passes
            // and flags the WMS line as audited.
            Assert.Throws<Exception>(() => oBill.Audit_PDA(ref sReturn));
            TestDb.Sql("insert into KF_PonderationBillMain_Audit_Temp (HInterID,HBillType,HBarCode) values (101,'1','C2')");
            Assert.True(oBill.Audit_PDA(ref sReturn));
            Assert.True(Convert.ToBoolean(One("select HAuditFlag from Kf_ICStockBillSub_WMS")));
        }

        [Fact]
        public void ProductionBomShowAndSave()
        {
            // The BOM lines are inserted as entry 2 then entry 1, and dates are given as text.
            TestDb.Sql("insert into PPBom (FInterID,FBillNo,FDate,FItemID,FAuxQty,FCheckDate) values (8,'BOM1','2024-03-01',21,5,'2024-03-02')"
                + " insert into PPBomEntry (FInterID,FEntryID,FItemID,FAuxQtyMust,FBatchNo) values (8,2,22,4,'L2'), (8,1,21,10,'L1')");
            ClsSc_PPBom_K3 oBill = new ClsSc_PPBom_K3();
            string sReturn = "";
            Assert.True(oBill.ShowBill(8, ref sReturn));
            Assert.Equal("BOM1", oBill.omodel.FBillNo);
            Assert.Equal(new DateTime(2024, 3, 1), oBill.omodel.FDate);
            // ShowBill must return the lines ordered by entry number, 1 then 2, whatever the
            // insert order.
            Assert.Equal(new[] { 1L, 2L }, oBill.DetailColl.ConvertAll(o => o.HEntryID).ToArray());
            Assert.Equal("L1", oBill.DetailColl[0].FBatchNo);
            // An unknown key gives false; the save calls after it are checked only for their
            // return value.
            Assert.False(oBill.ShowBill(9, ref sReturn));
            Assert.True(oBill.AddBill(ref sReturn));
            Assert.True(oBill.ModifyBill(8, ref sReturn));
        }

        private static ClsKf_EntrustInBill_K3 Entrust(long lngKey, string sNo)
        {
            ClsKf_EntrustInBill_K3 oBill = new ClsKf_EntrustInBill_K3();
            // Every entrust header uses supplier 11, warehouse 5, source type 1007105 and biller
            // 7.
            oBill.omodel = new ClsKf_EntrustInBillMain_K3 { HInterID = lngKey, HBillNo = sNo, HSupID = 11, HWHID = 5, HSourceTranType = 1007105, HBillerID = 7 };
            return oBill;
        }

        [Fact]
        public void EntrustInSaveShowChangeDeleteAndBillNoCheck()
        {
            string sReturn = "";
            ClsKf_EntrustInBill_K3 oBill = Entrust(0, "E1");
            oBill.DetailColl.Add(new ClsKf_EntrustInBillSub_K3 { HEntryID = 1 });
            // With key 0 the save assigns key 1 and writes it into the line's HInterID, while the
            // header keeps HBillerID 7.
            Assert.True(oBill.AddBill(ref sReturn));
            Assert.Equal(1L, oBill.DetailColl[0].HInterID);
            Assert.Equal(7L, oBill.omodel.HBillerID);

            // The K3 rows are written directly with tran type 5, checker 7 and lines inserted as
            // entry 2 then entry 1.
            TestDb.Sql("insert into ICStockBill (FInterID,FBillNo,FTranType,Fdate,FBillerID,FCheckerID) values (1,'E''1',5,'2024-03-04',7,7) insert into ICStockBillEntry (FInterID,FEntryID) values (1,2), (1,1)");
            // ShowBill gives back the number with its quote, the checker name Li for checker 7 and
            // entry 1 as the first line.
            Assert.True(oBill.ShowBill(1, ref sReturn));
            Assert.Equal("E'1", oBill.omodel.HBillNo);
            Assert.Equal("Li", oBill.omodel.HChecker);
            Assert.Equal(1L, oBill.DetailColl[0].HEntryID);
            Assert.True(oBill.IsExistBillNo(ref sReturn, "E'1", ClsPub.Enum_BillStatus.AddNew, 0));
            Assert.False(oBill.IsExistBillNo(ref sReturn, "E'1", ClsPub.Enum_BillStatus.EDIT, 1));
            // The same number is not a duplicate for the purchase stock-in class, although the row
            // lies in the same ICStockBill table.
            Assert.False(new ClsKf_POStockInBill_K3().IsExistBillNo(ref sReturn, "E'1", ClsPub.Enum_BillStatus.AddNew, 0));
            // Modify and delete are checked through return values, then ShowBill on the deleted
            // key must fail.
            Assert.True(oBill.ModifyBill(1, ref sReturn));
            Assert.True(oBill.DeleteBill(1, ref sReturn));
            Assert.False(oBill.ShowBill(1, ref sReturn));
        }

        [Fact]
        public void EntrustInPdaSavesCheckAndAudit()
        {
            TestDb.Sql("insert into ICSubContractEntry (FInterID,FEntryID,FQty) values (60,1,10)");
            string sReturn = "";
            // Each call writes one scan of type 5 from order 60, runs the procedure that builds
            // the WMS lines for that key, type and number, and returns a matching header.
            Func<long, string, string, double, ClsKf_EntrustInBill_K3> Bill = (lngKey, sNo, sBarCode, dQty) =>
            {
                Scan("5", lngKey, sBarCode, "1007105", 60, dQty);
                TestDb.Sql("exec h_p_Kf_ICStockBillSub_WMS_Insert " + lngKey + ",'5','" + sNo + "'");
                return Entrust(lngKey, sNo);
            };
            // Quantities 5 and 3 in, 1 and 2 back leave the order line at 5 + 3 - 1 - 2 = 5; the
            // two red bills carry checker 7 and FROB -1, and bill 202 keeps source type 1007105.
            Assert.True(Bill(201, "E1", "W1", 5).AddBill_PDA(ref sReturn));
            Assert.True(Bill(202, "E2", "W2", 3).AddBill_PDA_ByWWOrder(ref sReturn));
            Assert.True(Bill(203, "E3", "W3", 1).AddBill_PDA_Red_ByWWOrder(ref sReturn));
            Assert.True(Bill(204, "E4", "W4", 2).AddBill_PDA_Red_ByWWOrder2(ref sReturn));
            Assert.Equal(5.0, Convert.ToDouble(One("select FStockQty from ICSubContractEntry")));
            Assert.Equal(2L, Convert.ToInt64(One("select count(*) from ICStockBill where FCheckerID=7 and FROB=-1")));
            Assert.Equal(1007105L, Convert.ToInt64(One("select FSelTranType from ICStockBill where FInterID=202")));

            // Red bill 204 gets a second scan W5 of 1; the check rebuilds its lines from W4 (2)
            // and W5 (1) to a total of -3.
            ClsKf_EntrustInBill_K3 oBill = Bill(204, "E4", "W5", 1);
            Assert.True(oBill.CheckAddBill_RedPDA(ref sReturn));
            Assert.Equal(-3.0, Convert.ToDouble(One("select sum(FQty) from ICStockBillEntry where FInterID=204")));
            // Blue bill 201 gets scan W6; after the check, its scan-level lines are W1 and W6, in
            // that order.
            oBill = Bill(201, "E1", "W6", 1);
            Assert.True(oBill.CheckBill_PDA(ref sReturn));
            Assert.True(oBill.ShowBill_Scheme(201, ref sReturn));
            Assert.Equal(new[] { "W1", "W6" }, oBill.DetailSubColl.ConvertAll(o => o.HBarCode).ToArray());
            // Copies every scan into the audit table so each barcode has its audit row before
            // Audit_PDA.
            TestDb.Sql("insert into KF_PonderationBillMain_Audit_Temp (HInterID,HBillType,HBarCode) select HInterID,HBillType,HBarCode from KF_PonderationBillMain_Temp");
            Assert.True(oBill.Audit_PDA(ref sReturn));

            // A known barcode gives an object and an unknown one gives null, not an exception.
            Assert.NotNull(oBill.get_EntrustInInfoByBarCode("W1"));
            Assert.Null(oBill.get_EntrustInInfoByBarCode("NONE"));
        }

        [Fact]
        public void EntrustInOverOrderOrClosedPeriodLeavesNothing()
        {
            // The order line allows only 1, and the stock system's current period is set to year
            // 2999, period 1.
            TestDb.Sql("insert into ICSubContractEntry (FInterID,FEntryID,FQty) values (60,1,1)"
                + " insert into t_SystemProfile (FCategory,FKey,FValue) values ('IC','CurrentYear','2999'), ('IC','CurrentPeriod','1')");
            Scan("5", 201, "W1", "1007105", 60, 1);
            TestDb.Sql("exec h_p_Kf_ICStockBillSub_WMS_Insert 201,'5','E1'");
            string sReturn = "";
            // The order-based save throws with 期间 in sReturn.
            Assert.Throws<Exception>(() => Entrust(201, "E1").AddBill_PDA_ByWWOrder(ref sReturn));
            Assert.Contains("期间", sReturn);
            // Raising the scan to 2 and rebuilding the WMS lines makes the plain PDA save throw
            // with 超过, as 2 exceeds the order's 1.
            TestDb.Sql("update KF_PonderationBillMain_Temp set HQty=2 exec h_p_Kf_ICStockBillSub_WMS_Insert 201,'5','E1'");
            Assert.Throws<Exception>(() => Entrust(201, "E1").AddBill_PDA(ref sReturn));
            Assert.Contains("超过", sReturn);
            // The sum of bill count, line count and stocked quantity must be 0: neither failure
            // wrote anything.
            Assert.Equal(0L, Convert.ToInt64(One("select (select count(*) from ICStockBill) + (select count(*) from ICStockBillEntry) + (select sum(FStockQty) from ICSubContractEntry)")));
        }

        [Fact]
        public void ProductInSaveShowChangeDeleteAndBillNoCheck()
        {
            // Production order 80 allows 10.
            TestDb.Sql("insert into ICMO (FInterID,FBillNo,FQty) values (80,'MO1',10)");
            ClsKf_ProductInBill_K3 oBill = new ClsKf_ProductInBill_K3();
            oBill.omodel = new ClsKf_ProductInBillMain_K3 { HBillNo = "CIN1", HDate = new DateTime(2024, 3, 5), FDeptID = 11, HRemark = "n'1" };
            oBill.DetailColl.Add(new ClsKf_ProductInBillSub_K3 { HEntryID = 1, FItemID = 21, Fauxqty = 4, FBatchNo = "L1", FICMOInterID = 80, FICMOBillNo = "MO1", HSourceInterID = 80, HSourceBillType = "85", HSourceBillNo = "MO1" });
            string sReturn = "";
            // Saving a line of 4 sets the order's stocked quantity to 4.
            Assert.True(oBill.AddBill(ref sReturn));
            long lngBillKey = oBill.omodel.HInterID;
            Assert.Equal(4.0, Convert.ToDouble(One("select FStockQty from ICMO")));
            Assert.True(oBill.IsExistBillNo(ref sReturn, "CIN1", ClsPub.Enum_BillStatus.AddNew, 0));
            Assert.False(oBill.IsExistBillNo(ref sReturn, "CIN1", ClsPub.Enum_BillStatus.EDIT, lngBillKey));

            // Changing the line to 6 leaves the order at 6, not 4 + 6 = 10, and the reloaded bill
            // keeps remark, maker Li, one line and the order number.
            oBill.DetailColl[0].Fauxqty = 6;
            Assert.True(oBill.ModifyBill(lngBillKey, ref sReturn));
            ClsKf_ProductInBill_K3 oShow = new ClsKf_ProductInBill_K3();
            Assert.True(oShow.ShowBill(lngBillKey, ref sReturn));
            Assert.Equal("n'1", oShow.omodel.HRemark);
            Assert.Equal("Li", oShow.omodel.HMaker);
            Assert.Single(oShow.DetailColl);
            Assert.Equal(6, oShow.DetailColl[0].Fauxqty);
            Assert.Equal("MO1", oShow.DetailColl[0].FICMOBillNo);
            Assert.Equal(6.0, Convert.ToDouble(One("select FStockQty from ICMO")));

            Assert.True(oBill.DeleteBill(lngBillKey, ref sReturn));
            Assert.False(oShow.ShowBill(lngBillKey, ref sReturn));
        }

        [Fact]
        public void ProductInPdaSavesCheckAuditAndBarcodes()
        {
            // Production order 80 allows 10, enough for every PDA bill below.
            TestDb.Sql("insert into ICMO (FInterID,FBillNo,FQty) values (80,'MO1',10)");
            string sReturn = "";
            // Each call writes a scan of type 2 from order 80 (source type 85), builds the header
            // with biller 7 and department 11, and runs AddBill_WMS_PDA.
            Func<long, string, string, double, ClsKf_ProductInBill_K3> Bill = (lngKey, sNo, sBarCode, dQty) =>
            {
                Scan("2", lngKey, sBarCode, "85", 80, dQty);
                ClsKf_ProductInBill_K3 oPda = new ClsKf_ProductInBill_K3();
                oPda.omodel = new ClsKf_ProductInBillMain_K3 { HInterID = lngKey, HBillNo = sNo, HBillerID = 7, FDeptID = 11 };
                Assert.True(oPda.AddBill_WMS_PDA(ref sReturn));
                return oPda;
            };
            // 5 in and 2 back leave the order at 3; the blue line carries order 80 and the header
            // source type 85.
            Assert.True(Bill(301, "C1", "G1", 5).AddBill_PDA(ref sReturn));
            Assert.True(Bill(302, "C2", "G2", 2).AddBill_PDA_Red(ref sReturn));
            Assert.Equal(3.0, Convert.ToDouble(One("select FStockQty from ICMO")));
            Assert.Equal(80L, Convert.ToInt64(One("select FICMOInterID from ICStockBillEntry where FInterID=301")));
            Assert.Equal(85L, Convert.ToInt64(One("select FSelTranType from ICStockBill where FInterID=301")));

            // A new scan G3 of 1 on bill 301 makes CheckAddBill_PDA bring its lines to 5 + 1 = 6
            // and set checker 7.
            ClsKf_ProductInBill_K3 oBill = Bill(301, "C1", "G3", 1);
            Assert.True(oBill.CheckAddBill_PDA(ref sReturn));
            Assert.Equal(6.0, Convert.ToDouble(One("select sum(FQty) from ICStockBillEntry where FInterID=301")));
            Assert.Equal(7L, Convert.ToInt64(One("select FCheckerID from ICStockBill where FInterID=301")));
            Assert.True(oBill.CheckBill_PDA(ref sReturn));
            TestDb.Sql("insert into KF_PonderationBillMain_Audit_Temp (HInterID,HBillType,HBarCode) select HInterID,HBillType,HBarCode from KF_PonderationBillMain_Temp");
            Assert.True(oBill.Audit_PDA(ref sReturn));
            // After check and audit, bill 301 has two scan-level lines, G1 and G3.
            Assert.True(oBill.ShowBill_Scheme(301, ref sReturn));
            Assert.Equal(2, oBill.DetailSubColl.Count);

            // The extra condition is appended to the barcode query and must start with " and"; a
            // match gives a DataSet whose first row holds number C1, no match gives null.
            Assert.Equal("C1", oBill.GetInfoByHBarCode("G3", " and HInterID=301").Tables[0].Rows[0]["HBillNo"]);
            Assert.Null(oBill.GetInfoByHBarCode("G3", " and HInterID=302"));
            // The barcode lookup gives the quantity 5 saved for G1 and null for an unknown
            // barcode.
            Assert.Equal(5, oBill.get_SellOutInfoByBarCode("G1").Fauxqty);
            Assert.Null(oBill.get_SellOutInfoByBarCode("NONE"));
        }

        [Fact]
        public void ProductInClosedPeriodLeavesNothing()
        {
            // The current period is set to year 2999, period 1, before the scan and WMS lines for
            // bill 301 are written.
            TestDb.Sql("insert into t_SystemProfile (FCategory,FKey,FValue) values ('IC','CurrentYear','2999'), ('IC','CurrentPeriod','1')");
            Scan("2", 301, "G1", "85", 80, 5);
            TestDb.Sql("exec h_p_Kf_ICStockBillSub_WMS_Insert 301,'2','C1'");
            ClsKf_ProductInBill_K3 oBill = new ClsKf_ProductInBill_K3();
            oBill.omodel = new ClsKf_ProductInBillMain_K3 { HInterID = 301, HBillNo = "C1" };
            string sReturn = "";
            // The save must throw and leave no header or line in ICStockBill or ICStockBillEntry.
            Assert.Throws<Exception>(() => oBill.AddBill_PDA(ref sReturn));
            Assert.Equal(0L, Convert.ToInt64(One("select (select count(*) from ICStockBill) + (select count(*) from ICStockBillEntry)")));
        }
    }
}
