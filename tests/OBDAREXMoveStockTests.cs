/*
 * Exercises the purchase and product stock-in bills and the move-stock bill against a database
 * that TestDb empties before every test. Handheld scans are seeded as KF_PonderationBillMain_Temp
 * rows keyed by bill ID and bill type. A save method then builds the stock bill from those rows.
 * Assertions read the stock bill tables, the source documents whose quantities are written back,
 * and barcode stock. Save methods are called directly or by name through reflection, and each
 * failure case also checks that no partial rows were left behind.
 */
using System;
using System.Data;
using Pub_Class;
using Xunit;

namespace DAL.Tests
{
    /// <summary>The OBDAREX purchase and product stock-in bills (K3 tables) and the move-stock bill, saved from handheld scans.</summary>
    public class OBDAREXMoveStockTests
    {
        /// <summary>
        /// Every test starts empty; user 7 is added so that biller ID 7 can resolve to a maker name
        /// when a bill is shown.
        /// </summary>
        public OBDAREXMoveStockTests()
        {
            TestDb.Reset();
            TestDb.Sql("insert into t_User (FUserID,FName) values (7,'Wang')");
        }

        /// <summary>
        /// Adds one scan row. The batch is always B1 and the source bill number is S followed by
        /// the source ID. Text values are pasted into the SQL, so they must contain no quotes. The
        /// purchase tests use bill type "1", the product tests "2" and the move tests "1207"; each
        /// save picks only its own type.
        /// </summary>
        private static void Scan(long lInterID, string sType, string sBarCode, long lMater, double dQty, long lWh, long lSCWh, long lSrcID, long lSrcEntry, string sSrcType = "")
        {
            TestDb.Sql("insert into KF_PonderationBillMain_Temp (HInterID,HBillType,HBarCode,HMaterID,HBatchNo,HQty,HWhID,HSCWHID,HSourceInterID,HSourceEntryID,HSourceBillType,HSourceBillNo,HMaker) values ("
                + lInterID + ",'" + sType + "','" + sBarCode + "'," + lMater + ",'B1'," + dQty + "," + lWh + "," + lSCWh + "," + lSrcID + "," + lSrcEntry + ",'" + sSrcType + "','S" + lSrcID + "','Wang')");
        }

        /// <summary>
        /// Reads the first cell of the first row and throws if the query returns no rows, which is
        /// why some queries below append union all select 0.
        /// </summary>
        private static object One(string sSql)
        {
            return TestDb.Sql(sSql).Rows[0][0];
        }

        /// <summary>
        /// Calls a method that takes one ref string, looked up by name. Reflection writes the ref
        /// value back into oArgs, so the message is read from oArgs[0] after the call. An exception
        /// thrown inside the method arrives wrapped in TargetInvocationException.
        /// </summary>
        private static bool Call(object oBill, string sMethod, out string sReturn)
        {
            object[] oArgs = { "" };
            bool bOK = (bool)oBill.GetType().GetMethod(sMethod).Invoke(oBill, oArgs);
            sReturn = (string)oArgs[0];
            return bOK;
        }

        /// <summary>
        /// Purchase header with bill number WIN plus the ID, biller 7 and supplier 3. The
        /// explanation contains an apostrophe, so every save path that writes it must handle a
        /// quote in text.
        /// </summary>
        private static ClsKf_POStockInBill_OBDAREX POBill(long lInterID)
        {
            ClsKf_POStockInBill_OBDAREX oBill = new ClsKf_POStockInBill_OBDAREX();
            oBill.omodel.HInterID = lInterID; oBill.omodel.HBillNo = "WIN" + lInterID; oBill.omodel.HBillType = oBill.BillType;
            oBill.omodel.HBillerID = 7; oBill.omodel.HSupID = 3; oBill.omodel.HExplanation = "it's";
            return oBill;
        }

        // ---------- OBDAREX purchase and product stock-in ----------

        [Fact]
        public void StockInSaveAndChangeWriteNothingShowReadsK3()
        {
            string sReturn = "";
            ClsKf_POStockInBill_OBDAREX oPO = POBill(1001);
            ClsKf_ProductInBill_OBDAREX oProd = new ClsKf_ProductInBill_OBDAREX();
            // All four add and modify calls report success, yet no ICStockBill row appears; only
            // ShowBill touches the stock bill tables.
            Assert.True(oPO.AddBill(ref sReturn) && oPO.ModifyBill(1001, ref sReturn) && oProd.AddBill(ref sReturn) && oProd.ModifyBill(1001, ref sReturn));
            Assert.Equal(0L, One("select count(*) from ICStockBill"));

            // FROB 1 must show as HRedBlueFlag true, and checker 0 must show as an empty checker
            // name.
            TestDb.Sql("insert into ICStockBill (FInterID,FBillNo,FTranType,Fdate,FROB,FSupplyID,FDCStockID,FBillerID,FCheckerID,FNote) values (1001,'WIN1',1,'2026-03-04',1,3,5,7,0,'n')");
            // Entry 2 is inserted before entry 1, so the shown order of materials 11 then 12
            // proves the lines are sorted by entry ID.
            TestDb.Sql("insert into ICStockBillEntry (FInterID,FEntryID,FItemID,FAuxQty,FBatchNo,FICMOInterID) values (1001,2,12,4,'B2',9),(1001,1,11,5,'B1',8)");
            Assert.True(oPO.ShowBill(1001, ref sReturn));
            Assert.Equal("WIN1", oPO.omodel.HBillNo);
            Assert.True(oPO.omodel.HRedBlueFlag);
            Assert.Equal(3L, oPO.omodel.HSupID);
            Assert.Equal("Wang", oPO.omodel.HMaker);
            Assert.Equal("", oPO.omodel.HChecker);
            Assert.Equal(new long[] { 11, 12 }, oPO.DetailColl.ConvertAll(x => x.HMaterID).ToArray());
            // The product bill reads the same rows; its first line is entry 1, with task 8 and
            // quantity 5.
            Assert.True(oProd.ShowBill(1001, ref sReturn));
            Assert.Equal(5L, oProd.omodel.FDCStockID);
            Assert.Equal(8L, oProd.DetailColl[0].FICMOInterID);
            Assert.Equal(5.0, oProd.DetailColl[0].Fauxqty);
            // Bill 1002 does not exist. The || stops after the first false, and the not-found
            // message below comes from that purchase show.
            Assert.False(oPO.ShowBill(1002, ref sReturn) || oProd.ShowBill(1002, ref sReturn));
            Assert.Equal("单据未找到！", sReturn);
        }

        [Fact]
        public void StockInDeleteAndBillNumberCheckByTranType()
        {
            string sReturn = "";
            // WIN1 has trade type 1 and WIN2 type 2; each bill class looks for duplicates only
            // among its own type.
            TestDb.Sql("insert into ICStockBill (FInterID,FBillNo,FTranType) values (1001,'WIN1',1),(1002,'WIN2',2)");
            ClsKf_POStockInBill_OBDAREX oPO = new ClsKf_POStockInBill_OBDAREX();
            ClsKf_ProductInBill_OBDAREX oProd = new ClsKf_ProductInBill_OBDAREX();
            // On a new bill WIN1 clashes. When editing bill 1001, its own number does not count.
            // WIN2 is the other type for the purchase bill, but the product bill sees it and
            // returns the duplicate message.
            Assert.True(oPO.IsExistBillNo(ref sReturn, "WIN1", ClsPub.Enum_BillStatus.AddNew, 0));
            Assert.False(oPO.IsExistBillNo(ref sReturn, "WIN1", ClsPub.Enum_BillStatus.EDIT, 1001));
            Assert.False(oPO.IsExistBillNo(ref sReturn, "WIN2", ClsPub.Enum_BillStatus.AddNew, 0));
            Assert.True(oProd.IsExistBillNo(ref sReturn, "WIN2", ClsPub.Enum_BillStatus.AddNew, 0));
            Assert.Equal("单号重复", sReturn);
            // One delete per type removes both headers.
            Assert.True(oPO.DeleteBill(1001, ref sReturn) && oProd.DeleteBill(1002, ref sReturn));
            Assert.Equal(0L, One("select count(*) from ICStockBill"));
        }

        /// <summary>
        /// Each row gives the PDA save method, the sign of quantities (1 blue, -1 red), the source
        /// table written back, the FStockQty expected there, and the FOrderInterID expected on the
        /// line, which is 501 only for the order variants.
        /// </summary>
        [Theory]
        [InlineData("AddBill_PDA", 1, "POInStockEntry", 5, 0)]
        [InlineData("AddBill_PDA_Red", -1, "POInStockEntry", 5, 0)]
        [InlineData("AddBill_PDA_POOrder", 1, "POOrderEntry", 5, 501)]
        [InlineData("AddBill_PDA_POOrder_Red", -1, "POOrderEntry", -5, 501)]
        public void PurchaseStockInPdaSavesFromScans(string sMethod, int iROB, string sSource, double dStockQty, long lOrderID)
        {
            // Entry 501/1 exists in both source tables, so every variant has a line to update.
            TestDb.Sql("insert into POInStockEntry (FInterID,FEntryID) values (501,1)");
            TestDb.Sql("insert into POOrderEntry (FInterID,FEntryID) values (501,1)");
            // A1 and A2 share material 11 and source 501/1 and merge into one line of 3 + 2 = 5.
            // A3, with material 12 and source 502, becomes the second line. P1 has bill type 2 and
            // is left out, so exactly two lines are expected.
            Scan(1001, "1", "A1", 11, 3, 5, 0, 501, 1);
            Scan(1001, "1", "A2", 11, 2, 5, 0, 501, 1);
            Scan(1001, "1", "A3", 12, 4, 5, 0, 502, 1);
            Scan(1001, "2", "P1", 13, 9, 5, 0, 501, 1);
            string sReturn;
            Assert.True(Call(POBill(1001), sMethod, out sReturn), sReturn);
            DataTable oLines = TestDb.Sql("select FItemID,FQty,FEntryID,FOrderInterID from ICStockBillEntry where FInterID=1001 order by FEntryID");
            Assert.Equal(2, oLines.Rows.Count);
            // The merged line holds 5 for blue and -5 for red.
            Assert.Equal(5.0 * iROB, Convert.ToDouble(oLines.Rows[0]["FQty"]));
            Assert.Equal(lOrderID, Convert.ToInt64(oLines.Rows[0]["FOrderInterID"]));
            // The saved header is already audited (status 1, checker 7, trade type 1), and FROB
            // carries the sign.
            Assert.Equal(iROB, Convert.ToInt32(One("select FROB from ICStockBill where FInterID=1001 and FStatus=1 and FCheckerID=7 and FTranType=1")));
            Assert.Equal(dStockQty, Convert.ToDouble(One("select FStockQty from " + sSource + " where FInterID=501")));
        }

        [Fact]
        public void PurchaseStockInWithoutScansIsRefusedAndLeavesNothing()
        {
            string sReturn;
            // With no scans for 1001 the save throws rather than returning false. The header count
            // then shows that nothing was written.
            Assert.Throws<System.Reflection.TargetInvocationException>(() => Call(POBill(1001), "AddBill_PDA", out sReturn));
            Assert.Equal(0L, One("select count(*) from ICStockBill"));
        }

        [Fact]
        public void StockInWmsSavesKeepTheBarcodesForTheSchemeView()
        {
            string sReturn = "";
            // One purchase scan and two product scans share bill ID 1001, so each bill must take
            // only its own type.
            Scan(1001, "1", "A1", 11, 3, 5, 0, 501, 1);
            Scan(1001, "2", "P1", 13, 9, 6, 0, 8, 1);
            Scan(1001, "2", "P2", 13, 1, 6, 0, 8, 1);
            ClsKf_POStockInBill_OBDAREX oPO = POBill(1001);
            // Saving twice still leaves a single barcode row, so a repeat save replaces the
            // earlier rows instead of adding to them.
            Assert.True(oPO.AddBill_WMS_PDA(ref sReturn) && oPO.AddBill_WMS_PDA(ref sReturn));
            Assert.True(oPO.ShowBill_Scheme(1001, ref sReturn));
            Assert.Equal("A1", Assert.Single(oPO.DetailSubColl).HBarCode);
            Assert.Equal(501L, oPO.DetailSubColl[0].HSourceInterID);

            ClsKf_ProductInBill_OBDAREX oProd = new ClsKf_ProductInBill_OBDAREX();
            oProd.omodel.HInterID = 1001; oProd.omodel.HBillNo = "PIN1";
            // This is a leftover product barcode row with status 1. After the save it is missing
            // from the shown barcodes, and no row in the table keeps a nonzero status.
            TestDb.Sql("insert into Kf_ICStockBillSub_WMS (HInterID,HBillType,HBarCode,HStatus) values (1001,'2','OLD',1)");
            Assert.True(oProd.AddBill_WMS_PDA(ref sReturn));
            Assert.True(oProd.ShowBill_Scheme(1001, ref sReturn));
            Assert.Equal(new[] { "P1", "P2" }, oProd.DetailSubColl.ConvertAll(x => x.HBarCode).ToArray());
            // The second barcode keeps warehouse 6 from its scan.
            Assert.Equal(6L, oProd.DetailSubColl[1].HWhID);
            Assert.Equal(0L, One("select sum(HStatus) from Kf_ICStockBillSub_WMS"));
        }

        [Fact]
        public void ProductStockInPdaSavesBlueAndRedAgainstTheProductionTask()
        {
            string sReturn = "";
            // Task 8 has 12 finished and 0 already stocked.
            TestDb.Sql("insert into ICMO (FInterID,FBillNo,FQtyFinish,FStockQty) values (8,'MO8',12,0)");
            // Bill 1001 gets 9 + 1 = 10 from P1 and P2; bill 1002 gets a single scan of 4 for the
            // red save.
            Scan(1001, "2", "P1", 13, 9, 6, 0, 8, 1);
            Scan(1001, "2", "P2", 13, 1, 6, 0, 8, 1);
            Scan(1002, "2", "P1", 13, 4, 6, 0, 8, 1);
            ClsKf_ProductInBill_OBDAREX oProd = new ClsKf_ProductInBill_OBDAREX();
            oProd.omodel.HInterID = 1001; oProd.omodel.HBillNo = "PIN1"; oProd.omodel.HBillerID = 7; oProd.omodel.FDeptID = 2;
            Assert.True(oProd.AddBill_PDA(ref sReturn), sReturn);
            // The blue save adds 10 to the task's stocked quantity (0 + 10 = 10), and the entry
            // takes the scan's source bill number S8.
            Assert.Equal(10.0, Convert.ToDouble(One("select FStockQty from ICMO")));
            Assert.Equal("S8", One("select FICMOBillNo from ICStockBillEntry where FInterID=1001"));
            Assert.Equal(1, Convert.ToInt32(One("select FStatus from ICStockBill where FInterID=1001 and FTranType=2 and FROB=1")));

            // The same object is reused by switching the header to bill 1002.
            oProd.omodel.HInterID = 1002; oProd.omodel.HBillNo = "PIN2";
            Assert.True(oProd.AddBill_PDA_Red(ref sReturn), sReturn);
            // The red save subtracts its 4 (10 - 4 = 6) and stores the line quantity as negative.
            Assert.Equal(6.0, Convert.ToDouble(One("select FStockQty from ICMO")));
            Assert.Equal(-4.0, Convert.ToDouble(One("select FQty from ICStockBillEntry where FInterID=1002")));
        }

        [Fact]
        public void ProductStockInBeyondTheReportedQuantityIsRolledBack()
        {
            string sReturn = "";
            // Five of the 12 finished are already stocked, so adding 9 would reach 14, above 12.
            TestDb.Sql("insert into ICMO (FInterID,FBillNo,FQtyFinish,FStockQty) values (8,'MO8',12,5)");
            Scan(1001, "2", "P1", 13, 9, 6, 0, 8, 1);
            ClsKf_ProductInBill_OBDAREX oProd = new ClsKf_ProductInBill_OBDAREX();
            oProd.omodel.HInterID = 1001; oProd.omodel.HBillNo = "PIN1"; oProd.omodel.HBillerID = 7;
            // The save is refused with a message naming MO8. Stocked stays 5 and no entry remains,
            // so the whole save is rolled back.
            Assert.False(oProd.AddBill_PDA(ref sReturn));
            Assert.Equal("生产任务单MO8累计入库数量超过汇报数量！", sReturn);
            Assert.Equal(5.0, Convert.ToDouble(One("select FStockQty from ICMO")));
            Assert.Equal(0L, One("select count(*) from ICStockBillEntry"));
        }

        [Fact]
        public void ProductStockInLooksUpByBarcode()
        {
            // The barcode contains a quote, written as '' in SQL and passed plainly below, so the
            // lookup must quote its argument.
            TestDb.Sql("insert into Gy_BarCodeBill (HBarCode,HMaterID,HQty,HBatchNo,HPrice) values ('P''1',13,4,'B1',2.5)");
            TestDb.Sql("insert into Kf_ICStockBillSub_WMS (HInterID,HBillType,HBarCode,HMaterID,HQty) values (1001,'2','P1',13,4),(1002,'2','P1',13,1),(1003,'1','P1',13,1)");
            TestDb.Sql("insert into ICStockBill (FInterID,FBillNo,FTranType) values (1001,'PIN1',2)");
            ClsKf_ProductInBill_OBDAREX oProd = new ClsKf_ProductInBill_OBDAREX();
            Model.ClsKf_ProductInBillSub_OBDAREX oLine = oProd.get_SellOutInfoByBarCode("P'1");
            Assert.Equal(13L, oLine.FItemID);
            // The amount is quantity times price: 4 × 2.5 = 10.
            Assert.Equal(10.0, oLine.Famount);
            Assert.Equal("P'1", oLine.HBarCode);
            Assert.Null(oProd.get_SellOutInfoByBarCode("X"));
            // P1 appears in type-2 bills 1001 and 1002; the type-1 row for 1003 is excluded. The
            // second argument is appended as an extra condition: only 1001 has HQty 4, and its
            // bill number PIN1 comes from ICStockBill.
            Assert.Equal(2, oProd.GetInfoByHBarCode("P1", "").Tables[0].Rows.Count);
            Assert.Equal("PIN1", oProd.GetInfoByHBarCode("P1", " and HQty=4").Tables[0].Rows[0]["HBillNo"]);
            // A barcode with no rows gives null, not an empty set.
            Assert.Null(oProd.GetInfoByHBarCode("X", ""));
        }

        // ---------- move stock ----------

        private static ClsKf_MoveStockBill MoveBill(long lInterID, string sAutoCheck, string sWMSCtl, string sSaveUpdate)
        {
            // The parameters are a single Xt_SystemParameter row updated in place, so the flags
            // must be set before the bill saves.
            TestDb.Sql("update Xt_SystemParameter set Kf_MoveStockBill_AutoCheck='" + sAutoCheck + "',WMS_ERPStockCtl='" + sWMSCtl + "',Kf_SaveUpdateStock='" + sSaveUpdate + "'");
            ClsKf_MoveStockBill oBill = new ClsKf_MoveStockBill();
            // Stock moves from HSCWHID 1, where MoveScans puts the barcodes, to HWHID 2.
            oBill.omodel.HInterID = lInterID; oBill.omodel.HBillNo = "DB" + lInterID; oBill.omodel.HDate = new DateTime(2026, 3, 4);
            oBill.omodel.HMaker = "Wang"; oBill.omodel.HBillerID = 7; oBill.omodel.HWHID = 2; oBill.omodel.HSCWHID = 1;
            return oBill;
        }

        private static void MoveScans(long lInterID, string sSrcType)
        {
            // Barcodes M1 and M2 hold 3 and 2 in warehouse 1. The scans move both to warehouse 2,
            // 5 in total, against source 601/1 with the given source type.
            TestDb.Sql("insert into Kf_ICInventory (HBarCode,HMaterID,HWHID,HBatchNo,HQty) values ('M1',11,1,'B1',3),('M2',11,1,'B1',2)");
            Scan(lInterID, "1207", "M1", 11, 3, 2, 1, 601, 1, sSrcType);
            Scan(lInterID, "1207", "M2", 11, 2, 2, 1, 601, 1, sSrcType);
        }

        /// <summary>
        /// Each row gives the AutoCheck flag, the SaveUpdate flag, the expected bill status (2
        /// audited, 1 not) and the stock expected in warehouse 2.
        /// </summary>
        [Theory]
        [InlineData("Y", "N", 2, 5)]
        [InlineData("Y", "Y", 2, 5)]
        [InlineData("N", "Y", 1, 5)]
        [InlineData("N", "N", 1, 0)]
        public void MoveStockPdaSaveFromScans(string sAutoCheck, string sSaveUpdate, int iStatus, double dMoved)
        {
            string sReturn = "";
            // PPBomEntry 601/1 is the source line for source type 88.
            TestDb.Sql("insert into PPBomEntry (FInterID,FEntryID) values (601,1)");
            MoveScans(1001, "88");
            ClsKf_MoveStockBill oBill = MoveBill(1001, sAutoCheck, "Y", sSaveUpdate);
            Assert.True(oBill.AddBill_PDA(ref sReturn), sReturn);
            // Year and period are taken from the header date, which falls in month 3.
            Assert.Equal(iStatus, Convert.ToInt32(One("select HBillStatus from Kf_ICStockBillMain where HInterID=1001 and HYear=2026 and HPeriod=3")));
            Assert.Equal(5.0, Convert.ToDouble(One("select HQty from Kf_ICStockBillSub where HInterID=1001")));
            Assert.Equal(5.0, Convert.ToDouble(One("select HMoveStockQty from PPBomEntry")));
            // The trade type 41 bill is written in every case, with a status one below the local
            // one: 1 when audited, 0 otherwise.
            Assert.Equal(iStatus - 1, Convert.ToInt32(One("select FStatus from ICStockBill b join ICStockBillEntry e on e.FInterID=b.FInterID where FTranType=41 and FBillNo='DB1001' and FQty=5")));
            // Stock reaches warehouse 2 when the bill is audited or SaveUpdate is Y; with both N
            // it stays 0. The union all select 0 gives One a row when the view has none.
            Assert.Equal(dMoved, Convert.ToDouble(One("select 即时库存 from h_v_KF_ICInventoryList where HWHID=2 union all select 0")));

            // Both scans merge into one detail line from source 601, while the barcode view keeps
            // one row per scan. The checker name appears only when the bill is audited.
            Assert.True(oBill.ShowBill(1001, ref sReturn) && oBill.ShowBill_Scheme(1001, ref sReturn));
            Assert.Equal(1L, oBill.omodel.HSCWHID);
            Assert.Equal(iStatus == 2 ? "Wang" : "", oBill.omodel.HChecker);
            Assert.Equal(601L, Assert.Single(oBill.DetailColl).HSourceInterID);
            Assert.Equal(new[] { "M1", "M2" }, oBill.DetailSubColl.ConvertAll(x => x.HBarCode).ToArray());
            Assert.Equal(1L, oBill.DetailSubColl[0].HSCWhID);
        }

        [Fact]
        public void MoveStockBeyondBarcodeStockIsRolledBack()
        {
            string sReturn = "";
            // M3 has stock only in warehouse 3, not in source warehouse 1, so its scan has nothing
            // to move.
            MoveScans(1001, "");
            TestDb.Sql("insert into Kf_ICInventory (HBarCode,HMaterID,HWHID,HBatchNo,HQty) values ('M3',11,3,'B1',1)");
            Scan(1001, "1207", "M3", 11, 1, 2, 1, 601, 1);
            ClsKf_MoveStockBill oBill = MoveBill(1001, "Y", "Y", "Y");
            Assert.False(oBill.AddBill_PDA(ref sReturn));
            Assert.Equal("条码M3库存不足！", sReturn);
            // Neither the local nor the ERP header is saved, and warehouse 1 still holds 3 + 2 =
            // 5.
            Assert.Equal(0L, One("select (select count(*) from Kf_ICStockBillMain) + (select count(*) from ICStockBill)"));
            Assert.Equal(5.0, Convert.ToDouble(One("select sum(HQty) from Kf_ICInventory where HWHID=1")));
        }

        [Fact]
        public void MoveStockNeedsParametersAndADate()
        {
            string sReturn = "";
            MoveScans(1001, "");
            ClsKf_MoveStockBill oBill = MoveBill(1001, "Y", "Y", "Y");
            // A MinValue date makes both save paths fail.
            oBill.omodel.HDate = DateTime.MinValue;
            Assert.False(oBill.AddBill_PDA(ref sReturn) || oBill.AddBill_PDA_MoveStockRequest(ref sReturn));
            TestDb.Sql("delete from Xt_SystemParameter");
            // With the parameter row deleted, the sales-out save reports the parameter failure
            // even though the date is still MinValue, so parameters are checked before the date.
            Assert.False(oBill.AddBill_PDA_SeOutStock(ref sReturn));
            Assert.StartsWith("获取系统参数失败", sReturn);
            Assert.Equal(0L, One("select count(*) from Kf_ICStockBillMain"));
        }

        [Theory]
        [InlineData("Y", 2, 5)]
        [InlineData("N", 1, 0)]
        public void MoveStockPdaSaveFromSalesOut(string sAutoCheck, int iStatus, double dMoved)
        {
            string sReturn = "";
            TestDb.Sql("insert into Xs_SeOutStockBillSub (HInterID,HEntryID,HQty) values (601,1,8)");
            MoveScans(1001, "1402");
            // SaveUpdate is N, so stock moves only when AutoCheck is Y.
            ClsKf_MoveStockBill oBill = MoveBill(1001, sAutoCheck, "Y", "N");
            Assert.True(oBill.AddBill_PDA_SeOutStock(ref sReturn), sReturn);
            Assert.Equal(5.0, Convert.ToDouble(One("select HRelationQty from Xs_SeOutStockBillSub")));
            Assert.Equal(iStatus, Convert.ToInt32(One("select HBillStatus from Kf_ICStockBillMain")));
            Assert.Equal(iStatus - 1, Convert.ToInt32(One("select FStatus from ICStockBill where FTranType=41")));
            Assert.Equal(dMoved, Convert.ToDouble(One("select 即时库存 from h_v_KF_ICInventoryList where HWHID=2 union all select 0")));
        }

        [Fact]
        public void MoveStockPdaSaveFromMoveRequestIsCheckedAndReplacesAnEarlierSave()
        {
            string sReturn = "";
            TestDb.Sql("insert into Kf_MoveStockRequestBillSub (HInterID,HEntryID,HQty) values (601,1,8)");
            MoveScans(1001, "1206");
            // With every flag N the bill is still saved audited, and no ERP bill is written.
            ClsKf_MoveStockBill oBill = MoveBill(1001, "N", "N", "N");
            Assert.True(oBill.AddBill_PDA_MoveStockRequest(ref sReturn), sReturn);
            Assert.Equal(5.0, Convert.ToDouble(One("select HRelationQty from Kf_MoveStockRequestBillSub")));
            Assert.Equal("Wang", One("select HChecker from Kf_ICStockBillMain where HBillStatus=2"));
            // Saving the same bill again still leaves one header, 5 in the lines and a related
            // quantity of 5, so the earlier save is undone and rewritten, not added to.
            Assert.True(oBill.AddBill_PDA_MoveStockRequest(ref sReturn), sReturn);
            Assert.Equal(5.0, Convert.ToDouble(One("select HRelationQty from Kf_MoveStockRequestBillSub")));
            Assert.Equal(5.0, Convert.ToDouble(One("select sum(HQty) from Kf_ICStockBillSub")));
            Assert.Equal(1L, One("select count(*) from Kf_ICStockBillMain"));
            Assert.Equal(0L, One("select count(*) from ICStockBill"));
        }

        [Fact]
        public void MoveStockRequestOrderStockIsUpdatedWhenTheMoveIsSavedFromScans()
        {
            string sReturn = "";
            TestDb.Sql("insert into Kf_MoveStockRequestBillSub (HInterID,HEntryID,HQty) values (601,1,8)");
            // One batch of two statements adds an ICStockBill 1001 of trade type 1 whose entry has
            // a committed quantity of 4.
            TestDb.Sql("insert into ICStockBill (FInterID,FTranType) values (1001,1) insert into ICStockBillEntry (FInterID,FEntryID,FCommitQty) values (1001,1,4)");
            MoveScans(1001, "1206");
            // The plain PDA save with source type 1206 writes 5 to the request line's HStockQty.
            // The ICStockBill entry with the same ID keeps its committed quantity of 4.
            Assert.True(MoveBill(1001, "N", "N", "Y").AddBill_PDA(ref sReturn), sReturn);
            Assert.Equal(5.0, Convert.ToDouble(One("select HStockQty from Kf_MoveStockRequestBillSub")));
            Assert.Equal(4.0, Convert.ToDouble(One("select FCommitQty from ICStockBillEntry where FInterID=1001")));
        }

        [Fact]
        public void MoveStockStockCheckWarehouseCheckAndBarcodeRemoval()
        {
            string sReturn = "";
            // Batch B'1 contains a quote, and M2 has zero stock.
            TestDb.Sql("insert into Kf_ICInventory (HBarCode,HMaterID,HWHID,HBatchNo,HQty) values ('M1',11,1,'B''1',3),('M2',11,1,'B2',0)");
            ClsKf_MoveStockBill oBill = new ClsKf_MoveStockBill();
            // The check is true only when material, warehouse and batch match a row with positive
            // stock.
            Assert.True(oBill.CheckStockQty(11, 1, "B'1"));
            Assert.False(oBill.CheckStockQty(11, 1, "B2"));
            Assert.False(oBill.CheckStockQty(11, 2, "B'1"));

            // Bill 1 is unaudited (status 1) and bill 2 is audited (status 2).
            TestDb.Sql("insert into Kf_ICStockBillMain (HInterID,HBillNo,HBillStatus) values (1,'DB1',1),(2,'DB2',2)");
            // The second argument chooses the mode. With 1 an audited bill is refused; with 2 an
            // audited bill passes and an unaudited one fails. A missing bill fails with the
            // not-exist message, which here comes from the second call because the || does not
            // stop early.
            Assert.True(oBill.CheckKF(1, 1, ref sReturn));
            Assert.False(oBill.CheckKF(2, 1, ref sReturn));
            Assert.Equal("单据已审核，不能修改！", sReturn);
            Assert.True(oBill.CheckKF(2, 2, ref sReturn));
            Assert.False(oBill.CheckKF(1, 2, ref sReturn) || oBill.CheckKF(3, 1, ref sReturn));
            Assert.Equal("单据不存在！", sReturn);

            TestDb.Sql("insert into Kf_ICStockBillSub_WMS (HInterID,HBillType,HBarCode) values (1,'1207','M1'),(1,'1207','M2')");
            // HItemID is assigned by the database; removing by it deletes only M1.
            long lItemID = Convert.ToInt64(One("select HItemID from Kf_ICStockBillSub_WMS where HBarCode='M1'"));
            Assert.True(oBill.Sub_DelBarCode(lItemID, ref sReturn));
            Assert.Equal("M2", One("select HBarCode from Kf_ICStockBillSub_WMS"));
        }
    }
}
