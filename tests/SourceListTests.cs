/*
 * Checks the source-list classes derived from Cls_S_Xt_BaseBill. Each test fills the view named by
 * the class's ViewName, calls GetList, and compares the returned columns and row keys. One theory
 * checks each list's filter and order; another checks that the Lite lists return their top rows,
 * newest bill first; a fact covers a class with a second view.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace DAL.Tests
{
    public class SourceListTests
    {
        public SourceListTests()
        {
            // Each test starts from empty views.
            TestDb.Reset();
        }

        static void Fill(string sView, string sCols, string sRows)
        {
            // Each row is split on ';' and becomes one insert, so values cannot contain ';'.
            foreach (string sRow in sRows.Split(';'))
                TestDb.Sql("insert into " + sView + " (" + sCols + ") values (" + sRow + ")");
        }

        // Rows as 单据号 + second column, in the order returned; the list shows all of its view's columns.
        static string Keys(string sView, DataSet Ds)
        {
            DataTable dt = Ds.Tables[0];
            // The result must carry exactly the view's columns in the same order before any keys
            // are compared.
            Assert.Equal(TestDb.Sql("select * from " + sView).Columns.Cast<DataColumn>().Select(c => c.ColumnName),
                dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Null values concatenate as empty text, so a row keys as 单据号 followed by the second
            // column.
            return string.Join(" ", dt.Rows.Cast<DataRow>().Select(r => r[0] + "" + r[1]));
        }

        /// <summary>
        /// With 部门 as the second column, key "AD" is bill A, department D. B is dropped because its
        /// 入库数量 equals its 任务数量 (10 of 10), and D because its status is 结案. The rest come back in
        /// bill order.
        /// </summary>
        const string ICMO = "'C','D',10,null,'';'A','D',10,4,'';'B','D',10,10,'';'D','D',10,4,'结案';'E','P',10,0,''";
        /// <summary>
        /// For POInStock, A2 (行关闭人 'x'), B2 (no 审核人), C1 (关闭人 'x') and D1 (empty 审核人) are dropped.
        /// POInStock orders bills descending, while SeOutStock orders them ascending.
        /// </summary>
        const string Checked = "'A',3,'u',null,'';'A',1,'u','',null;'A',2,'u','','x';'B',1,'u',null,null;'B',2,null,null,null;'C',1,'u','x',null;'D',1,'',null,null";

        [Theory]
        [InlineData(typeof(Cls_S_IF_ICMOList), "", "单据号,部门,任务数量,入库数量,状态", ICMO, "AD CD EP")]
        [InlineData(typeof(Cls_S_IFCLD_ICMOList), " and 部门='D'", "单据号,部门,任务数量,入库数量,状态", ICMO, "AD CD")]
        [InlineData(typeof(Cls_S_IF_POInStockBill), "", "单据号,hsubid,审核人,关闭人,行关闭人", Checked, "B1 A1 A3")]
        [InlineData(typeof(Cls_S_IF_SeOutStockBill), "", "单据号,hsubid,审核人,关闭人,行关闭人", Checked, "A1 A3 B1")]
        [InlineData(typeof(Cls_S_OBDAREX_WWOrderBillList), "", "单据号,hsubid,数量,已生成条码数量", "'A',2,10,null;'A',1,10,4;'C',1,10,10;'B',1,10,9", "B1 A1 A2")]
        [InlineData(typeof(Cls_S_K3_ProdInBillList2), "", "单据号,部门", "'A','D';'C','D';'B','D'", "CD BD AD")]
        public void List_GivesPassingRowsInItsOrder(Type t, string sWhere, string sCols, string sRows, string sKeys)
        {
            // Every listed type needs a parameterless constructor.
            Cls_S_Xt_BaseBill oList = (Cls_S_Xt_BaseBill)Activator.CreateInstance(t);
            Fill(oList.ViewName, sCols, sRows);
            Assert.Equal(sKeys, Keys(oList.ViewName, oList.GetList(sWhere)));
        }

        [Theory]
        [InlineData(typeof(Cls_S_IF_MoveStockRequestBill_Lite), 10)]
        [InlineData(typeof(Cls_S_K3_EntrustInBill_Lite), 10)]
        [InlineData(typeof(Cls_S_K3_OtherInBackBill_Lite), 10)]
        [InlineData(typeof(Cls_S_K3_POOrderBackBill_Lite), 10)]
        [InlineData(typeof(Cls_S_OBDAREX_POOrderBackBill_Lite), 10)]
        [InlineData(typeof(Cls_S_K3_SEOrderBill_Red_Lite), 10)]
        [InlineData(typeof(Cls_S_K3_OtherInBill_Lite), 10)]
        [InlineData(typeof(Cls_S_IF_POOrderBackBill_Lite), 10)]
        [InlineData(typeof(Cls_S_IF_SEOrderBill_Lite), 10)]
        [InlineData(typeof(Cls_S_IF_WWPPBomBackBill_Lite), 30)]
        [InlineData(typeof(Cls_S_K3_PPBomBackList_Lite), 30)]
        [InlineData(typeof(Cls_S_K3_WWPPBomBackBill_Lite), 30)]
        [InlineData(typeof(Cls_S_IF_XFICMOBill_Lite), 0)]
        [InlineData(typeof(Cls_S_OBDAREX_PPBomList_Lite), 0)]
        public void LiteList_GivesTopRowsNewestBillFirst(Type t, int iTop)
        {
            Cls_S_Xt_BaseBill oList = (Cls_S_Xt_BaseBill)Activator.CreateInstance(t);
            // Bill number i*7%16 hits each of B00–B15 twice over 32 rows, because 7 and 16 share
            // no factor. Rows i and i+16 get the same bill, so every bill has one M0 row and one
            // M1 row.
            Fill(oList.ViewName, "单据号,hmaternumber", string.Join(";", Enumerable.Range(0, 32).Select(i => "'B" + (i * 7 % 16).ToString("00") + "','M" + i / 16 + "'")));
            string[] sGot = Keys(oList.ViewName, oList.GetList("")).Split(' ');
            // The expected rows run B15M0, B15M1, B14M0 and so on. A top of 10 ends at B11M1, and
            // 30 ends at B01M1.
            string[] sWant = Enumerable.Range(0, iTop == 0 ? 32 : iTop).Select(k => "B" + (15 - k / 2).ToString("00") + "M" + k % 2).ToArray();
            // A top of 0 means every row comes back, and only the set of rows is compared, not
            // their order.
            if (iTop == 0)
            {
                Array.Sort(sGot, string.CompareOrdinal);
                Array.Sort(sWant, string.CompareOrdinal);
            }
            Assert.Equal(sWant, sGot);
        }

        [Fact]
        public void ClearCustInvoice_SecondViewUsesItsOwnFilter()
        {
            Cls_S_Xs_ClearCustInvoiceBill oList = new Cls_S_Xs_ClearCustInvoiceBill();
            Fill(oList.ViewName, "单据号,hsubid,审核人,关闭人,作废人,数量,关联数量",
                "'A',2,'u',null,null,10,0;'A',1,'u',null,null,10,4;'B',1,'u','c',null,10,4;'B',2,'u',null,null,10,10;'C',1,'u',null,'v',10,4;'C',2,null,null,null,10,4");
            // A1 and A2 pass. B1 is closed, B2 is fully linked (10 of 10), C1 is voided and C2 is
            // unchecked.
            Assert.Equal("A1 A2", Keys(oList.ViewName, oList.GetList("")));
            // The second view keeps B1 and B2, drops A2 (关联数量 0) and C1/C2, and orders bill B
            // ahead of A.
            Assert.Equal("B1 B2 A1", Keys(oList.ViewName2, oList.GetList2("")));
        }
    }
}
