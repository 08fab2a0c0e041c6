/*
 * Wraps a SqlConnection behind the IDatabaseConnection interface. Open and Close act only when the
 * connection is in the matching state, so repeated calls do nothing, and provider errors are
 * rethrown as the manager's own exception types. CreateCommand and CreateQuery hand the same
 * shared connection to each command or query they build, so it must be opened before those objects
 * execute and outlive them.
 */
using System;
using System.Data.SqlClient;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database.SQLServer
{
    public class SQLServerDatabaseConnection : IDatabaseConnection, IDisposable
    {
        private SqlConnection _SQLConnection;

        #region Constructor

        public SQLServerDatabaseConnection(string connectionString)
        {
            _SQLConnection = new SqlConnection(connectionString);
        }

        public void Dispose()
        {
            _SQLConnection.Dispose();
        }

        #endregion


        #region IDatabaseConnection members

        public void Open()
        {
            try
            {
                // Only a Closed connection is opened; states such as Open or Connecting are left
                // unchanged without error.
                switch (_SQLConnection.State)
                {
                    case System.Data.ConnectionState.Closed:
                        _SQLConnection.Open();
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerConnectionCannotBeOpenedException(ex);
            }
        }

        public void Close()
        {
            try
            {
                // Only an Open connection is closed, so closing twice is a no-op.
                switch (_SQLConnection.State)
                {
                    case System.Data.ConnectionState.Open:
                        _SQLConnection.Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerConnectionCannotBeClosedException(ex);
            }
        }

        /// <summary>
        /// Queries the TABLES schema filtered by table name only, across any catalog and owner, and
        /// needs exactly one match: the same name in two schemas gives two rows and returns false.
        /// </summary>
        public bool ExistsTable(string tableName)
        {
            var schema = _SQLConnection.GetSchema("TABLES", new[] { null, null, tableName});
            return schema.Rows.Count == 1;
        }

        public IDatabaseCommand CreateCommand(string commandName)
        {
            try
            {
                return new SQLServerDatabaseCommand(_SQLConnection, commandName);
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorCreatingCommandException(ex);
            }
        }

        public IDatabaseQuery CreateQuery(string queryText)
        {
            try
            {
                return new SQLServerDatabaseQuery(_SQLConnection, queryText);
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorCreatingQueryException(ex);
            }
        }

        #endregion
    }
}
