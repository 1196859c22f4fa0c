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
        public static void Reset()
        {
            string sCn = ConfigurationManager.ConnectionStrings["ClsCN"].ConnectionString;
            File.Delete(sCn.Substring(sCn.IndexOf('=') + 1));
            foreach (string sFile in Directory.GetFiles("sql", "*.sql").OrderBy(f => f))
                SqlStandIn.Script.Load(sCn, sFile);
        }

        /// <summary>Runs test set-up SQL on the product's database.</summary>
        public static System.Data.DataTable Sql(string sSQL)
        {
            return new SQLHelper.ClsCN().RunProcReturn(sSQL, "t").Tables[0];
        }
    }
}
