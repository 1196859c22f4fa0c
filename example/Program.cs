/*
 * Rebuilds the database from the sql scripts, then drives two base-data controllers and reads
 * their tables back to print the results. The connection string names the database file after its
 * first '=', so that file is deleted first and every run starts from the scripts alone. Scripts
 * load in file-name order, so a script that needs another's tables must sort after it.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using DAL;

// The start: builds a stand-in database from the db/ and stubs/ scripts, then runs base-data jobs
// through the real DAL classes and prints what came back.
class Program
{
    static void Main()
    {
        string sCn = ConfigurationManager.ConnectionStrings["ClsCN"].ConnectionString;
        // For "Data Source=app.db" the text after the first '=' is "app.db"; File.Delete does
        // nothing when that file is absent.
        File.Delete(sCn.Substring(sCn.IndexOf('=') + 1));
        foreach (string sFile in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql"), "*.sql").OrderBy(f => f))
            SqlStandIn.Script.Load(sCn, sFile);

        var oSellStyle = new ClsGy_SellStyle_Ctl();
        oSellStyle.oModel.HNumber = "01"; oSellStyle.oModel.HName = "批发"; oSellStyle.oModel.HEndFlag = true;
        oSellStyle.AddNew();
        // The same oModel is reused, so fields not set again here, such as HEndFlag true, carry
        // over from the first add; HParentID 1, ModifyByID(1) and the later HItemID = 2 query all
        // take the two rows' IDs to be 1 and 2 in insertion order.
        oSellStyle.oModel.HNumber = "01.001"; oSellStyle.oModel.HName = "批发-华东"; oSellStyle.oModel.HParentID = 1; oSellStyle.oModel.HLevel = 1;
        oSellStyle.AddNew();
        Console.WriteLine("sell styles added: 01, 01.001");
        // HOldNumber is set to the root's current code before the model takes the new code 02; the
        // child is then read back to print its code after the change.
        oSellStyle.HOldNumber = "01";
        oSellStyle.oModel.HNumber = "02"; oSellStyle.oModel.HName = "批发"; oSellStyle.oModel.HParentID = 0; oSellStyle.oModel.HLevel = 0; oSellStyle.oModel.HEndFlag = false;
        oSellStyle.ModifyByID(1);
        var oChild = new SQLHelper.ClsCN().RunProcReturn("select HNumber, HName from Gy_SellStyle where HItemID = 2", "Gy_SellStyle").Tables[0].Rows[0];
        Console.WriteLine("root code 01 -> 02; child now: " + oChild["HNumber"] + " " + oChild["HName"]);

        var oPlace = new ClsOBDAREX_StockPlace_Ctl();
        oPlace.oModel.HItemID = 5; oPlace.oModel.HNumber = "A-01"; oPlace.oModel.HBarCode = "SP0005"; oPlace.oModel.HSPGroupID = 1; oPlace.oModel.HRemark = "first save";
        // AddNew runs twice with the same HItemID 5 and only HRemark changed, and the extension
        // table is then counted to show how a repeated save for one item lands.
        oPlace.AddNew();
        oPlace.oModel.HRemark = "second save";
        oPlace.AddNew();
        var oRows = new SQLHelper.ClsCN().RunProcReturn("select * from OBDAREX_StockPlace_Extend", "OBDAREX_StockPlace_Extend").Tables[0].Rows;
        Console.WriteLine("stock-place extension rows: " + oRows.Count + "; " + oRows[0]["HNumber"] + " " + oRows[0]["HBarCode"] + " " + oRows[0]["HRemark"]);
    }
}
