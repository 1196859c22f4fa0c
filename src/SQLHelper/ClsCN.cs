/*
 * A thin ADO.NET wrapper that keeps one connection, opened lazily from the config entry named
 * sCnName. CreateCommand builds every command, binding values as @p0, @p1 … and enlisting the
 * current transaction. CnClose only closes, so the object can run more commands afterwards.
 * CnDispose drops the connection, so the next call rebuilds it from config.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace SQLHelper
{
    /// <summary>
    /// 数据库操作：连接取自调用程序配置文件中 connectionStrings 的同名项（providerName 经 DbProviderFactories 解析）
    /// </summary>
    public class ClsCN
    {
        private DbProviderFactory oFactory;
        private DbConnection oConnection;
        private DbTransaction oTran;
        private readonly string sCnName;

        /// <summary>
        /// The config entry must be named "ClsCN"; a subclass may pass another name.
        /// </summary>
        public ClsCN() : this("ClsCN")
        {
        }

        protected ClsCN(string sName)
        {
            sCnName = sName;
        }

        private DbConnection Open()
        {
            if (oConnection == null)
            {
                // A missing config entry leaves oSet null, and the next line then throws
                // NullReferenceException.
                ConnectionStringSettings oSet = ConfigurationManager.ConnectionStrings[sCnName];
                oFactory = DbProviderFactories.GetFactory(oSet.ProviderName);
                oConnection = oFactory.CreateConnection();
                oConnection.ConnectionString = oSet.ConnectionString;
            }
            if (oConnection.State != ConnectionState.Open)
                oConnection.Open();
            return oConnection;
        }

        private DbCommand CreateCommand(string sSQL, object[] oValues)
        {
            DbCommand oCmd = Open().CreateCommand();
            oCmd.CommandText = sSQL;
            oCmd.Transaction = oTran;
            for (int i = 0; i < oValues.Length; i++)
            {
                DbParameter oPar = oCmd.CreateParameter();
                oPar.ParameterName = "@p" + i;
                // Null becomes DBNull.Value because ADO.NET does not send a null Value as SQL
                // NULL.
                oPar.Value = oValues[i] ?? DBNull.Value;
                oCmd.Parameters.Add(oPar);
            }
            return oCmd;
        }

        public bool RunProc(string sSQL)
        {
            string sReturn = "";
            return RunProc(sSQL, ref sReturn);
        }

        public bool RunProc(string sSQL, ref string sReturn)
        {
            try
            {
                using (DbCommand oCmd = CreateCommand(sSQL, new object[0]))
                    oCmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                // The message is stored in sReturn, yet the exception still propagates to the
                // caller.
                sReturn = e.Message;
                throw e;
            }
        }

        public DataSet RunProcReturn(string sSQL, string sTable)
        {
            string sReturn = "";
            return RunProcReturn(sSQL, sTable, ref sReturn);
        }

        public DataSet RunProcReturn(string sSQL, string sTable, ref string sReturn)
        {
            return RunProcReturn(sSQL, sTable, new object[0]);
        }

        /// <summary>
        /// 带参数执行：oValues 依次对应 @p0、@p1 …；每个结果集依次一个表（sTable、sTable1 …）
        /// </summary>
        public DataSet RunProcReturn(string sSQL, string sTable, params object[] oValues)
        {
            DataSet Ds = new DataSet();
            // CreateCommand runs first, and its Open sets oFactory, which the second using line
            // needs.
            using (DbCommand oCmd = CreateCommand(sSQL, oValues))
            using (DbDataAdapter oAdapter = oFactory.CreateDataAdapter())
            {
                oAdapter.SelectCommand = oCmd;
                oAdapter.Fill(Ds, sTable);
            }
            return Ds;
        }

        public void BeginTran()
        {
            // Commands made from now on enlist oTran through CreateCommand, until Commit or
            // RollBack clears it.
            oTran = Open().BeginTransaction();
        }

        public void Commit()
        {
            // Without an earlier BeginTran, oTran is null and this throws, while RollBack in the
            // same case does nothing.
            oTran.Commit();
            oTran = null;
        }

        public void RollBack()
        {
            if (oTran != null)
                oTran.Rollback();
            oTran = null;
        }

        public void CnClose()
        {
            if (oConnection != null)
                oConnection.Close();
        }

        public void CnDispose()
        {
            if (oConnection != null)
                oConnection.Dispose();
            // With oConnection null, the next Open reads the config again and builds a new
            // connection.
            oConnection = null;
        }
    }
}
