using System.Configuration;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DAL.Tests
{
    /// <summary>
    /// Builds a fresh stand-in database from the stubs/ and db/ scripts (copied to sql/ beside the tests).
    /// </summary>
    public static class TestDb
    {
        private static bool bBuilt;

        public static void Reset()
        {
            string sCn = ConfigurationManager.ConnectionStrings["ClsCN"].ConnectionString;
            string sFile = sCn.Substring(sCn.IndexOf('=') + 1);
            if (!bBuilt)
            {
                File.Delete(sFile);
                foreach (string sScript in Directory.GetFiles("sql", "*.sql").OrderBy(f => f))
                    SqlStandIn.Script.Load(sCn, sScript);
                File.Copy(sFile, sFile + ".template", true);
                bBuilt = true;
            }
            File.Delete(sFile);
            File.Copy(sFile + ".template", sFile);
        }

        /// <summary>Runs test set-up SQL on the product's database.</summary>
        public static System.Data.DataTable Sql(string sSQL)
        {
            System.Data.DataSet Ds = new SQLHelper.ClsCN().RunProcReturn(sSQL, "t");
            return Ds.Tables.Count > 0 ? Ds.Tables[0] : null;
        }
    }
}
