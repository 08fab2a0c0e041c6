/*
 * Loads and stores one SystemCounters record per system ID through stored procedures, holding the
 * system ID and fifteen next-value fields. Each method opens its own connection and closes it
 * before returning, so only the field indexer is shared between calls. Get, Create and Update
 * require exactly one returned or affected row and throw DatabaseManagerBaseException otherwise.
 * Delete accepts any row count. Failures of other exception types are wrapped in
 * DatabaseManagerBaseException, with the class and method name as the message.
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
    /// Contains functions related to the SystemCounters DB table
    /// </summary>
    public class SystemCountersTransceiver : TransceiverBase, ISystemCountersTransceiver
    {
        #region data members

        /// <summary>
        /// One indexer instance is both the column map handed to ExecuteQuery and the reader that
        /// turns the single returned row into a SystemCounters.
        /// </summary>
        private SystemCountersFieldIndexer theSystemCountersFieldIndexer = new SystemCountersFieldIndexer();

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SystemCountersTransceiver()
        {
        }
        #endregion

        #region Get External functionality
        /// <summary>
        /// Obtains the SystemCounters from db based on the System ID.
        /// </summary>
        /// <param name="idSystem">the ID of the System.</param>
        /// <returns></returns>
        public SystemCounters GetSystemCountersBySystem(int idSystem)
        {
            SystemCounters systemCounters = new SystemCounters();

            try
            {
                // The connection is opened inside the try, so a failure while opening it is
                // wrapped by the catch below along with every other error.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.SystemCounters.GetSystemCountersBySystem);

                    // The system ID is the only parameter, so it alone decides which counters row
                    // the procedure returns.
                    command.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows databaseRows = command.ExecuteQuery(this.theSystemCountersFieldIndexer);

                    // No row, meaning no counters exist for this system, throws here, and so do
                    // two or more rows. The exception is caught below and wrapped again, so
                    // callers find it as the inner exception.
                    if (databaseRows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("SystemCountersTransceiver.GetSystemCountersBySystemID : multiple counters or none", null);
                    }

                    // Read is reached only with exactly one row, so the default object created
                    // above is replaced by the database values on every successful return.
                    systemCounters = this.theSystemCountersFieldIndexer.Read(databaseRows);
                }

                return systemCounters;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("SystemCountersTransceiver.GetSystemCountersBySystemID", e);
            }
        }


        /// <summary>
        /// Create the System Counters
        /// </summary>
        /// <param name="systemCounters"></param>
        public void CreateSystemCounters(SystemCounters systemCounters)
        {
            // The connection is opened outside the try, so an error while opening it reaches the
            // caller unwrapped, unlike in GetSystemCountersBySystem.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.SystemCounters.CreateSystemCounters);

                    // Sixteen integer parameters are sent: the system ID and fifteen next-value
                    // fields. UpdateSystemCounters sends the same set, so a new counter has to be
                    // added to both methods.
                    command.AddParameter("@id_system", DatabaseParameterFieldType.Integer, systemCounters.IDSystem);
                    command.AddParameter("@next_key_line", DatabaseParameterFieldType.Integer, systemCounters.NextIDKeyLine);
                    command.AddParameter("@next_mechanical_key", DatabaseParameterFieldType.Integer, systemCounters.NextIDMechanicalKey);
                    command.AddParameter("@next_cylinder_group", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinderGroup);
                    command.AddParameter("@next_cylinder", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinder);
                    command.AddParameter("@next_handout", DatabaseParameterFieldType.Integer, systemCounters.NextIDHandOut);
                    command.AddParameter("@next_handin", DatabaseParameterFieldType.Integer, systemCounters.NextIDHandIn);
                    command.AddParameter("@next_cylinder_accesses_index", DatabaseParameterFieldType.Integer, systemCounters.NextCylinderAccessesIndex);
                    command.AddParameter("@next_job", DatabaseParameterFieldType.Integer, systemCounters.NextIDJob);
                    command.AddParameter("@next_person", DatabaseParameterFieldType.Integer, systemCounters.NextIDPerson);
                    command.AddParameter("@next_user", DatabaseParameterFieldType.Integer, systemCounters.NextIDUser);
                    command.AddParameter("@next_schedule_template", DatabaseParameterFieldType.Integer, systemCounters.NextIDScheduleTemplate);
                    command.AddParameter("@next_remote_pd_id", DatabaseParameterFieldType.Integer, systemCounters.NextIDRemotePD);
                    command.AddParameter("@next_cylinder_firmware_upgrade_session_id", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinderFirmwareUpgradeSession);
                    command.AddParameter("@next_electronic_key", DatabaseParameterFieldType.Integer, systemCounters.NextIDElectronicKey);
                    command.AddParameter("@next_c_key", DatabaseParameterFieldType.Integer, systemCounters.NextIDCKey);

                    // Execute returns the affected row count, and only exactly one inserted row
                    // counts as success; 0 or more than 1 throws.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("SystemCountersTransceiver.CreateSystemCounters", null);
                    }
                }
                catch (DatabaseManagerBaseException dbe)
                {
                    // The manager's own exceptions, including the row-count one above, pass
                    // through without being wrapped a second time.
                    throw dbe;
                }
                catch (Exception e)
                {
                    // Any other exception, for example one raised while reading a property of a
                    // null systemCounters, is wrapped with the method name.
                    throw new DatabaseManagerBaseException("SystemCountersTransceiver.CreateSystemCounters", e);
                }
            }
        }

        /// <summary>
        /// Update the system counters
        /// </summary>
        /// <param name="systemCounters"></param>
        public void UpdateSystemCounters(SystemCounters systemCounters)
        {
            // The structure matches CreateSystemCounters: the connection is opened outside the
            // try, and the same two-level catch follows.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.SystemCounters.UpdateSystemCounters);

                    // All fifteen counter values are sent, not just the changed ones, so the
                    // caller should pass a complete record, such as one loaded with
                    // GetSystemCountersBySystem.
                    command.AddParameter("@id_system", DatabaseParameterFieldType.Integer, systemCounters.IDSystem);
                    command.AddParameter("@next_key_line", DatabaseParameterFieldType.Integer, systemCounters.NextIDKeyLine);
                    command.AddParameter("@next_mechanical_key", DatabaseParameterFieldType.Integer, systemCounters.NextIDMechanicalKey);
                    command.AddParameter("@next_cylinder_group", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinderGroup);
                    command.AddParameter("@next_cylinder", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinder);
                    command.AddParameter("@next_handout", DatabaseParameterFieldType.Integer, systemCounters.NextIDHandOut);
                    command.AddParameter("@next_handin", DatabaseParameterFieldType.Integer, systemCounters.NextIDHandIn);
                    command.AddParameter("@next_job", DatabaseParameterFieldType.Integer, systemCounters.NextIDJob);
                    command.AddParameter("@next_cylinder_accesses_index", DatabaseParameterFieldType.Integer, systemCounters.NextCylinderAccessesIndex);
                    command.AddParameter("@next_person", DatabaseParameterFieldType.Integer, systemCounters.NextIDPerson);
                    command.AddParameter("@next_user", DatabaseParameterFieldType.Integer, systemCounters.NextIDUser);
                    command.AddParameter("@next_schedule_template", DatabaseParameterFieldType.Integer, systemCounters.NextIDScheduleTemplate);
                    command.AddParameter("@next_remote_pd_id", DatabaseParameterFieldType.Integer, systemCounters.NextIDRemotePD);
                    command.AddParameter("@next_cylinder_firmware_upgrade_session_id", DatabaseParameterFieldType.Integer, systemCounters.NextIDCylinderFirmwareUpgradeSession);
                    command.AddParameter("@next_electronic_key", DatabaseParameterFieldType.Integer, systemCounters.NextIDElectronicKey);
                    command.AddParameter("@next_c_key", DatabaseParameterFieldType.Integer, systemCounters.NextIDCKey);

                    // Any count other than 1 throws, so an update that matches no row for this
                    // system ID is reported as a failure.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("SystemCountersTransceiver.UpdateSystemCounters", null);
                    }
                }
                catch (DatabaseManagerBaseException dbe)
                {
                    // Exceptions already of the manager type are rethrown here so they are not
                    // wrapped twice.
                    throw dbe;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("SystemCountersTransceiver.UpdateSystemCounters", e);
                }
            }
        }

        /// <summary>
        /// Delete the system counters by System ID
        /// </summary>
        /// <param name="idSystem"></param>
        public void DeleteSystemCountersBySystem(int idSystem)
        {
            // This connection is not in a using block and is opened outside the try, so the
            // finally below disposes it, and an error while opening reaches the caller unwrapped.
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = databaseConnection.CreateCommand(StoredProcedureNames.SystemCounters.DeleteSystemCountersBySystem);
                command.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                // The row count is not checked, so deleting for a system with no counters row, or
                // with several, finishes without error.
                int rowsAffected = command.Execute();
            }
            catch (Exception e)
            {
                // There is no separate pass-through catch here, so every failure is wrapped,
                // including a DatabaseManagerBaseException raised by the command.
                throw new DatabaseManagerBaseException("SystemCountersTransceiver.DeleteSystemCountersBySystem", e);
            }
            finally
            {
                // Dispose runs whether the command succeeded or threw, as the using blocks in the
                // other methods do.
                if(databaseConnection != null) 
                {
                    databaseConnection.Dispose();
                }
            }
        }


        #endregion
    }
}
