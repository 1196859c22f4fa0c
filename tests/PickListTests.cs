/*
 * Drives the lookup views against a freshly seeded database. Direct lookups by ID, number,
 * warehouse or lot are checked for both found and not-found values. Each pick list is run through
 * a timer that finds the open frmHlpInfo_View, records how many rows it listed, and then selects
 * rows or cancels. Pick wraps the view call, Choose and Cancel build what the simulated user does,
 * and each test then checks the model the view filled. Every test starts from the rows the
 * constructor inserts, so the row counts and positions in the assertions follow from that seed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DBUtility;
using Pub_Control;
using Xunit;

namespace DAL.Tests
{
    public class PickListTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a reset database
        /// holding these rows. C03 is the only stopped car, S01 exists in warehouses 1 and 2 with
        /// only item 1 in group 71, and lot 100 has two process steps.
        /// </summary>
        public PickListTests()
        {
            TestDb.Reset();
            TestDb.Sql(@"insert into Gy_Car (HItemID, HNumber, HName, HStopflag) values (1, 'C01', '车一', 0), (2, 'C02', '车二', 0), (3, 'C03', '车三', 1)
insert into h_v_IF_WorkCenter (HItemID, HNumber, HName, HBarCode) values (1, 'W01', '一车间', 'B01'), (2, 'W02', '二车间', 'B02')
insert into h_v_K3_CusType (HItemID, HNumber, HName, HhgNumber) values (1, 'T01', '零售', 'H1'), (2, 'T02', '批发', 'H2')
insert into h_v_K3_Mould (HItemID, HNumber, HName, HModel, HDesignLife, HPicNo) values (1, 'M01', '模一', '100x50', 1000, 'P-01'), (2, 'M02', '模二', '80x40', 500, 'P-02')
insert into Sc_MouldStockBill (HInterID, HMaterID, HDesignLife, HUseLife) values (10, 2, 500, 120)
insert into h_v_OBDAREX_Material (HItemID, HNumber, HName, HModel, HUnitNumber, HUnitName, HUnitID, HPhaseFlag, HQtyDecimal)
  values (1, 'A01', '钢板', '2mm', 'KG', '千克', 7, 1, 3), (2, 'A02', '螺丝', 'M6', 'PCS', '个', 8, 0, 0), (3, 'A03', '垫片', 'M6', 'PCS', '个', 8, 0, 0)
insert into h_v_OBDAREX_Process (HItemID, HNumber, HName, HBarCode) values (1, 'P01', '下料', 'X1'), (2, 'P02', '焊接', 'X2')
insert into h_v_OBDAREX_ProcByLot values (100, 10, 2, 'P02', '焊接'), (100, 20, 1, 'P01', '下料'), (200, 10, 1, 'P01', '下料')
insert into h_v_OBDAREX_StockPlace (HItemID, HNumber, HName, HSPGroupID, HWHID) values (1, 'S01', '一号位', 71, 1), (2, 'S01', '一号位', 0, 2), (3, 'S02', '二号位', 0, 1)
insert into h_v_OBDAREX_StockPlaceByWH values (1, 'S01', '一号位', 1), (2, 'S01', '一号位', 2), (3, 'S02', '二号位', 1)");
        }

        /// <summary>Runs the call while a timer plays the user on the pick list; gives the rows the list showed (-1: never shown).</summary>
        static int Pick(Func<bool> call, Action<frmHlpInfo_View> act, out bool bReturn)
        {
            // Stays -1 when the call returns without the list ever opening, as happens with an
            // empty lookup.
            int iRows = -1;
            // A Windows Forms timer ticks only while a message loop runs, so its ticks arrive
            // during the list window that the call shows and blocks on.
            using (Timer t = new Timer())
            {
                t.Interval = 50;
                t.Tick += (s, e) =>
                {
                    // A tick that comes before the window exists finds nothing and waits for the
                    // next one.
                    frmHlpInfo_View f = Application.OpenForms.OfType<frmHlpInfo_View>().FirstOrDefault();
                    if (f == null) return;
                    // The timer is stopped before the action so the action runs only once. The
                    // action's click closes the window and lets the call return.
                    t.Stop();
                    // The count is taken before the action runs, so it is the number of rows the
                    // list first showed.
                    iRows = f.grdShow.Rows.Count;
                    act(f);
                };
                t.Start();
                bReturn = call();
            }
            return iRows;
        }

        /// <summary>
        /// Same as the other overload, for tests that need only the call's result.
        /// </summary>
        static bool Pick(Func<bool> call, Action<frmHlpInfo_View> act)
        {
            bool bReturn;
            Pick(call, act, out bReturn);
            return bReturn;
        }

        /// <summary>The user selects the rows in this order and presses 确定.</summary>
        static Action<frmHlpInfo_View> Choose(params int[] rows)
        {
            return f =>
            {
                // The current cell is set before rows are marked, because moving it can change the
                // grid's selection. The first listed row becomes the current one.
                f.grdShow.CurrentCell = f.grdShow.Rows[rows[0]].Cells[1];
                // Rows are marked in the order given, so a multi-pick can name them in a different
                // order than the grid shows them.
                foreach (int r in rows) f.grdShow.Rows[r].Selected = true;
                // Presses the window's accept button as the user would, rather than closing the
                // window directly.
                f.AcceptButton.PerformClick();
            };
        }

        /// <summary>
        /// Presses the cancel button. The tests expect the call to return false and the model to
        /// keep its earlier values.
        /// </summary>
        static readonly Action<frmHlpInfo_View> Cancel = f => f.CancelButton.PerformClick();

        [Fact]
        public void LooksUpCarWorkCenterAndCustomerTypeByIdAndCode()
        {
            ClsGy_Car_View oCar = new ClsGy_Car_View();
            // Car 2 is found by ID and C03 by number with its stop flag read back. An unknown
            // number returns false.
            Assert.True(oCar.GetInfoByID(2));
            Assert.Equal("车二", oCar.omodel.HName);
            Assert.True(oCar.GetInfoByNumber("C03"));
            Assert.True(oCar.omodel.HStopflag);
            Assert.False(oCar.GetInfoByNumber("C09"));
            ClsIF_WorkCenter_View oWC = new ClsIF_WorkCenter_View();
            Assert.True(oWC.GetInfoByNumber("W02"));
            Assert.Equal("B02", oWC.omodel.HBarCode);
            Assert.True(oWC.GetInfoByID(1));
            Assert.False(oWC.GetInfoByNumber("W09"));
            ClsK3_CusType_View oCus = new ClsK3_CusType_View();
            Assert.True(oCus.GetInfoByID(2));
            Assert.Equal("H2", oCus.omodel.HhgNumber);
            Assert.False(oCus.GetInfoByNumber("T09"));
        }

        [Fact]
        public void LooksUpMouldAndItsLife()
        {
            ClsIF_Mould_View oView = new ClsIF_Mould_View();
            Assert.True(oView.GetInfoByNumber("M02"));
            Assert.Equal(500, oView.omodel.HDesignLife);
            Assert.Equal("80x40", oView.omodel.HModel);
            // GetMouldLife reads the stock bill of mould 2: design life 500 and used 120, so the
            // remaining life is 500 - 120 = 380.
            Assert.True(oView.GetMouldLife(2));
            Assert.Equal(new long[] { 500, 120, 380 }, new[] { oView.omodel.HDesignLife, oView.omodel.HUseLife, oView.omodel.HLeaveLife });
            Assert.True(oView.GetInfoByID(1));
            // Mould 1 has no stock bill row, so its life lookup fails even though the mould itself
            // exists.
            Assert.False(oView.GetMouldLife(1));
            Assert.False(oView.GetInfoByNumber("M09"));
        }

        [Fact]
        public void LooksUpMaterialAndProcessStep()
        {
            ClsOBDAREX_Material_View oMat = new ClsOBDAREX_Material_View();
            Assert.True(oMat.GetInfoByNumber("A01"));
            Assert.Equal(7, oMat.omodel.HUnitID);
            Assert.True(oMat.omodel.HPhaseFlag);
            Assert.Equal(3, oMat.omodel.HQtyDecimal);
            Assert.True(oMat.GetInfoByID(2));
            Assert.Equal("螺丝", oMat.omodel.HName);
            Assert.False(oMat.GetInfoByNumber("A09"));
            ClsOBDAREX_Process_View oProc = new ClsOBDAREX_Process_View();
            Assert.True(oProc.GetInfoByID(2));
            Assert.Equal("X2", oProc.omodel.HBarCode);
            // By lot, the lookup takes the lot-100 row for P02, which gives entry 10 and item 2.
            Assert.True(oProc.GetInfoByNumber_Lot("P02"));
            Assert.Equal(new long[] { 10, 2 }, new[] { oProc.omodel.HEntryID, oProc.omodel.HItemID });
            Assert.False(oProc.GetInfoByNumber("P09"));
        }

        [Fact]
        public void LooksUpStockPlaceWithinWarehouseAndGroup()
        {
            ClsOBDAREX_StockPlace_View oView = new ClsOBDAREX_StockPlace_View();
            // S01 exists in two warehouses. With warehouse 2 the lookup returns item 2, and S02 is
            // not found there.
            Assert.True(oView.GetInfoByNumber("S01", 2));
            Assert.Equal(2, oView.omodel.HItemID);
            Assert.False(oView.GetInfoByNumber("S02", 2));
            // Of the S01 rows, only item 1 has group 71, and it is the one returned. S02, whose
            // group is 0, is not found.
            Assert.True(oView.GetInfoByNumber_TB("S01"));
            Assert.Equal(71, oView.omodel.HSPGroupID);
            Assert.False(oView.GetInfoByNumber_TB("S02"));
            Assert.True(oView.GetInfoByID(3));
            Assert.Equal("S02", oView.omodel.HNumber);
            // Place 3 lies in warehouse 1, so a data set comes back. For warehouse 2 the call
            // gives null, not an empty set.
            Assert.Equal("二号位", oView.GetWHSPInfoByID(1, 3).Tables[0].Rows[0]["HName"]);
            Assert.Null(oView.GetWHSPInfoByID(2, 3));
        }

        [Fact]
        public void MouldPickCopiesChosenRowAndCancelKeepsModel()
        {
            ClsIF_Mould_View oView = new ClsIF_Mould_View();
            // Row 1 of the unfiltered list is M02, and its columns are copied into the model.
            Assert.True(Pick(oView.RefreshView, Choose(1)));
            Assert.Equal(new object[] { 2L, "M02", "模二", "80x40", 500L },
                new object[] { oView.omodel.HItemID, oView.omodel.HNumber, oView.omodel.HName, oView.omodel.HModel, oView.omodel.HDesignLife });
            // Cancelling returns false and leaves the model as the last pick set it.
            Assert.False(Pick(oView.RefreshView, Cancel));
            Assert.Equal("M02", oView.omodel.HNumber);
        }

        [Fact]
        public void MaterialPickListsTheViewAndReadsUnitColumns()
        {
            ClsOBDAREX_Material_View oView = new ClsOBDAREX_Material_View();
            Assert.True(Pick(oView.RefreshView, Choose(1)));
            Assert.Equal(new object[] { "A02", "M6", "PCS", "个", 8L },
                new object[] { oView.omodel.HNumber, oView.omodel.HModel, oView.omodel.HUnitNumber, oView.omodel.HUnitName, oView.omodel.HUnitID });
            bool bOK;
            // The extra condition drops A02 and leaves A01 and A03, so 2 rows are listed and row 1
            // is A03.
            Assert.Equal(2, Pick(() => oView.RefreshView(" and HNumber<>'A02'"), Choose(1), out bOK));
            Assert.True(bOK);
            Assert.Equal("A03", oView.omodel.HNumber);
        }

        [Fact]
        public void MaterialMultiPickGivesTheChosenRows()
        {
            ClsOBDAREX_Material_View oView = new ClsOBDAREX_Material_View();
            // Rows 2 and 0 are A03 and A01. The result is sorted before comparing because its
            // order is not what is checked.
            Assert.True(Pick(oView.RefreshViewMul, Choose(2, 0)));
            Assert.Equal(new[] { "A01", "A03" }, oView.omodelList.Select(m => m.HNumber).OrderBy(s => s));
            // After cancelling, omodelList still holds the two rows of the earlier pick.
            Assert.False(Pick(oView.RefreshViewMul, Cancel));
            Assert.Equal(2, oView.omodelList.Count);
        }

        [Fact]
        public void FindTextNarrowsTheListedRows()
        {
            ClsOBDAREX_Material_View oView = new ClsOBDAREX_Material_View();
            // WherePart 螺 matches only A02 (螺丝), so the list opens with one row.
            oView.WherePart = "螺";
            bool bOK;
            Assert.Equal(1, Pick(oView.RefreshView, Choose(0), out bOK));
            Assert.Equal("A02", oView.omodel.HNumber);
            // The find box is filled inside the action before row 0 is taken, and the row then
            // chosen is A03.
            Assert.True(Pick(oView.RefreshView, f => { f.txtFindInfo.Text = "A03"; Choose(0)(f); }));
            Assert.Equal("A03", oView.omodel.HNumber);
            // Rows the caller put in the list: the WherePart and what the user types narrow them too.
            ClsIF_Mould_View oMould = new ClsIF_Mould_View { WherePart = "80x" };
            // 80x matches only M02, whose model is 80x40.
            Assert.Equal(1, Pick(oMould.RefreshView, Choose(0), out bOK));
            Assert.Equal("M02", oMould.omodel.HNumber);
            ClsGy_Car_View oCar = new ClsGy_Car_View();
            Assert.True(Pick(oCar.RefreshView, f => { f.txtFindInfo.Text = "车二"; Choose(0)(f); }));
            Assert.Equal("C02", oCar.omodel.HNumber);
        }

        [Fact]
        public void ProcessStepPickByLotAndFromList()
        {
            ClsOBDAREX_Process_View oView = new ClsOBDAREX_Process_View();
            bool bOK;
            // Lot 100 lists entry 10 (P02) and then entry 20 (P01). Choosing row 1 fills entry 20,
            // item 1, P01.
            Assert.Equal(2, Pick(() => oView.RefreshViewByLot(100), Choose(1), out bOK));
            Assert.True(bOK);
            Assert.Equal(new object[] { 20L, 1L, "P01", "下料" }, new object[] { oView.oModel.HEntryID, oView.oModel.HItemID, oView.oModel.HNumber, oView.oModel.HName });
            // Lot 999 has no steps, so the list never opens: the count stays -1 and the call
            // returns false.
            Assert.Equal(-1, Pick(() => oView.RefreshViewByLot(999), Cancel, out bOK));
            Assert.False(bOK);
            Assert.True(Pick(oView.RefreshView, Choose(1)));
            Assert.Equal("P02", oView.oModel.HNumber);
        }

        [Fact]
        public void StockPlacePickListsOneWarehouse()
        {
            ClsOBDAREX_StockPlace_View oView = new ClsOBDAREX_StockPlace_View();
            bool bOK;
            // Warehouse 1 holds S01 (item 1) and S02 (item 3), and row 1 is S02.
            Assert.Equal(2, Pick(() => oView.RefreshViewByWH(1), Choose(1), out bOK));
            Assert.True(bOK);
            Assert.Equal(new object[] { 3L, "S02" }, new object[] { oView.oModel.HItemID, oView.oModel.HNumber });
        }

        [Fact]
        public void BasePickListLoadsChosenRowThroughItsView()
        {
            // Each of these tables gets two rows here, so every view in the loop lists exactly two
            // rows.
            TestDb.Sql(@"insert into Gy_ErrType (HNumber, HName) values ('E1', '划伤'), ('E2', '变形')
insert into Gy_SecType (HNumber, HName) values ('F1', '安装'), ('F2', '维修')
insert into h_v_K3_Account (HItemID, HNumber, HName) values (1, '1001', '现金'), (2, '1002', '银行存款')
insert into h_v_OBDAREX_Supplier (HItemID, HNumber, HName) values (1, 'G1', '甲厂'), (2, 'G2', '乙厂')");
            ClsK3_CusType_View oCus = new ClsK3_CusType_View();
            // Every view here is held as ClsGy_Base_View. For each one, RefreshView with row 1
            // chosen must load item 2.
            foreach (ClsGy_Base_View oView in new ClsGy_Base_View[] { new ClsGy_Car_View(), new ClsGy_ErrType_View(), new ClsGy_SecType_View(),
                new ClsK3_Account_View(), new ClsIF_WorkCenter_View(), oCus, new ClsOBDAREX_Supplier_View() })
            {
                bool bOK;
                Assert.Equal(2, Pick(oView.RefreshView, Choose(1), out bOK));
                Assert.True(bOK);
                // omodel is looked up by name on the runtime type, because the loop holds each
                // view only as ClsGy_Base_View. Its value must derive from ClsGy_Base_Model for
                // the cast to work.
                Assert.Equal(2, ((ClsGy_Base_Model)oView.GetType().GetField("omodel").GetValue(oView)).HItemID);
            }
            // The customer-type view also copies its extra column, HhgNumber, from type 2.
            Assert.Equal("H2", oCus.omodel.HhgNumber);
        }

        [Fact]
        public void BasePickListWithConditionCancelAndEmptyList()
        {
            ClsGy_Car_View oCar = new ClsGy_Car_View();
            bool bOK;
            // With this condition the list shows only C03, the stopped car.
            Assert.Equal(1, Pick(() => oCar.RefreshView(" and HStopflag=1"), Choose(0), out bOK));
            Assert.True(bOK);
            Assert.Equal("C03", oCar.omodel.HNumber);
            // Cancelling the unfiltered list keeps C03 in the model.
            Assert.False(Pick(oCar.RefreshView, Cancel));
            Assert.Equal("C03", oCar.omodel.HNumber);
            // Once every car is stopped, the plain list has no rows and never opens, so the count
            // is -1 and the result is false.
            TestDb.Sql("update Gy_Car set HStopflag=1");
            Assert.Equal(-1, Pick(oCar.RefreshView, Cancel, out bOK));
            Assert.False(bOK);
        }
    }
}
