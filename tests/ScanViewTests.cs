/*
 * Runs two view classes against two scan tables and checks they agree:
 * ClsKF_PonderationBillMain_Temp_View reads KF_PonderationBillMain_Temp, and the Audit class reads
 * KF_PonderationBillMain_Audit_Temp. The constructor resets the database and seeds barcode stock,
 * ERP stock, a customer material and a place capacity. It then writes identical scan rows into
 * both tables, so most tests run one query through both objects and expect the same answer. Each
 * expected quantity is traced from those seeded rows.
 */
using System.Data;
using Xunit;

namespace DAL.Tests
{
    public class ScanViewTests
    {
        /// <summary>
        /// xUnit builds a new test-class instance for every test, so each test gets fresh view
        /// objects and a freshly seeded database.
        /// </summary>
        readonly ClsKF_PonderationBillMain_Temp_View oTemp = new ClsKF_PonderationBillMain_Temp_View();
        readonly ClsKF_PonderationBillMain_Audit_Temp_View oAudit = new ClsKF_PonderationBillMain_Audit_Temp_View();

        // Stock: B0 (material 1, batch L0, oldest), B1 and B3 (material 1, L1), B2 (material 2, L2); ERP stock of 1/L1 and 2/L2.
        // Bill 100 'OUT' scanned B1 twice (4 + 2, pack V1 of 6) and B2 (8, pack V2 of 9), the same in both scan tables; B2 once off line.
        public ScanViewTests()
        {
            // Reset has to come first, so every test sees only the rows inserted below.
            TestDb.Reset();
            // Place 11 ends up holding B0 (5) and B1 (10), so 15 in all, against a capacity of 30.
            // B3 lies at place 12 and has no ERP row. The ERP quantities match the barcode
            // quantities of B1 and B2.
            TestDb.Sql("insert into Kf_ICInventory (HBarCode, HMaterID, HBatchNo, HWHID, HSPID, HQty, HInDate) values ('B0', 1, 'L0', 1, 11, 5, '2024-01-01') "
                + "insert into Kf_ICInventory (HBarCode, HMaterID, HBatchNo, HWHID, HSPID, HQty, HInDate) values ('B1', 1, 'L1', 1, 11, 10, '2024-01-05') "
                + "insert into Kf_ICInventory (HBarCode, HMaterID, HBatchNo, HWHID, HSPID, HQty, HInDate) values ('B3', 1, 'L1', 1, 12, 10, '2024-01-06') "
                + "insert into Kf_ICInventory (HBarCode, HMaterID, HBatchNo, HWHID, HSPID, HQty, HInDate) values ('B2', 2, 'L2', 2, 21, 8, '2024-01-03') "
                + "insert into ICInventory (FItemID, FStockID, FStockPlaceID, FBatchNo, FQty) values (1, 1, 11, 'L1', 10) "
                + "insert into ICInventory (FItemID, FStockID, FStockPlaceID, FBatchNo, FQty) values (2, 2, 21, 'L2', 8) "
                + "insert into t_CusMaterial (FCustID, FItemID, FCusNumber) values (9, 1, 'CP-1') "
                + "insert into Kf_StockPlaceCapacity (HSPID, HMaxQty) values (11, 30)");
            // Both scan tables get the same rows, so the Temp and Audit queries can be checked
            // against one set of expectations.
            foreach (string sTable in new[] { "KF_PonderationBillMain_Temp", "KF_PonderationBillMain_Audit_Temp" })
            {
                // The column list is repeated before each row, so the four inserts run as one
                // batch.
                string sInsert = "insert into " + sTable + " (HInterID, HBillType, HBarCode, HMaterID, HBatchNo, HWhID, HStockPlaceID, HQty, HSourceInterID, HSourceEntryID, HVDAPack, HVDAQty, HMakeDate) values ";
                // Identity values come out in insert order: B1's scans are items 1 and 2, B2's
                // bill scan is item 3, and the row with HInterID 0 is item 4.
                TestDb.Sql(sInsert + "(100, 'OUT', 'B1', 1, 'L1', 1, 11, 4, 7, 1, 'V1', 6, '2024-02-01 10:00') "
                    + sInsert + "(100, 'OUT', 'B1', 1, 'L1', 1, 11, 2, 7, 1, 'V1', 6, '2024-02-01 11:00') "
                    + sInsert + "(100, 'OUT', 'B2', 2, 'L2', 2, 21, 8, 7, 2, 'V2', 9, '2024-02-01 09:00') "
                    + sInsert + "(0, 'OUT', 'B2', 2, 'L2', 2, 21, 1, 0, 0, '', 0, '2024-02-01 08:00')");
            }
        }

        /// <summary>
        /// Reads HQty from row i of the first table. Tests that expect no result use Assert.Null
        /// instead, since a null DataSet cannot be indexed here.
        /// </summary>
        static double Qty(DataSet Ds, int i = 0) { return Pub_Class.ClsPub.isDoule(Ds.Tables[0].Rows[i]["HQty"]); }

        [Fact]
        public void ScansOfABill_AllSummedByPlaceOffLineAndLatest()
        {
            foreach (var oView in new DBUtility.ClsGy_Base_View[] { oTemp, oAudit })
            {
                // The query methods are called on the concrete objects, so each call picks the
                // Temp or Audit object by this flag.
                bool bTemp = oView == oTemp;
                // B1 was scanned as 4 and 2, so the expected 6 is their sum.
                DataSet Ds = bTemp ? oTemp.GetInfoByID_View(100, "OUT", " and HBarCode='B1'") : oAudit.GetInfoByID_View(100, "OUT", " and HBarCode='B1'");
                Assert.Equal(6, Qty(Ds));
                Ds = bTemp ? oTemp.GetInfoByID_View_Sum(100, "OUT", " and HMaterID=2") : oAudit.GetInfoByID_View_Sum(100, "OUT", " and HMaterID=2");
                Assert.Equal(8, Qty(Ds));
                // The check view puts the scanned 6 beside HKFQty, which is 10: B1's barcode
                // stock.
                Ds = bTemp ? oTemp.GetInfoByID_View_Check(100, "OUT", " and HMaterID=1") : oAudit.GetInfoByID_View_Check(100, "OUT", " and HMaterID=1");
                Assert.Equal(new[] { 6.0, 10.0 }, new[] { Qty(Ds), Pub_Class.ClsPub.isDoule(Ds.Tables[0].Rows[0]["HKFQty"]) });
                // The overload without a bill id returns the off-line scan, whose quantity is 1.
                Ds = bTemp ? oTemp.GetInfoByID_View("OUT", "") : oAudit.GetInfoByID_View("OUT", "");
                Assert.Equal(1, Qty(Ds));
                // An unknown bill gives null rather than an empty DataSet.
                Assert.Null(bTemp ? oTemp.GetInfoByID_View(101, "OUT", "") : oAudit.GetInfoByID_View(101, "OUT", ""));
            }
            // The detail list starts with item 2, B1's 11:00 scan, which is the newest of the
            // bill's three scans.
            Assert.Equal("2", oTemp.GetInfoByIDDetails_View(100, "OUT", "").Tables[0].Rows[0]["HItemID"].ToString());
            Assert.Equal(8, Qty(oTemp.GetInfoByID_PROD(100, "OUT", " and HMaterID=2")));
            // Two rows, one per scanned barcode (B1 and B2).
            Assert.Equal(2, oTemp.GetInfoByID_View_Sub(100, "OUT", "").Tables[0].Rows.Count);
            // Material 2 comes first because B2 came in on 2024-01-03, before B1 on 2024-01-05.
            Assert.Equal("2", oTemp.GetInfoByID_View_Sub_FIFO(100, "OUT", "").Tables[0].Rows[0]["HMaterID"].ToString());
            // The lookup by bill number needs a header row in Kf_ICStockBillMain; a number with no
            // header (MS-2) gives null.
            TestDb.Sql("insert into Kf_ICStockBillMain (HInterID, HBillNo, HBillType) values (100, 'MS-1', 'OUT')");
            Assert.Equal("2", oTemp.GetInfoByID_View_Sub_FIFO_Bill("MS-1", "OUT", "").Tables[0].Rows[0]["HMaterID"].ToString());
            Assert.Null(oTemp.GetInfoByID_View_Sub_FIFO_Bill("MS-2", "OUT", ""));
        }

        [Fact]
        public void ScanByIdAndByBarcode()
        {
            // GetInfoByID and GetInfoByNumber load the found row into omodel and return true.
            Assert.True(oTemp.GetInfoByID(3));
            Assert.Equal("B2", oTemp.omodel.HBarCode);
            Assert.True(oAudit.GetInfoByNumber("B1"));
            Assert.Equal(100, oAudit.omodel.HInterID);
            // A barcode containing a quote returns false rather than throwing.
            Assert.False(oTemp.GetInfoByNumber("B'9"));
        }

        [Fact]
        public void BarcodesOfABillForAMaterial()
        {
            // Material 1 has two scan rows in bill 100, both for B1.
            Assert.Equal(2, oTemp.GetBarCodeByID_View(100, "OUT", 1, "").Tables[0].Rows.Count);
            Assert.Equal(2, oAudit.GetBarCodeByID_View(100, "OUT", 1, "").Tables[0].Rows.Count);
            // The Temp and Audit overloads differ in parameter order: the batch comes later for
            // Temp. Batch L1 with source 7/1 gives B1's 6, while batch L0 matches no scan and
            // gives null.
            Assert.Equal(6, Qty(oTemp.GetBarCodeByID_View(100, "OUT", 1, 0, "", 0, 0, 0, 0, "L1", 7, 1, "")));
            Assert.Equal(6, Qty(oAudit.GetBarCodeByID_View(100, "OUT", 1, 0, 0, 0, 0, "", 7, 1, "")));
            Assert.Null(oTemp.GetBarCodeByID_View(100, "OUT", 1, 0, "", 0, 0, 0, 0, "L0", 7, 1, ""));
        }

        [Fact]
        public void CustomerAndBarcodeList_AndBarcodeCustomerCheck()
        {
            // Customer 9 maps material 1 to CP-1, so B1 is the barcode listed.
            Assert.Equal("B1", oTemp.GetCusAndBarCodeByID_View(100, " and HCusID=9").Tables[0].Rows[0]["HBarCode"]);
            Assert.Single(oAudit.GetCusAndBarCodeByID_View(100, " and HCPNumber='CP-1'").Tables[0].Rows);
            string sReturn = "";
            Assert.True(oTemp.CheakBarCodeAndCP(9, "CP-1", "B1", ref sReturn));
            // B2's material 2 has no CP-1 mapping, so the check fails and sReturn names the
            // barcode.
            Assert.False(oTemp.CheakBarCodeAndCP(9, "CP-1", "B2", ref sReturn));
            Assert.Contains("B2", sReturn);
        }

        [Fact]
        public void ScanListsAndChangeBoxLists()
        {
            Assert.Equal("B1", oTemp.GetKf_PonderationBillMain_TempList("OUT", " and HMaterID=1").Tables[0].Rows[0]["HBarCode"]);
            Assert.Equal(3, oAudit.GetKF_PonderationBillMain_Audit_TempList("OUT", "").Tables[0].Rows.Count);
            // B1 (1/L1) may be changed for B3, which was not scanned; B2 has no other box of its batch.
            foreach (DataSet Ds in new[] { oTemp.GetKf_PonderationBillMain_TempList_ChangeBox("OUT", " and HInterID=100"), oAudit.GetKF_PonderationBillMain_Audit_TempList_ChangeBox("OUT", " and HInterID=100") })
                Assert.Equal("B1>B3", Ds.Tables[0].Rows[0]["HBarCode"] + ">" + Ds.Tables[0].Rows[0]["HChangeBarCode"] + (Ds.Tables[0].Rows.Count == 1 ? "" : "+"));
        }

        [Fact]
        public void AuditListsTakeATextCondition()
        {
            Assert.Equal(6, Qty(oAudit.GetKF_PonderationBillMain_Audit_TempList("OUT", " and HBarCode='B1'")));
            Assert.Equal("B3", oAudit.GetKF_PonderationBillMain_Audit_TempList_ChangeBox("OUT", " and HBarCode='B1'").Tables[0].Rows[0]["HChangeBarCode"]);
            // All four barcode stock queries give one row for B3, holding 10.
            foreach (DataSet Ds in new[] { oAudit.GetMaterByBarCode_View(" and HBarCode='B3'"), oAudit.GetICInventoryByBarCode_View(" and HBarCode='B3'"),
                oAudit.GetMaterByBarCodeSP_View(" and HBarCode='B3'"), oAudit.GetICInventoryByBarCodeSP_View(" and HBarCode='B3'") })
                Assert.Equal("1:10", Ds.Tables[0].Rows.Count + ":" + Qty(Ds));
        }

        [Fact]
        public void StockListsByBarcodeAndByMaterial()
        {
            Assert.Equal(10, Qty(oTemp.Get_ICInventoryByBarCodeList("B1", 0, 0, "")));
            Assert.Null(oAudit.Get_ICInventoryByBarCodeList("B1", 2, 0, ""));
            // Material 1 has three boxes in stock: B0, B1 and B3.
            Assert.Single(oTemp.Get_ICInventoryByMaterID(1, 0, "").Tables[0].Select("HBarCode='B3'"));
            Assert.Equal(3, oAudit.Get_ICInventoryByMaterID(1, "").Tables[0].Rows.Count);
            Assert.Null(oTemp.Get_ICInventoryByMaterID(1, 2, ""));
            Assert.Equal(3, oTemp.GetMaterByBarCode_View(" and HMaterID=1").Tables[0].Rows.Count);
            Assert.Equal(3, oAudit.GetICInventoryByBarCode_View(" and HMaterID=1").Tables[0].Rows.Count);
            // Place 11 holds B0 and B1, and the summed query's first row adds 5 + 10 = 15.
            Assert.Equal(2, oTemp.GetMaterByBarCodeSP_View(" and HSPID=11").Tables[0].Rows.Count);
            Assert.Equal(15, Qty(oAudit.GetICInventoryByBarCodeSP_View(" and HSPID=11")));
        }

        // B1 holds 10 in warehouse 1, place 11 (the product's stock); the ERP's stock of 1/L1 there is set per case.
        [Theory]
        [InlineData(10, 6, true, 6)]     // enough in both
        [InlineData(7, 10, false, 7)]    // the ERP holds less (the barcode's own stock just covers it)
        [InlineData(20, 12, false, 10)]  // the product's stock holds less
        [InlineData(12, 12, false, 10)]  // the product's stock holds less (the ERP's just covers it)
        [InlineData(7, 12, false, 7)]    // both hold less: the ERP's quantity
        public void QuantityCheckAgainstBothStores(double dERPQty, double dQty, bool bOK, double dRelQty)
        {
            // Only the ERP side changes; B1's barcode stock stays at 10. The reported quantity is
            // the smaller of the two stores: for (7, 10) the ERP's 7 is short, so the check fails
            // with 7; for (12, 12) the barcode's 10 is short, giving 10.
            TestDb.Sql("update ICInventory set FQty = " + dERPQty + " where FItemID = 1");
            double dTemp = 0, dAudit = 0;
            // The Temp overload takes two more arguments (0 and "") than the Audit one.
            Assert.Equal(bOK, oTemp.CheckQtyByBarCode("B1", 1, 11, 0, "L1", "", dQty, ref dTemp));
            Assert.Equal(bOK, oAudit.CheckQtyByBarCode("B1", 1, 11, "L1", dQty, ref dAudit));
            Assert.Equal(new[] { dRelQty, dRelQty }, new[] { dTemp, dAudit });
        }

        [Fact]
        public void QuantityCheckOfABill_FindsThePlaceAndTakesOffWhatIsScanned()
        {
            // B1 holds 10 at 1/11, of which the bill scanned 6: 4 left in both stores.
            long lWh = 0, lSP = 0;
            double dRelQty = 0;
            // The method fills in the warehouse and place from the barcode (1 and 11); 3 fits
            // within the 4 left.
            Assert.True(oTemp.CheckQtyByBarCode(100, "OUT", "B1", ref lWh, ref lSP, 3, ref dRelQty));
            Assert.Equal(new long[] { 1, 11 }, new[] { lWh, lSP });
            lWh = lSP = 0;
            // 5 is more than 10 - 6 = 4, so the check fails and reports 4.
            Assert.False(oAudit.CheckQtyByBarCode(100, "OUT", "B1", ref lWh, ref lSP, 5, ref dRelQty));
            Assert.Equal(4, dRelQty);
            // The ERP's 8 less the 6 scanned leaves 2, which is below the barcode's 4, so 2 is
            // reported.
            TestDb.Sql("update ICInventory set FQty = 8 where FItemID = 1"); // the ERP then has 2 left; the barcode's 4 just cover 4
            Assert.False(oTemp.CheckQtyByBarCode(100, "OUT", "B1", ref lWh, ref lSP, 4, ref dRelQty));
            Assert.Equal(2, dRelQty);
            Assert.False(oAudit.CheckQtyByBarCode(100, "OUT", "B1", ref lWh, ref lSP, 4, ref dRelQty));
            Assert.Equal(2, dRelQty);
            // ERP 11 - 6 = 5 covers 5, but the barcode has only 4 left, so 4 is reported.
            TestDb.Sql("update ICInventory set FQty = 11 where FItemID = 1"); // the ERP then has 5 left, just covering 5; the barcode only 4
            Assert.False(oTemp.CheckQtyByBarCode(100, "OUT", "B1", ref lWh, ref lSP, 5, ref dRelQty));
            Assert.Equal(4, dRelQty);
            Assert.False(oAudit.CheckQtyByBarCode(100, "OUT", "B1", ref lWh, ref lSP, 5, ref dRelQty));
            Assert.Equal(4, dRelQty);
            // An unknown barcode fails and resets the quantity to 0.
            Assert.False(oTemp.CheckQtyByBarCode(100, "OUT", "B9", ref lWh, ref lSP, 1, ref dRelQty));
            Assert.Equal(0, dRelQty);
        }

        [Fact]
        public void BillBatchCheck_CountsOnlyTheBillsBatch()
        {
            // Both counters start at 6. With the bill's batch L1 the check passes and leaves 6;
            // with L0, a batch not scanned in the bill, it fails and sets 0.
            double dTemp = 6, dAudit = 6;
            Assert.True(oTemp.CheckQtyByBarCodeBill(100, "OUT", "L1", "B1", ref dTemp));
            Assert.Equal(6, dTemp);
            Assert.False(oAudit.CheckQtyByBarCodeBill(100, "OUT", "L0", "B1", ref dAudit));
            Assert.Equal(0, dAudit);
        }

        [Fact]
        public void VDAPackCheck_EqualAndNotEqual()
        {
            string sTemp = "", sAudit = "";
            // V1's scans add to 4 + 2 = 6, matching its pack quantity of 6. V2 has 8 scanned
            // against 9, so it fails with the same message from both classes.
            Assert.True(oTemp.CheckQtyByVDAPack(100, "OUT", "V1", ref sTemp));
            Assert.True(oAudit.CheckQtyByVDAPack(100, "OUT", "V1", ref sAudit));
            Assert.False(oTemp.CheckQtyByVDAPack(100, "OUT", "V2", ref sTemp));
            Assert.False(oAudit.CheckQtyByVDAPack(100, "OUT", "V2", ref sAudit));
            Assert.Equal(new[] { "本托数量与 VDA数量不一致！", "本托数量与 VDA数量不一致！" }, new[] { sTemp, sAudit });
        }

        [Fact]
        public void FIFOAndCapacityChecks()
        {
            // B1 came in after B0 (same material, not scanned); B2 is the oldest of its material.
            foreach (DataSet Ds in new[] { oTemp.GetInfoByID_View_FIFO(100, "OUT", ""), oAudit.GetInfoByID_View_FIFO(100, "OUT", "") })
                Assert.Equal("B0", Ds.Tables[0].Rows[0]["HFIFOBarCode"] + (Ds.Tables[0].Rows.Count == 1 ? "" : "+"));
            // The overload taking a number gives three rows for 1 and null for 3.
            Assert.Equal(3, oTemp.GetInfoByID_View_FIFO(100, "OUT", 1, "").Tables[0].Rows.Count);
            Assert.Null(oAudit.GetInfoByID_View_FIFO(100, "OUT", 3, ""));
            // Place 11 holds 15 and gets 6: within 30, beyond 20.
            string sReturn = "";
            // Place 11 holds 15 and the bill adds B1's 6: 21 is within 30 but over 20, and the
            // failure message names place 11.
            Assert.True(oTemp.CheckICInventory_FIFO_Tmp(100, "OUT", ref sReturn));
            TestDb.Sql("update Kf_StockPlaceCapacity set HMaxQty = 20");
            Assert.False(oAudit.CheckICInventory_FIFO_Tmp(100, "OUT", ref sReturn));
            Assert.Contains("库位11", sReturn);
        }

        [Fact]
        public void StockAndPlaceChecksOfABillsScans()
        {
            // Null means every scan fits its stock. Raising only the Audit table's item 3 (B2) to
            // 9, above B2's 8, makes the Audit query return B2 while the Temp table is unchanged.
            Assert.Null(oTemp.GetInfoByID_View_CheckStcok(100, "OUT", ""));
            TestDb.Sql("update KF_PonderationBillMain_Audit_Temp set HQty = 9 where HItemID = 3");
            Assert.Equal("B2", oAudit.GetInfoByID_View_CheckStcok(100, "OUT", "").Tables[0].Rows[0]["HBarCode"]);
            // B0 lies at warehouse 1, place 11, like the bill's B1; B3 lies at place 12.
            Assert.True(oTemp.CheckQtyByBarCode_WHAndSP(100, "B0"));
            Assert.False(oTemp.CheckQtyByBarCode_WHAndSP(100, "B3"));
            // B1 is scanned in bill 100, but B3 is not.
            Assert.True(oAudit.CheckInfoByBarCode_Audit(100, "B1"));
            Assert.False(oAudit.CheckInfoByBarCode_Audit(100, "B3"));
        }
    }
}
