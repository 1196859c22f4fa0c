/*
 * Tests the shared lookup, tree-maintenance and extension-save behaviour of several base-data view
 * and control classes against a test database. xUnit builds a new instance for each test, so the
 * constructor's TestDb.Reset gives every test an empty database and each test relies on ids
 * starting at 1. Rows are written and checked with raw SQL through TestDb.Sql, while the classes
 * under test are driven through their public methods and their model is read back with ModelOf.
 */
using System;
using DBUtility;
using Xunit;

namespace DAL.Tests
{
    public class BaseDataTests
    {
        public BaseDataTests()
        {
            TestDb.Reset();
        }

        private static ClsGy_Base_Model ModelOf(object oOwner)
        {
            // Reads the model from a public field, first as omodel and then as oModel, because the
            // classes differ in that name; if neither field exists, oField is null and GetValue
            // throws, failing the test.
            var oField = oOwner.GetType().GetField("omodel") ?? oOwner.GetType().GetField("oModel");
            return (ClsGy_Base_Model)oField.GetValue(oOwner);
        }

        [Fact]
        public void LookupsFindByIdAndByCodeWithQuote()
        {
            // The doubled quote stores the number E'1, so the GetInfoByNumber("E'1") lookup below
            // passes only if the classes escape the quote in their SQL.
            TestDb.Sql("insert into Gy_ErrType (HNumber,HName,HParentID,HLevel,HEndFlag,HStopflag,HBarCode) values ('E''1','Scratch',0,1,1,0,'B1')");
            TestDb.Sql("insert into Gy_SecType (HNumber,HName,HParentID,HLevel,HEndFlag,HStopflag) values ('E''1','Scratch',0,1,1,0)");
            TestDb.Sql("insert into h_v_K3_Account (HItemID,HNumber,HName,HStopflag) values (1,'E''1','Scratch',0)");
            TestDb.Sql("insert into h_v_OBDAREX_Supplier (HItemID,HNumber,HName,HStopflag,HBarCode) values (1,'E''1','Scratch',0,'B1')");
            // One loop covers four view classes over four tables; the type name passed to the
            // first Assert tells which class failed.
            foreach (ClsGy_Base_View oView in new ClsGy_Base_View[] { new ClsGy_ErrType_View(), new ClsGy_SecType_View(), new ClsK3_Account_View(), new ClsOBDAREX_Supplier_View() })
            {
                Assert.True(oView.GetInfoByNumber("E'1"), oView.GetType().Name);
                // A successful lookup must fill the model: the number E'1 gives back the row with
                // HItemID 1, and the ID lookup then gives its name.
                Assert.Equal(1L, ModelOf(oView).HItemID);
                Assert.True(oView.GetInfoByID(1));
                Assert.Equal("Scratch", ModelOf(oView).HName);
                // Misses on number or ID must return false rather than throw.
                Assert.False(oView.GetInfoByNumber("E2"));
                Assert.False(oView.GetInfoByID(2));
            }
        }

        [Fact]
        public void TreeAddChangeAndCodeCheck()
        {
            foreach (ClsGy_Base_Ctl oCtl in new ClsGy_Base_Ctl[] { new ClsGy_SellStyle_Ctl(), new ClsGy_Source_Ctl(), new ClsGy_SupType_Ctl(), new ClsGy_TechnologyParameterUnit_Ctl() })
            {
                string sTable = oCtl.MvarItemKey;
                ClsGy_Base_Model oModel = ModelOf(oCtl);
                // Each Add sets a fresh number, name, parent and end flag on the same model object
                // and must save; with an empty table the three rows get HItemID 1, 2 and 3.
                Action<string, long> Add = (sNumber, lParent) =>
                {
                    oModel.HNumber = sNumber; oModel.HName = "N" + sNumber; oModel.HParentID = lParent; oModel.HEndFlag = true;
                    Assert.True(oCtl.AddNew());
                };
                Add("1", 0);
                Add("1.2", 1);
                Add("12", 0);
                // Adding "1.2" under parent 1 must clear the parent's end flag (row 1 false) while
                // the child keeps it (row 2 true).
                Assert.False(Convert.ToBoolean(TestDb.Sql("select HEndFlag from " + sTable + " where HItemID=1").Rows[0][0]), sTable);
                Assert.True(Convert.ToBoolean(TestDb.Sql("select HEndFlag from " + sTable + " where HItemID=2").Rows[0][0]));

                // HOldNumber is set by reflection to the number before the change; ModifyByID then
                // renumbers row 1 from "1" to "3" and its child "1.2" to "3.2", while "12", which
                // starts with the same digit but not with "1.", must stay unchanged.
                oCtl.GetType().GetField("HOldNumber").SetValue(oCtl, "1");
                oModel.HNumber = "3"; oModel.HParentID = 0; oModel.HEndFlag = false;
                Assert.True(oCtl.ModifyByID(1));
                Assert.Equal("3.2", TestDb.Sql("select HNumber from " + sTable + " where HItemID=2").Rows[0][0]);
                Assert.Equal("12", TestDb.Sql("select HNumber from " + sTable + " where HItemID=3").Rows[0][0]);

                // HavParentCode with "3" gives true for the second argument 2 and loads the model
                // with the found row's HItemID 1; with 1 it gives false.
                Assert.True(oCtl.HavParentCode("3", 2));
                Assert.Equal(1L, oModel.HItemID);
                Assert.False(oCtl.HavParentCode("3", 1));
                // Once row 1 is stopped, the same call that succeeded before returns false, so
                // stopped rows are not found.
                TestDb.Sql("update " + sTable + " set HStopflag=1 where HItemID=1");
                Assert.False(oCtl.HavParentCode("3", 2));
            }
        }

        [Fact]
        public void StockPlaceExtensionReplacesAndRollsBack()
        {
            var oCtl = new ClsOBDAREX_StockPlace_Ctl();
            // HItemID is given here, not generated, so every AddNew below targets the same
            // extension row 7.
            oCtl.oModel.HItemID = 7; oCtl.oModel.HNumber = "P1"; oCtl.oModel.HSPGroupID = 2; oCtl.oModel.HRemark = "first";
            Assert.True(oCtl.AddNew());
            oCtl.oModel.HRemark = "second";
            // A second AddNew for the same HItemID must replace the row, not add another: one row
            // is left and it holds "second".
            Assert.True(oCtl.AddNew());
            var oRows = TestDb.Sql("select HRemark from OBDAREX_StockPlace_Extend where HItemID=7");
            Assert.Single(oRows.Rows);
            Assert.Equal("second", oRows.Rows[0][0]);

            oCtl.oModel.HRemark = null; // not entered: saved empty
            Assert.True(oCtl.AddNew());
            Assert.Equal("", TestDb.Sql("select HRemark from OBDAREX_StockPlace_Extend where HItemID=7").Rows[0][0]);

            TestDb.Sql("alter table OBDAREX_StockPlace_Extend rename column HBarCode to HCode"); // the insert now fails: the old row stays
            // Renaming the column makes the save throw rather than return false; the next line
            // shows that the empty-remark row from the last good save is still there, so the
            // earlier removal of the row was undone with the failed insert.
            Assert.ThrowsAny<Exception>(() => oCtl.AddNew());
            Assert.Equal("", TestDb.Sql("select HRemark from OBDAREX_StockPlace_Extend where HItemID=7").Rows[0][0]);
        }
    }
}
