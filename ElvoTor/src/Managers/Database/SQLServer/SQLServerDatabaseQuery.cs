/*
 * Runs parameterized SQL text against a SqlConnection and returns either an affected-row count or
 * an IDatabaseRows result. Callers chain AddParameter calls; each one builds a wrapper whose
 * native SqlParameter is added both to the command and to a map. They then call Execute or one of
 * the ExecuteQuery overloads. The overload that takes an indexer goes through the private
 * ExecuteQuery, which lets the indexer build its indexes from the rows object and then copies
 * every row into memory with LoadRows. Execution errors surface as
 * DatabaseManagerErrorExecutingQueryException, and Dispose releases the command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;

namespace ElvoTor.Managers.Database.SQLServer
{
    /// <summary>
    /// Text-command counterpart of SQLServerDatabaseCommand; parameters are always input because
    /// Direction is never set.
    /// </summary>
    public class SQLServerDatabaseQuery : IDatabaseQuery, IDisposable
    {
        #region Protected members

        private SqlCommand _SQLQuery;

        /// <summary>
        /// Set by InitializeFieldIndexer to the last indexer passed in; nothing else in this class
        /// reads it.
        /// </summary>
        private IDatabaseFieldIndexer _FieldIndexer;

        /// <summary>
        /// Each AddParameter call adds a freshly created native parameter, so keys never collide;
        /// this class only writes to the map.
        /// </summary>
        private Dictionary<SqlParameter, IDatabaseParameter> _NativeParametersMap = new Dictionary<SqlParameter, IDatabaseParameter>();

        #endregion


        #region Constructor

        /// <summary>
        /// The connection is not opened here, but SqlCommand needs it open by the time Execute or
        /// ExecuteQuery runs.
        /// </summary>
        public SQLServerDatabaseQuery(SqlConnection connection, string queryText)
        {
            _SQLQuery = new SqlCommand(queryText, connection);
            // With CommandType.Text the query text is sent as a SQL batch, and parameters are
            // matched to the names used inside that text.
            _SQLQuery.CommandType = CommandType.Text;
        }

        public void Dispose()
        {
            _SQLQuery.Dispose();
        }

        #endregion


        #region IDatabaseQuery members

        /// <summary>
        /// Same as the three-argument overload, except that Size is also set on the wrapper, before
        /// Value.
        /// </summary>
        public IDatabaseQuery AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, int parameterSize, object parameterValue)
        {
            IDatabaseParameter parameter = new SQLServerDatabaseParameter();

            parameter.Name = parameterName;
            parameter.FieldType = parameterFieldType;
            parameter.Size = parameterSize;
            parameter.Value = parameterValue;

            // The command's collection and the map share this one native object; the return value
            // of Add is not used further.
            SqlParameter nativeParameter = _SQLQuery.Parameters.Add(((SQLServerDatabaseParameter)parameter).NativeParameter);
            _NativeParametersMap.Add(((SQLServerDatabaseParameter)parameter).NativeParameter, parameter);

            return this;
        }

        /// <summary>
        /// Size is left at whatever default the wrapper gives it.
        /// </summary>
        public IDatabaseQuery AddParameter(string parameterName, DatabaseParameterFieldType parameterFieldType, object parameterValue)
        {
            IDatabaseParameter parameter = new SQLServerDatabaseParameter();

            parameter.Name = parameterName;
            parameter.FieldType = parameterFieldType;
            parameter.Value = parameterValue;

            SqlParameter nativeParameter = _SQLQuery.Parameters.Add(((SQLServerDatabaseParameter)parameter).NativeParameter);
            _NativeParametersMap.Add(((SQLServerDatabaseParameter)parameter).NativeParameter, parameter);

            return this;
        }

        /// <summary>
        /// Errors are wrapped twice, since the private ExecuteQuery already wraps them in the same
        /// exception type.
        /// </summary>
        public IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer)
        {
            try
            {
                // A null indexer still loads every row, because the private method skips only the
                // indexer step.
                return ExecuteQuery(fieldIndexer, 0);
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorExecutingQueryException(ex);
            }
        }

        /// <summary>
        /// Unlike the overload with an indexer, this does not load rows; the rows object is built
        /// from the open reader.
        /// </summary>
        public IDatabaseRows ExecuteQuery()
        {
            try
            {
                // This class does not keep the reader, so nothing here closes it.
                return new SQLServerDatabaseRows(_SQLQuery.ExecuteReader());
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorExecutingQueryException(ex);
            }
        }

        public int Execute()
        {
            try
            {
                return (_SQLQuery.ExecuteNonQuery());   // Execute Command and returns total affected rows
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerErrorExecutingQueryException(ex);
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// maxRows of 0 means no limit; callers always pass 0.
        /// </summary>
        private IDatabaseRows ExecuteQuery(IDatabaseFieldIndexer fieldIndexer, int maxRows)
        {
            SqlDataReader reader = null;
            try
            {
                // Execute Command
                reader = _SQLQuery.ExecuteReader();

                SQLServerDatabaseRows rows = new SQLServerDatabaseRows(reader);

                // Without an indexer, rows.FieldIndexer is left unset, but the rows are still
                // loaded.
                if (fieldIndexer != null)
                    InitializeFieldIndexer(rows, fieldIndexer);

                // Load rows
                LoadRows(ref rows, ref reader, maxRows);

                return (rows);  // Returned as a read only database handler
            }
            catch (Exception ex)
            {
                // Closing the reader on failure frees the connection, since by default a
                // SqlConnection allows only one open reader at a time.
                if (reader != null)
                    reader.Close();
                throw new DatabaseManagerErrorExecutingQueryException(ex);
            }
        }

        private void InitializeFieldIndexer(IDatabaseRows rows, IDatabaseFieldIndexer fieldIndexer)
        {
            _FieldIndexer = fieldIndexer;
            // The rows object gets the indexer even when it is already initialized, so an indexer
            // built for an earlier result is reused without regenerating its indexes.
            rows.FieldIndexer = fieldIndexer;
            if (_FieldIndexer == null)
                return;

            if (fieldIndexer.IsInitialized)
                return;

            // This runs while the rows object still has no rows added.
            fieldIndexer.GenerateFieldIndexes(rows);
        }

        /// <summary>
        /// Stops early only when maxRows is positive, e.g. maxRows 10 keeps rows 1 to 10 and leaves
        /// the rest unread.
        /// </summary>
        private void LoadRows(ref SQLServerDatabaseRows arrayRows, ref SqlDataReader dataReader, int maxRows)
        {
            int totalRows = 0;

            // FieldCount is read once, so every row array has this length.
            int numberFields = dataReader.FieldCount;

            while (dataReader.Read())
            {
                // A new array is needed for each row because AddRow keeps the reference; reusing
                // one array would leave every row holding the last row's values.
                object[] fieldValues = new object[numberFields];

                // GetValues fills at most the array's length, which equals FieldCount, so every
                // column is copied and totalFields is not needed.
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
