/*
 * Reads and writes the single Counters record, which holds the next employee and visitor numbers,
 * through stored procedures. Each method opens its own connection from DatabaseManager in a using
 * block, so only the field indexer is kept between calls. Every operation requires exactly one
 * row, either returned or affected. Any other count, and any failure of another exception type,
 * ends in a DatabaseManagerBaseException.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Contains functions related to the Counters DB table
    /// </summary>
    public class CountersTransceiver : TransceiverBase, ICountersTransceiver
    {
        #region data members

        /// <summary>
        /// One indexer instance serves twice: as the column map passed to ExecuteQuery, and as the
        /// reader that builds a Counters from the returned rows.
        /// </summary>
        private CountersFieldIndexer theCountersFieldIndexer = new CountersFieldIndexer();

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CountersTransceiver()
        {
        }
        #endregion

        #region Get External functionality

        /// <summary>
        /// Obtains the Counters from db.
        /// </summary>
        /// <returns></returns>
        public Counters GetCounters()
        {
            Counters counters = new Counters();

            try
            {
                // The connection is opened inside the try, so a failure while opening it is also
                // wrapped by the catch below.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseRows databaseRows = databaseConnection.CreateCommand(StoredProcedureNames.Counters.GetCounters).ExecuteQuery(this.theCountersFieldIndexer);
                    // Exactly one row is required, so zero rows and two or more rows both throw
                    // here. That exception is then caught by the catch below and wrapped again, so
                    // callers find it as the inner exception.
                    if (databaseRows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("CountersTransceiver.GetCounters : multiple counters", null);
                    }

                    // Read is reached only with a single row, so it never sees an empty or
                    // ambiguous result.
                    counters = this.theCountersFieldIndexer.Read(databaseRows);
                }

                return counters;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("CountersTransceiver.GetCounters", e);
            }
        }

        /// <summary>
        /// Create Counters
        /// </summary>
        /// <param name="counters"></param>
        public void CreateCounters(Counters counters)
        {
            // Unlike in GetCounters, the connection is opened outside the try, so an error while
            // opening it reaches the caller unwrapped.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.Counters.CreateCounters);
                    command.AddParameter("@next_employee_number", DatabaseParameterFieldType.Integer, counters.NextEmployeeNumber );
                    command.AddParameter("@next_visitor_number", DatabaseParameterFieldType.Integer, counters.NextVisitorNumber);

                    // Execute returns the affected row count, and any value other than 1, such as
                    // 0, is treated as a failed insert.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("CountersTransceiver.Create", null);
                    }
                }
                catch (DatabaseManagerBaseException dbe)
                {
                    // Exceptions already of the manager type, including the row-count one just
                    // above, pass through here so they are not nested a second time.
                    throw dbe;
                }
                catch (Exception e)
                {
                    // Any other exception, for example one raised while adding parameters, is
                    // wrapped with the method name as its message.
                    throw new DatabaseManagerBaseException("CountersTransceiver.Create", e);
                }
            }
        }

        /// <summary>
        /// Update Counters
        /// </summary>
        /// <param name="counters"></param>
        public void UpdateCounters(Counters counters)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.Counters.UpdateCounters);
                    command.AddParameter("@next_employee_number", DatabaseParameterFieldType.Integer, counters.NextEmployeeNumber);
                    command.AddParameter("@next_visitor_number", DatabaseParameterFieldType.Integer, counters.NextVisitorNumber);

                    // Any count other than 1, whether 0 or more, throws here, so a caller learns
                    // when the update touched no row.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("CountersTransceiver.UpdateCounters", null);
                    }
                }
                catch (DatabaseManagerBaseException dbe)
                {
                    throw dbe;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("CountersTransceiver.UpdateCounters", e);
                }
            }
        }

        /// <summary>
        /// Delete Counters.
        /// </summary>
        public void DeleteCounters()
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.Counters.DeleteCounters);

                    // DeleteCounters sends no parameters and still requires exactly one affected
                    // row, so a procedure result of 0 rows fails here.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("CountersTransceiver.DeleteCounters", null);
                    }
                }
                catch (DatabaseManagerBaseException dbe)
                {
                    throw dbe;
                }
                catch (Exception e)
                {
                    // Only exceptions of other types reach this catch, because the manager's own
                    // exception was rethrown just above.
                    throw new DatabaseManagerBaseException("CountersTransceiver.DeleteCounters", e);
                }
            }
        }
        #endregion

    }
}
