// SQL Server stand-in for the tests and the example: not part of the product.
// An ADO.NET provider (invariant name "SqlStandIn") that runs the library's T-SQL on a SQLite file
// through Mono.Data.Sqlite. The translation and execution live in Runner.cs and Fn.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlStandIn {
    public sealed class StandInFactory : DbProviderFactory {
        public static readonly StandInFactory Instance = new StandInFactory();
        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new StandInParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInAdapter(); }
    }

    public class StandInAdapter : DbDataAdapter { }

    public class StandInConnection : DbConnection {
        internal SqliteConnection Inner;
        string cs = "";
        public StandInConnection() { }
        public StandInConnection(string connectionString) { cs = connectionString ?? ""; }
        public override string ConnectionString { get { return cs; } set { cs = value ?? ""; } }
        public override string Database { get { return "main"; } }
        public override string DataSource { get { return Inner == null ? "" : Inner.DataSource; } }
        public override string ServerVersion { get { return Inner == null ? "" : "SQLite " + Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner == null ? ConnectionState.Closed : ConnectionState.Open; } }
        /// <summary>
        /// Empty body: the database is never switched, unlike SqlConnection.ChangeDatabase, which
        /// moves the open connection to the named database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { }

        public override void Open() {
            // Calling Open on a connection that is already open returns at once here, whereas
            // SqlConnection.Open throws InvalidOperationException in that case.
            if (Inner != null) return;
            Runner.Init();
            // Each connection waits up to 30 s for the others' locks (rollback journal: a file deleted and made again stays clean).
            var c = new SqliteConnection(cs.TrimEnd(';', ' ') + ";Default Timeout=30");
            c.Open();
            Inner = c;
            foreach (string s in new[] { "pragma busy_timeout=30000", "pragma foreign_keys=on", // foreign keys kept, as on SQL Server
                "create table if not exists __proc (name text primary key, params text, body text)" })
                using (var cmd = new SqliteCommand(s, c)) cmd.ExecuteNonQuery();
        }

        public override void Close() { if (Inner != null) { Inner.Dispose(); Inner = null; } }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
            if (Inner == null) throw new InvalidOperationException("The connection is not open.");
            // The isolationLevel argument is ignored and the SQLite transaction is begun without
            // it, whereas SqlConnection.BeginTransaction applies the requested level.
            return new StandInTransaction(this, Inner.BeginTransaction());
        }
        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }
    }

    public class StandInTransaction : DbTransaction {
        readonly StandInConnection cn;
        readonly SqliteTransaction tr;
        internal StandInTransaction(StandInConnection c, SqliteTransaction t) { cn = c; tr = t; }
        public override void Commit() { tr.Commit(); }
        public override void Rollback() { tr.Rollback(); }
        /// <summary>
        /// Always reports Serializable whatever level was asked for, while SqlTransaction reports
        /// the level it was begun with.
        /// </summary>
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.Serializable; } }
        protected override DbConnection DbConnection { get { return cn; } }
        protected override void Dispose(bool disposing) { if (disposing) tr.Dispose(); base.Dispose(disposing); }
    }

    public class StandInCommand : DbCommand {
        readonly StandInParameterCollection ps = new StandInParameterCollection();
        public override string CommandText { get; set; }
        /// <summary>
        /// Defaults to 0 and is never read, whereas SqlCommand defaults to 30 seconds and stops a
        /// command that runs longer.
        /// </summary>
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// Stored but not passed to Runner, which receives only CommandText; SqlCommand treats
        /// CommandText as a procedure name when this is StoredProcedure.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return ps; } }
        protected override DbTransaction DbTransaction { get; set; }
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new StandInParameter(); }

        List<DataTable> Run(out int affected) {
            var c = DbConnection as StandInConnection;
            if (c == null || c.Inner == null) throw new InvalidOperationException("The command has no open stand-in connection.");
            return new Runner(c.Inner).Batch(CommandText ?? "", ps.List, out affected);
        }
        /// <summary>One result set for each select of the batch, in order.</summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
            int n;
            List<DataTable> sets = Run(out n);
            return sets.Count == 0 ? new DataTable().CreateDataReader() : new DataTableReader(sets.ToArray());
        }
        public override int ExecuteNonQuery() { int n; Run(out n); return n; }
        public override object ExecuteScalar() {
            int n;
            List<DataTable> sets = Run(out n);
            return sets.Count > 0 && sets[0].Rows.Count > 0 && sets[0].Columns.Count > 0 ? sets[0].Rows[0][0] : null;
        }
    }

    public class StandInParameter : DbParameter {
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }
    }

    public class StandInParameterCollection : DbParameterCollection {
        internal readonly List<DbParameter> List = new List<DbParameter>();
        public override int Count { get { return List.Count; } }
        public override object SyncRoot { get { return List; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override int Add(object value) { List.Add((DbParameter)value); return List.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { List.Clear(); }
        public override bool Contains(object value) { return List.Contains((DbParameter)value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)List).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return List.GetEnumerator(); }
        public override int IndexOf(object value) { return List.IndexOf((DbParameter)value); }
        public override int IndexOf(string name) { return List.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), name.TrimStart('@'), StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { List.Insert(index, (DbParameter)value); }
        public override void Remove(object value) { List.Remove((DbParameter)value); }
        public override void RemoveAt(int index) { List.RemoveAt(index); }
        public override void RemoveAt(string name) { List.RemoveAt(IndexOf(name)); }
        protected override DbParameter GetParameter(int index) { return List[index]; }
        protected override DbParameter GetParameter(string name) { return List[IndexOf(name)]; }
        protected override void SetParameter(int index, DbParameter value) { List[index] = value; }
        protected override void SetParameter(string name, DbParameter value) { List[IndexOf(name)] = value; }
    }

    public static class Script {
        /// <summary>Runs a .sql file whose batches are separated by lines holding only GO.</summary>
        public static void Load(string connectionString, string path) {
            string[] batches = Regex.Split(File.ReadAllText(path), @"^[ \t]*go[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            using (var c = new StandInConnection(connectionString)) {
                c.Open();
                for (int i = 0; i < batches.Length; i++) {
                    if (batches[i].Trim().Length == 0) continue;
                    try {
                        using (DbCommand cmd = c.CreateCommand()) { cmd.CommandText = batches[i]; cmd.ExecuteNonQuery(); }
                    } catch (Exception e) { throw new Exception(Path.GetFileName(path) + ", batch " + (i + 1) + ": " + e.Message, e); }
                }
            }
        }
    }
}
