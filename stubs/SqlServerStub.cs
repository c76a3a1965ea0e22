/*
 * Stand-in for SQL Server, which this machine can't have: an EF6 provider under its own invariant
 * name that hands the work on to SQLite. A DbConfiguration registers its factory and services;
 * System.Data.SQLite.EF6 writes the SQL for EF6's command trees and gives the manifest, and
 * Microsoft.Data.Sqlite runs every command. The wrapping parameter collection turns the library's
 * SqlParameter objects (and EF6's SQLiteParameter objects) into SqliteParameter objects.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.SQLite.EF6;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace Stubs
{
    /// <summary>
    /// Registers the stand-in with EF6; a DbContext names it with DbConfigurationType.
    /// </summary>
    public class SqlServerStubConfiguration : DbConfiguration
    {
        public const string InvariantName = "Stubs.SqlServer";

        public SqlServerStubConfiguration()
        {
            SetProviderFactory(InvariantName, SqlServerStubFactory.Instance);
            SetProviderServices(InvariantName, SqlServerStubServices.Instance);
        }
    }

    /// <summary>
    /// The provider factory: each connection it makes wraps a new SqliteConnection.
    /// </summary>
    public class SqlServerStubFactory : DbProviderFactory
    {
        public static readonly SqlServerStubFactory Instance = new SqlServerStubFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlServerStubConnection();
        }
    }

    /// <summary>
    /// Hands the manifest token, the manifest and the command definitions on to System.Data.SQLite.EF6,
    /// and wraps the commands that the definitions create so that Microsoft.Data.Sqlite runs them.
    /// </summary>
    public class SqlServerStubServices : DbProviderServices
    {
        public static readonly SqlServerStubServices Instance = new SqlServerStubServices();

        private static readonly DbProviderServices sqliteServices =
            (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return sqliteServices.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return sqliteServices.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new CommandDefinition(sqliteServices.CreateCommandDefinition(providerManifest, commandTree));
        }

        private class CommandDefinition : DbCommandDefinition
        {
            private readonly DbCommandDefinition sqliteDefinition;

            public CommandDefinition(DbCommandDefinition sqliteDefinition)
            {
                this.sqliteDefinition = sqliteDefinition;
            }

            public override DbCommand CreateCommand()
            {
                DbCommand prototype = sqliteDefinition.CreateCommand();
                SqlServerStubCommand command = new SqlServerStubCommand();
                command.CommandText = prototype.CommandText;
                foreach (DbParameter parameter in prototype.Parameters)
                {
                    command.Parameters.Add(parameter);
                }
                return command;
            }
        }
    }

    /// <summary>
    /// A connection over a SqliteConnection that raises StateChange whenever the inner one does.
    /// </summary>
    public class SqlServerStubConnection : DbConnection
    {
        private readonly SqliteConnection inner;

        public SqlServerStubConnection() : this(null)
        {
        }

        public SqlServerStubConnection(string connectionString)
        {
            inner = new SqliteConnection(connectionString);
            inner.StateChange += (sender, e) => OnStateChange(e);
            // System.Data.SQLite's insert SQL calls last_rows_affected(); Microsoft.Data.Sqlite adds it
            // to the connection each time it opens.
            inner.CreateFunction("last_rows_affected", () => raw.sqlite3_changes(inner.Handle));
        }

        internal SqliteConnection Inner
        {
            get { return inner; }
        }

        public override string ConnectionString
        {
            get { return inner.ConnectionString; }
            set { inner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return inner.Database; }
        }

        public override string DataSource
        {
            get { return inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlServerStubFactory.Instance; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            inner.Open();
        }

        public override void Close()
        {
            inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // This returns the SqliteTransaction itself, whose Connection is the inner
            // SqliteConnection rather than this connection, whereas SqlConnection's transactions
            // report the SqlConnection.
            return inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            SqlServerStubCommand command = new SqlServerStubCommand();
            command.Connection = this;
            return command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A command over a SqliteCommand.
    /// </summary>
    public class SqlServerStubCommand : DbCommand
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private readonly SqlServerStubParameters parameters;
        private SqlServerStubConnection connection;

        public SqlServerStubCommand()
        {
            parameters = new SqlServerStubParameters(inner.Parameters);
        }

        public override string CommandText
        {
            get { return inner.CommandText; }
            set { inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return inner.CommandType; }
            set { inner.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return inner.DesignTimeVisible; }
            set { inner.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (SqlServerStubConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return inner.Transaction; }
            set { inner.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        public override int ExecuteNonQuery()
        {
            return inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return inner.ExecuteScalar();
        }

        public override void Prepare()
        {
            inner.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            // A new parameter is a SqliteParameter, where SqlCommand would create a SqlParameter.
            return inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return inner.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A parameter collection over a SqliteParameterCollection. Any other DbParameter that is added,
    /// inserted or set becomes a SqliteParameter with the same name and value, since Microsoft.Data.Sqlite
    /// takes no other kind.
    /// </summary>
    public class SqlServerStubParameters : DbParameterCollection
    {
        private readonly SqliteParameterCollection inner;

        public SqlServerStubParameters(SqliteParameterCollection inner)
        {
            this.inner = inner;
        }

        public override int Count
        {
            get { return inner.Count; }
        }

        public override object SyncRoot
        {
            get { return inner.SyncRoot; }
        }

        public override int Add(object value)
        {
            return inner.Add((object)ToSqlite(value));
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
            {
                inner.Add(ToSqlite(value));
            }
        }

        public override void Insert(int index, object value)
        {
            inner.Insert(index, ToSqlite(value));
        }

        public override void Clear()
        {
            inner.Clear();
        }

        /// <summary>
        /// Add stores a converted copy, so lookups by object see only the SqliteParameter copies
        /// and not the objects that were passed in, whereas SqlParameterCollection holds the passed
        /// objects themselves.
        /// </summary>
        public override bool Contains(object value)
        {
            return inner.Contains(value);
        }

        public override bool Contains(string value)
        {
            return inner.Contains(value);
        }

        public override void CopyTo(Array array, int index)
        {
            inner.CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            return inner.IndexOf(value);
        }

        public override int IndexOf(string parameterName)
        {
            return inner.IndexOf(parameterName);
        }

        public override void Remove(object value)
        {
            inner.Remove(value);
        }

        public override void RemoveAt(int index)
        {
            inner.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            inner.RemoveAt(parameterName);
        }

        protected override DbParameter GetParameter(int index)
        {
            return inner[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return inner[parameterName];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            inner[index] = ToSqlite(value);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            inner[parameterName] = ToSqlite(value);
        }

        /// <summary>
        /// Anything that is not already a SqliteParameter becomes a new one with only ParameterName
        /// and Value, dropping DbType, Size and Direction. SqlParameterCollection instead throws
        /// InvalidCastException for any parameter that is not a SqlParameter.
        /// </summary>
        private static SqliteParameter ToSqlite(object value)
        {
            SqliteParameter sqlite = value as SqliteParameter;
            if (sqlite != null)
            {
                return sqlite;
            }
            DbParameter parameter = (DbParameter)value;
            return new SqliteParameter(parameter.ParameterName, parameter.Value);
        }
    }
}
