/*
 * Wraps a SqlCommand that runs a named stored procedure and exposes it through the
 * IDatabaseCommand interface. Parameters are added through chained calls; each one is built as a
 * SQLServerDatabaseParameter, and its native SqlParameter is attached to the command and mapped
 * back to the wrapper so GetParameter can return output values after execution. Execute,
 * ExecuteValue and ExecuteQuery run the command, and any provider error is rethrown as
 * DatabaseManagerErrorExecutingCommandException. ExecuteQuery reads every result row into a
 * SQLServerDatabaseRows object and can optionally prepare a field indexer first.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.SQLServer
{
    public class SQLServerDatabaseCommand : IDatabaseCommand, IDisposable
    {
        #region Protected members

        /// <summary>
        /// Created in the constructor and disposed in Dispose; the connection it uses is passed in
        /// and is not disposed here.
        /// </summary>
        private SqlCommand _SQLCommand;

        private IDatabaseFieldIndexer _FieldIndexer;

        /// <summary>
        /// Keyed by the native SqlParameter object, so a lookup by name on the SqlCommand can be
        /// turned back into the wrapper that reads and converts its value.
        /// </summary>
        private Dictionary<SqlParameter, IDatabaseParameter> _NativeParametersMap = new Dictionary<SqlParameter, IDatabaseParameter>();

        #endregion


        #region Constructor

        public SQLServerDatabaseCommand(SqlConnection connection, string commandName)
        {
            _SQLCommand = new SqlCommand(commandName, connection);
            // The command text is therefore a procedure name, not SQL text.
            _SQLCommand.CommandType = System.Data.CommandType.StoredProcedure;

            _SQLCommand.Connection = connection;
        }

        public void Dispose()
        {
            _SQLCommand.Dispose();
        }

        #endregion


        #region IDatabaseCommand members

        /// <summary>
        /// Setting Size here limits variable-length values; the overload without a size leaves the
        /// native default. Returning this lets calls be chained.
        /// </summary>
        public IDatabaseCommand AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, int parameterSize, object parameterValue)
        {
            IDatabaseParameter parameter = new SQLServerDatabaseParameter();

            parameter.Name = parameterName;
            parameter.FieldType = parameterFieldType;
            parameter.Size = parameterSize;
            parameter.Value = parameterValue;
            // Input direction makes the wrapper's Value getter return the cached value instead of
            // reading it back from the native parameter.
            parameter.Direction = DatabaseParameterDirection.Input;

            SqlParameter nativeParameter = _SQLCommand.Parameters.Add(((SQLServerDatabaseParameter)parameter).NativeParameter);
            _NativeParametersMap.Add(((SQLServerDatabaseParameter)parameter).NativeParameter, parameter);

            return this;
        }

        public IDatabaseCommand AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, object parameterValue)
        {
            IDatabaseParameter parameter = new SQLServerDatabaseParameter();

            parameter.Name = parameterName;
            parameter.FieldType = parameterFieldType;
            parameter.Value = parameterValue;
            parameter.Direction = DatabaseParameterDirection.Input;

            SqlParameter nativeParameter = _SQLCommand.Parameters.Add(((SQLServerDatabaseParameter)parameter).NativeParameter);
            _NativeParametersMap.Add(((SQLServerDatabaseParameter)parameter).NativeParameter, parameter);

            return this;
        }

        /// <summary>
        /// Output parameters get no value; after execution the provider fills the native parameter,
        /// and GetParameter(name).Value reads it from there.
        /// </summary>
        public IDatabaseCommand AddOutputParameter(string parameterName, DatabaseParameterFieldType parameterFieldType)
        {
            IDatabaseParameter parameter = new SQLServerDatabaseParameter();

            parameter.Name = parameterName;
            parameter.FieldType = parameterFieldType;
            parameter.Direction = DatabaseParameterDirection.Output;

            SqlParameter nativeParameter = _SQLCommand.Parameters.Add(((SQLServerDatabaseParameter)parameter).NativeParameter);
            _NativeParametersMap.Add(((SQLServerDatabaseParameter)parameter).NativeParameter, parameter);

            return this;
        }

        public IDatabaseCommand AddOutputParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, int parameterSize)
        {
            IDatabaseParameter parameter = new SQLServerDatabaseParameter();

            parameter.Name = parameterName;
            parameter.FieldType = parameterFieldType;
            parameter.Size = parameterSize;
            parameter.Direction = DatabaseParameterDirection.Output;

            SqlParameter nativeParameter = _SQLCommand.Parameters.Add(((SQLServerDatabaseParameter)parameter).NativeParameter);
            _NativeParametersMap.Add(((SQLServerDatabaseParameter)parameter).NativeParameter, parameter);

            return this;
        }

        /// <summary>
        /// Finds the native parameter by name on the command, then maps it back to its wrapper;
        /// null is returned if either lookup gives nothing.
        /// </summary>
        public IDatabaseParameter GetParameter(string parameterName)
        {
            SqlParameter nativeParameter = _SQLCommand.Parameters[parameterName];
            if (nativeParameter == null)
                return null;

            IDatabaseParameter databaseParameter = null;
            if (!_NativeParametersMap.TryGetValue(nativeParameter, out databaseParameter))
                return null;

            return databaseParameter;
        }

        public int Execute()
        {
            try
            {
                return (_SQLCommand.ExecuteNonQuery());   // Execute Command and returns total affected rows
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorExecutingCommandException(ex);
            }
        }

        /// <summary>
        /// The result object is unboxed directly to T, so T must match the returned type exactly:
        /// an int result read as ExecuteValue&lt;long&gt; fails the cast. A null or DBNull result
        /// cast to a value type also fails, and either error is wrapped.
        /// </summary>
        public T ExecuteValue<T>()
        {
            try
            {
                return ((T)_SQLCommand.ExecuteScalar());  //Read only first row first column
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorExecutingCommandException(ex);
            }
        }

        public IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer)
        {
            return ExecuteQuery(fieldIndexer, 0);
        }

        public IDatabaseRows ExecuteQuery()
        {
            return ExecuteQuery(null, 0);
        }

        /// <summary>
        /// A maxRows of 0 means no limit; both public overloads pass 0.
        /// </summary>
        private IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer, int maxRows)
        {
            SqlDataReader reader = null;
            try
            {
                // Execute Command
                reader = _SQLCommand.ExecuteReader();

                SQLServerDatabaseRows rows = new SQLServerDatabaseRows(reader);

                // Runs before LoadRows, so the indexer is prepared while the rows object holds the
                // reader but no loaded rows.
                if (fieldIndexer != null)
                    InitializeFieldIndexer(rows, fieldIndexer);

                // Load rows
                LoadRows(ref rows, ref reader, maxRows);

                return (rows);  // Returned as a read only database handler
            }
            catch (Exception ex)
            {
                // The reader is closed here only on failure; on success it stays open inside the
                // returned rows object.
                if (reader != null)
                    reader.Close();
                throw new DatabaseManagerErrorExecutingCommandException(ex);
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// An indexer that is already initialized is attached but not regenerated, so reusing one
        /// indexer across queries keeps the indexes it built first.
        /// </summary>
        private void InitializeFieldIndexer(IDatabaseRows rows, IDatabaseFieldIndexer fieldIndexer)
        {
            _FieldIndexer = fieldIndexer;
            rows.FieldIndexer = fieldIndexer;
            if (_FieldIndexer == null)
                return;

            if (fieldIndexer.IsInitialized)
                return;

            fieldIndexer.GenerateFieldIndexes(rows);
        }

        private void LoadRows(ref SQLServerDatabaseRows arrayRows, ref SqlDataReader dataReader, int maxRows)
        {
            int totalRows = 0;

            int numberFields = dataReader.FieldCount;

            // Stops when the reader runs out or the limit is hit: with maxRows 3, the third row
            // makes totalRows 3 and the loop breaks before a fourth Read.
            while (dataReader.Read())
            {
                // A new array per row, so the next Read cannot overwrite the values stored for an
                // earlier row.
                object[] fieldValues = new object[numberFields];

                int totalFields = dataReader.GetValues(fieldValues);

                arrayRows.AddRow(fieldValues);

                totalRows++;

                if (maxRows > 0 && totalRows >= maxRows)
                    break;
            }
        }

        #endregion
    }
}
