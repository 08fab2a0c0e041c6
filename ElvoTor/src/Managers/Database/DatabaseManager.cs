using ElvoTor.Managers.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Parameters;
using ElvoTor.Managers.Database.Resources;
using ElvoTor.Managers.Database.SQLServer;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Remoting;
using System.Transactions;
using System.Windows;

namespace ElvoTor.Managers.Database
{
    /// <summary>
    /// Class to manage all databse connections
    /// </summary>
    public class DatabaseManager : ManagerBase, IDatabaseManager
    {
        #region Private Members

        /// <summary>
        /// DB connection information
        /// </summary>
        private static DatabaseConnectionInformation m_DatabaseConnectionInformation;

        /// <summary>
        /// Location manager for locations management
        /// </summary>
        private ILocationManager m_LocationManager;

        /// <summary>
        /// Log manager for logging managememnt
        /// </summary>
        private ILogManager m_LogManager;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DatabaseManager() : base()
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Sets/gets the database connection information
        /// </summary>
        public DatabaseConnectionInformation DatabaseConnectionInformation
        {
            // The value lives in a static field, so every DatabaseManager instance shares the same
            // connection information.
            get { return m_DatabaseConnectionInformation; }
            set
            {
                // Setting a non-null value also writes it to the connection file. Setting null
                // clears the field without touching the file.
                m_DatabaseConnectionInformation = value;
                if (m_DatabaseConnectionInformation != null)
                {
                    DatabaseConnectionFile dbConnectionFile = new DatabaseConnectionFile(LocationManager);
                    dbConnectionFile.GenerateDatabaseConnectionFile(m_DatabaseConnectionInformation);
                }
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Gets the locaiton manager
        /// </summary>
        private ILocationManager LocationManager
        {
            get
            {
                // The location manager is resolved lazily the first time it is needed.
                m_LocationManager ??= ServiceLocator.Current.GetService<ILocationManager>();

                return m_LocationManager;
            }
        }

        private ILogManager LogManager
        {
            get
            {
                m_LogManager ??= ServiceLocator.Current.GetService<ILogManager>();
                return m_LogManager;
            }
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Reports whether the server can be reached. If the master connection fails, it retries,
        /// with the default local server in place of the shared local name. If that succeeds, the
        /// saved information is rewritten to use the server reached and persisted.
        /// </summary>
        public bool ExistsServer()
        {
            bool exists;
            try
            {
                try
                {
                    using (_ = GenerateMasterDatabaseConnection(false))
                    {
                        exists = true;

                    }
                }
                catch (DatabaseManagerConnectionCannotBeOpenedException)
                {
                    // The fallback only changes the server when the configured name equals
                    // SharedResources.SERVER_DB.
                    using (_ = GenerateMasterDatabaseConnection(true))
                    {
                        DatabaseConnectionInformation dbInfo = GetDatabaseConnectionInformation();
                        // The database name, user, password and port are copied from the current
                        // information; the server is the one the fallback reached.
                        DatabaseConnectionInformation dbInfoNewDatabase = new DatabaseConnectionInformation(dbInfo.ServerName.GetData() == SharedResources.SERVER_DB ? DatabaseManagerResources.CONNECTION_DEFAULT_SERVER : dbInfo.ServerName.GetData(), dbInfo.DatabaseName.GetData(), dbInfo.Username.GetData(), dbInfo.Password.GetData(), dbInfo.Port.GetData());

                        DatabaseConnectionInformation = dbInfoNewDatabase;

                        exists = true;
                    }
                }
            }
            catch (DatabaseManagerConnectionCannotBeOpenedException)
            {
                // The outer catch covers only a failure of the fallback connection; any other
                // exception propagates to the caller.
                exists = false;
            }

            return exists;
        }

        /// <summary>
        /// Check if the database exists
        /// </summary>
        /// <returns>True if it exists; false otherwise</returns>
        public bool ExistsDatabase()
        {
            bool exists;

            try
            {
                // This connects to the configured database itself. If that database does not
                // exist, opening fails and the catch below reports false.
                using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
                {
                    // Single quotes are doubled so the name stays inside the string literal.
                    string query = "SELECT name FROM master.sys.databases WHERE name = '" + m_DatabaseConnectionInformation.DatabaseName.GetData()?.Replace("'", "''") + "'";
                    exists = connection.CreateQuery(query).ExecuteQuery().HasRows();
                }
            }
            catch(DatabaseManagerConnectionCannotBeOpenedException cex)
            {
                exists = false;
            }
            catch (Exception e)
            {
                // Any other failure is wrapped together with the database name.
                throw new DatabaseManagerErrorCheckingDatabaseExistsException(m_DatabaseConnectionInformation.DatabaseName.GetData(), e);
            }

            return exists;
        }

        /// <summary>
        /// Create a new database if it does not exist
        /// </summary>
        public void CreateDatabase()
        {
            try
            {
                using (IDatabaseConnection connection = GenerateMasterDatabaseConnection(false))
                {
                    // Closing brackets are doubled so the name stays inside the bracketed
                    // identifier.
                    string query = "CREATE DATABASE [" + m_DatabaseConnectionInformation.DatabaseName.GetData()?.Replace("]", "]]") + "]";
                    _ = connection.CreateQuery(query).Execute();
                }
            }
            catch(DatabaseManagerConnectionCannotBeOpenedException bce)
            {
                // A connection failure is rethrown unwrapped; "throw bce" resets its stack trace.
                throw bce;
            }
            catch(Exception e)
            {
                throw new DatabaseManagerErrorCreatingDatabaseException(m_DatabaseConnectionInformation.DatabaseName.GetData(), e);
            }
        }

        /// <summary>
        /// Checks if a table exists
        /// </summary>
        /// <param name="tableName">Table Name</param>
        /// <returns>True if the table exists; false otherwise</returns>
        public bool ExistsTable(string tableName)
        {
            bool exists;
            try
            {
                using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
                {
                    exists = connection.ExistsTable(tableName);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerErrorCheckingTableExistsException(tableName, e);
            }

            return exists;
        }

        /// <summary>
        /// Generates al the DB Update infrastructure (tables, stored procedures, ...)
        /// </summary>
        public void GenerateDBUpdatesInfrastructure()
        {
            // The DBUpdates table is created before its stored procedures, because the procedures
            // depend on it.
            using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
            {
                // Create the DBUpdates table
                string query = DBUpdateConstants.Queries.CreateDBUpdateTables;
                _ = connection.CreateQuery(query).Execute();

                query = DBUpdateConstants.Queries.CreateStoredProceduresDBUpdate;
                _ = connection.CreateQuery(query).Execute();
            }
        }

        /// <summary>
        /// Disable an index
        /// </summary>
        /// <param name="indexName">Index Name</param>
        /// <param name="tableName">Table Name</param>
        public void DisableIndex(string indexName, string tableName)
        {
            using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
            {
                // The names are concatenated as given with no quoting, so callers must supply
                // valid identifiers.
                _ = connection.CreateQuery("ALTER INDEX " + indexName + " ON " + tableName + " DISABLE").Execute();
            }
        }

        /// <summary>
        /// Enable an index
        /// </summary>
        /// <param name="indexName">Index Name</param>
        /// <param name="tableName">Table Name</param>
        public void EnableIndex(string indexName, string tableName)
        {
            using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
            {
                _ = connection.CreateQuery("ALTER INDEX " + indexName + " ON " + tableName + " REBUILD").Execute();
            }
        }

        /// <summary>
        /// Gets the last updateId applied to the database
        /// </summary>
        /// <returns>The last updateId applied to the database</returns>
        public int GetHighestDBUpdateApplied()
        {
            int updateId = 0;

            using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
            {
                // MAX over an empty table returns DBNull, which is why 0 is returned when no
                // update has been applied.
                object updateObj = connection.CreateQuery("SELECT MAX(DBUpdateId) FROM DBUpdates").ExecuteQuery().GetObject(0);
                if (updateObj != System.DBNull.Value)
                {
                    updateId = Convert.ToInt32(updateObj);
                }
            }

            return updateId;
        }

        /// <summary>
        /// Checks if a DBUpdate has been applied
        /// </summary>
        /// <param name="id">DBUpdate Id</param>
        /// <param name="connection">Connection to the database</param>
        /// <returns>True if ti has already been applied; false otherwise</returns>
        public bool IsDBUpdateApplied(int id, IDatabaseConnection connection)
        {
            bool applied = false;

            // Applied only when exactly one row matches, so duplicate rows for the same id count
            // as not applied. This overload uses the caller's connection.
            if (connection.CreateQuery("SELECT * FROM [dbo].[DBUpdates] WHERE DBUpdateId = " + id.ToString()).ExecuteQuery().CountRows() == 1)
            {
                applied = true;
            }

            return applied;
        }

        /// <summary>
        /// Checks if a DBUpdate has been applied
        /// </summary>
        /// <param name="id">DBUpdate Id</param>
        /// <returns>True if ti has already been applied; false otherwise</returns>
        public bool IsDBUpdateApplied(int id)
        {
            bool applied = false;

            using (IDatabaseConnection connection = GenerateDatabaseConnection(true))
            {
                if (connection.CreateQuery("SELECT * FROM [dbo].[DBUpdates] WHERE DBUpdateId = " + id.ToString()).ExecuteQuery().CountRows() == 1)
                {
                    applied = true;
                }
            }

            return applied;
        }

        /// <summary>
        /// Generates a database connection
        /// </summary>
        /// <param name="openConnection">Open the connection right away flag</param>
        /// <returns>The database connection</returns>
        public IDatabaseConnection GenerateDatabaseConnection(bool openConnection)
        {
            // With no saved information and no connection file, every field is empty, so the
            // connection string carries no server.
            DatabaseConnectionInformation dbConnectionInfo = GetDatabaseConnectionInformation();

            // Create the connection
            IDatabaseConnection connection = new SQLServerDatabaseConnection(GetSQLServerConnectionString(dbConnectionInfo.ServerName.GetData(), dbConnectionInfo.DatabaseName.GetData(),
                dbConnectionInfo.Username.GetData(), dbConnectionInfo.Password.GetData(), dbConnectionInfo.Port.GetData()));

            if (openConnection)
            {
                connection.Open();
            }

            return connection;
        }

        /// <summary>
        /// Generates a transaction scope
        /// </summary>
        /// <returns>The transaction scope</returns>
        public TransactionScope GenerateTransactionScope()
        {
            // MaximumTimeout makes the transaction last as long as the machine-wide limit allows.
            TransactionOptions transactionOptions = new TransactionOptions()
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
                Timeout = TransactionManager.MaximumTimeout
            };

            // Required joins an ambient transaction if one exists.
            return new TransactionScope(
                TransactionScopeOption.Required,
                transactionOptions);
        }

        /// <summary>
        /// Generates a transaction scope
        /// </summary>
        /// <returns>The transaction scope</returns>
        public TransactionScope GenerateAsyncTransactionScope()
        {
            TransactionOptions transactionOptions = new TransactionOptions()
            {
                IsolationLevel = IsolationLevel.ReadCommitted,
            };

            // A 60-minute timeout would be cut to the machine limit, so private TransactionManager
            // fields are overwritten to raise that limit for the whole process.
            transactionOptions.Timeout = TimeSpan.FromMinutes(60);
            SetTransactionManagerField("_cachedMaxTimeout", true);
            SetTransactionManagerField("_maximumTimeout", TimeSpan.FromMinutes(60));

            // RequiresNew always starts a separate transaction, and async flow lets the scope
            // follow await continuations.
            return new TransactionScope(
                TransactionScopeOption.RequiresNew,
                transactionOptions,
                TransactionScopeAsyncFlowOption.Enabled);
        }

        /// <summary>
        /// Stores a DBUpdate as applied
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="idDBUpdate">DBUpdate Id</param>
        /// <param name="dbUpdateDescription">DBUpdate Description</param>
        public void SaveDBUpdatedApplied(IDatabaseConnection connection, int idDBUpdate, string dbUpdateDescription)
        {
            try
            {
                // The connection is opened here, so callers pass it unopened.
                connection.Open();
                IDatabaseQuery query = connection.CreateQuery("INSERT INTO [dbo].[DBUpdates]([DBUpdateId], [Name], [AppliedTimestamp]) VALUES (@dbupdate_id, @name, @applied_timestamp)");

                // The parameter names match the placeholders without regard to case.
                _ = query.AddParameter("DBUpdate_Id", DatabaseParameterFieldType.Integer, idDBUpdate);
                _ = query.AddParameter("Name", DatabaseParameterFieldType.String, dbUpdateDescription);
                _ = query.AddParameter("Applied_Timestamp", DatabaseParameterFieldType.DateTime, DateTime.UtcNow);

                _ = query.Execute();
            }
            catch (Exception e)
            {
                // Any failure is wrapped with the update id.
                throw new DatabaseManagerSaveDBUpdateAppliedException(idDBUpdate, e);
            }
        }

        /// <summary>
        /// Test the connection
        /// </summary>
        /// <returns>True if it is connected; false if there is an error</returns>
        public bool TestConnection(DatabaseConnectionInformation dbConnectionInfo)
        {
            // The test always connects to Master, so it checks only the server and credentials,
            // not the database.
            string connectionString = GetSQLServerConnectionString(dbConnectionInfo.ServerName.GetData(), "Master", dbConnectionInfo.Username.GetData(), dbConnectionInfo.Password.GetData(), dbConnectionInfo.Port.GetData());
            // The SqlConnection is never disposed here.
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {
                SqlConnectionStringBuilder loggedConnectionString = new SqlConnectionStringBuilder(connectionString);
                // The password is removed before the connection string is printed.
                _ = loggedConnectionString.Remove("Password");

                System.Console.WriteLine();
                System.Console.WriteLine(loggedConnectionString.ConnectionString);

                System.Console.Write("Testing connection...");
                connection.Open();
                System.Console.WriteLine("CONNECTED.");
                System.Console.WriteLine();

                return true;
            }
            catch
            {
                System.Console.WriteLine("ERROR. NOT CONNECTED.");
                System.Console.WriteLine();
                return false;
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Always opens a connection to Master on the configured server, or on the default server
        /// when asked and the name is the shared local value.
        /// </summary>
        private IDatabaseConnection GenerateMasterDatabaseConnection(bool setDatabaseToNull = false)
        {
            DatabaseConnectionInformation dbConnectionInfo = GetDatabaseConnectionInformation();
            string serverName = dbConnectionInfo.ServerName.GetData();
            if (setDatabaseToNull)
            {
                if(serverName == SharedResources.SERVER_DB)
                {
                    //If we are locally, set it as the std server in case it is not yet defined
                    serverName = Resources.DatabaseManagerResources.CONNECTION_DEFAULT_SERVER;
                }
            }
            // Create the connection
            SQLServerDatabaseConnection connection = new SQLServerDatabaseConnection(GetSQLServerConnectionString(serverName, "Master",
                dbConnectionInfo.Username.GetData(), dbConnectionInfo.Password.GetData(), dbConnectionInfo.Port.GetData()));

            connection.Open();

            return connection;
        }

        /// <summary>
        /// Gets the database connection information
        /// </summary>
        /// <returns>The database connection information</returns>
        private DatabaseConnectionInformation GetDatabaseConnectionInformation()
        {
            // The file is read only once. When it is missing, nothing is cached, so the file is
            // checked again on the next call.
            if (m_DatabaseConnectionInformation == null)
            {

                DatabaseConnectionFile dbConnectionFile = new DatabaseConnectionFile(LocationManager);
                if (!dbConnectionFile.ExistsDatabaseConnectionFile())
                {
                    return new DatabaseConnectionInformation("", "", "", "", "");
                }
                m_DatabaseConnectionInformation = dbConnectionFile.LoadDatabaseConnectionFile();
            }

            return m_DatabaseConnectionInformation;
        }

        /// <summary>
        /// Gets the SQL Server connection string
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <param name="databaseName">Database name</param>
        /// <param name="username">Username</param>
        /// <param name="password">Pasword</param>
        /// <returns>Returns the SQL Server connection string</returns>
        private string GetSQLServerConnectionString(string serverName, string databaseName, string username, string password, string port)
        {
            string serverAndPort = "";

            // Add server and port
            if (!String.IsNullOrEmpty(serverName))
            {
                // The port is appended only when a server name is present; without a server
                // neither part is emitted.
                if (!String.IsNullOrEmpty(port))
                {
                    serverAndPort += String.Format(DatabaseManagerResources.CONNECTION_SERVER_AND_PORT, serverName, port);
                }
                else
                {
                    serverAndPort += String.Format(DatabaseManagerResources.CONNECTION_SERVER, serverName);
                }
            }

            String result = serverAndPort;
            // Add database name
            result += DatabaseManagerResources.CONNECTION_DATABASE_KEY;
            if (!String.IsNullOrEmpty(databaseName))
            {
                result += String.Format(DatabaseManagerResources.CONNECTION_DATABASE_VALUE, databaseName);
            }

            // Add username
            if (!String.IsNullOrEmpty(username))
            {
                result += String.Format(DatabaseManagerResources.CONNECTION_USERNAME, username);
            }

            // Add password
            if (!String.IsNullOrEmpty(password))
            {
                result += String.Format(DatabaseManagerResources.CONNECTION_PASSWORD, password);
            }

            // Add fixed information
            result += DatabaseManagerResources.CONNECTION_FIXED_SETTINGS;
            result += DatabaseManagerResources.CONNECTION_CONNECTION_TIMEOUT_2;

            return result;
        }
        #endregion

        /// <summary>
        /// This writes private static fields through reflection and throws a NullReferenceException
        /// if a field with that name does not exist.
        /// </summary>
        void SetTransactionManagerField(string fieldName, object value)
        {
            typeof(TransactionManager)
                .GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, value);
        }
    }
}
