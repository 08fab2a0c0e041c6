/*
 * Reads, creates, updates and deletes electronic key records through the project's database layer,
 * mostly by calling stored procedures and once by running an inline parameterized DELETE. Each
 * public method opens its own connection from DatabaseManager, builds a command with named, typed
 * parameters, runs it and disposes the connection on exit, either with a using block or in a
 * finally block. Reads pass a shared field indexer to the query and then use it to turn each row
 * into an ElectronicKey. Writes convert schedule data to bytes with KeyScheduleUtils, and updates
 * also adjust the job element status first. Failures reach callers as
 * DatabaseManagerBaseException, and any other exception becomes its inner exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.KeySchedules;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// The only instance state is the field indexer, so each method call works on its own
    /// connection and does not depend on earlier calls.
    /// </summary>
    public class ElectronicKeysTransceiver : TransceiverBase, IElectronicKeysTransceiver
    {
        /// <summary>
        /// The same indexer is passed to ExecuteQuery and then used to read each row, so the query
        /// and the reads share one column mapping.
        /// </summary>
        readonly ElectronicKeyFieldIndexer Indexer = new ElectronicKeyFieldIndexer();

        public ElectronicKeysTransceiver()
            : base() { }

        /// <summary>
        /// Returns a new collection on every call, holding one key per row the procedure returns. A
        /// system with no keys gives an empty collection, not null.
        /// </summary>
        public ObservableCollection<ElectronicKey> GetElectronicKeysBySystem(int idSystem)
        {
            ObservableCollection<ElectronicKey> collection = new ObservableCollection<ElectronicKey>();

            try
            {
                // The using block disposes the connection when the loop ends, and also when a read
                // throws, before the catch below wraps the exception.
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.GetElectronicKeysBySystem)
                                                     .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows rows = cmd.ExecuteQuery(Indexer);

                    // The counter runs from 1 to CountRows inclusive, so it makes exactly count
                    // passes. For example, three rows give i = 1, 2, 3 and three reads, and zero
                    // rows skip the loop.
                    for (int i = 1, count = rows.CountRows(); i <= count; i++)
                    {
                        // The row is read before the cursor moves, so the code relies on the rows
                        // starting on the first record after ExecuteQuery.
                        ElectronicKey key = Indexer.Read(rows);
                        collection.Add(key);

                        // NextRow is called after every read, including the last, so the cursor
                        // ends one step past the final row. Nothing reads it after that.
                        rows.NextRow();
                    }
                }
                // Return happens after the using block, so the caller gets a filled collection
                // from a connection that is already disposed.
                return collection;
            }
            catch (Exception ex)
            {
                // Every failure, including failures in connection setup, CountRows or Read, is
                // wrapped. Callers of this method therefore see only DatabaseManagerBaseException.
                throw new DatabaseManagerBaseException("Get electronic keys operation wasn't completed.", ex);
            }
        }

        /// <summary>
        /// Inserts one key with every stored field. The try sits inside the using, so the
        /// connection is disposed whether the insert succeeds, fails or is rejected by the
        /// row-count check.
        /// </summary>
        public void CreateElectronicKey(ElectronicKey electronicKey)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    // String parameters that carry a DataModelSizes length are sent with that
                    // size, while Notes is sent without one. Schedule data is converted to bytes
                    // together with its ScheduleMode, and the firmware version is split into three
                    // integer parameters: Major, Minor and Stamp.
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.CreateElectronicKey)
                                                     .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, electronicKey.IDSystem)
                                                     .AddParameter("@id", DatabaseParameterFieldType.Integer, electronicKey.ID)
                                                     .AddParameter("@idExternal", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.IDExternal, electronicKey.IDExternal)
                                                     .AddParameter("@idKeyLine", DatabaseParameterFieldType.Integer, electronicKey.IDKeyLine)
                                                     .AddParameter("@idKeyGroup", DatabaseParameterFieldType.Integer, electronicKey.IDKeyGroup)
                                                     .AddParameter("@name", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.Name, electronicKey.Name)
                                                     .AddParameter("@marking", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.Marking, electronicKey.Marking)
                                                     .AddParameter("@altMarking", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.AltMarking, electronicKey.AltMarking)
                                                     .AddParameter("@notes", DatabaseParameterFieldType.String, electronicKey.Notes)
                                                     .AddParameter("@deviceType", DatabaseParameterFieldType.Byte, electronicKey.DeviceType)
                                                     .AddParameter("@eKeyStatus", DatabaseParameterFieldType.Byte, electronicKey.Status)
                                                     .AddParameter("@idKeyHolder", DatabaseParameterFieldType.Integer, electronicKey.IDKeyHolder)
                                                     .AddParameter("@idHandOut", DatabaseParameterFieldType.Integer, electronicKey.IDHandOut)
                                                     .AddParameter("@idHandIn", DatabaseParameterFieldType.Integer, electronicKey.IDHandIn)
                                                     .AddParameter("@ASICVersion", DatabaseParameterFieldType.Byte, electronicKey.ASICVersion)
                                                     .AddParameter("@CLIQFCode", DatabaseParameterFieldType.Byte, electronicKey.CLIQFCode)
                                                     .AddParameter("@CLIQGroup", DatabaseParameterFieldType.Integer, electronicKey.CLIQGroup)
                                                     .AddParameter("@CLIQUID", DatabaseParameterFieldType.Integer, electronicKey.CLIQUID)
                                                     .AddParameter("@programmedMode", DatabaseParameterFieldType.Byte, electronicKey.ProgrammedMode)
                                                     .AddParameter("@FWVersionMajor", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Major)
                                                     .AddParameter("@FWVersionMinor", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Minor)
                                                     .AddParameter("@FWVersionStamp", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Stamp)
                                                     .AddParameter("@scheduleMode", DatabaseParameterFieldType.Byte, electronicKey.ScheduleMode)
                                                     .AddParameter("@scheduleData", DatabaseParameterFieldType.ByteArray, new KeyScheduleUtils().KeyScheduleDataToBytes(electronicKey.ScheduleMode, electronicKey.ScheduleData))
                                                     .AddParameter("@validityMode", DatabaseParameterFieldType.Byte, electronicKey.ValidityMode)
                                                     .AddParameter("@validityFrom", DatabaseParameterFieldType.DateTime, electronicKey.ValidityFrom)
                                                     .AddParameter("@validityTo", DatabaseParameterFieldType.DateTime, electronicKey.ValidityTo)
                                                     .AddParameter("@DSTSummer", DatabaseParameterFieldType.DateTime, electronicKey.DSTSummer)
                                                     .AddParameter("@DSTWinter", DatabaseParameterFieldType.DateTime, electronicKey.DSTWinter)
                                                     .AddParameter("@jobElementStatus", DatabaseParameterFieldType.Byte, electronicKey.JobElementStatus)
                                                     .AddParameter("@lastDSTUpdate", DatabaseParameterFieldType.DateTime, electronicKey.LastDSTUpdate)
                                                     .AddParameter("@articleNumber", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.ArticleNumber, electronicKey.ArticleNumber)
                                                     .AddParameter("@useSchedule", DatabaseParameterFieldType.Boolean, electronicKey.UseSchedule)
                                                     .AddParameter("@LOALMaxSize", DatabaseParameterFieldType.Integer, electronicKey.LOALMaxSize)
                                                     .AddParameter("@lastRemoteUpdate", DatabaseParameterFieldType.DateTime, electronicKey.LastRemoteUpdate)
                                                     .AddParameter("@scheduleMaxSize", DatabaseParameterFieldType.Integer, electronicKey.ScheduleMaxSize)
                                                     .AddParameter("@revalidable", DatabaseParameterFieldType.Boolean, electronicKey.Revalidable)
                                                     .AddParameter("@endRevalidation", DatabaseParameterFieldType.DateTime, electronicKey.EndRevalidation)
                                                     .AddParameter("@automaticAT", DatabaseParameterFieldType.Boolean, electronicKey.AutomaticAT)
                                                     .AddParameter("@LOTMaxSize", DatabaseParameterFieldType.Integer, electronicKey.LOTMaxSize)
                                                     .AddParameter("@LOTCurrentSize", DatabaseParameterFieldType.Integer, electronicKey.LOTCurrentSize)
                    ;

                    // The insert counts as done only if exactly one row is affected. A result of
                    // 0, or of more than one, raises the failure exception.
                    if (cmd.Execute() != 1)
                        throw new DatabaseManagerBaseException("Create electronic operation wasn't completed.", null);
                }
                catch (DatabaseManagerBaseException dmbEx)
                {
                    // This rethrow keeps the row-count exception from being wrapped a second time
                    // by the general catch below it. It works only because this catch comes first.
                    throw dmbEx;
                }
                catch (Exception ex)
                {
                    // Any other failure, such as parameter building or schedule conversion, is
                    // wrapped with this message and the original exception as the inner exception.
                    throw new DatabaseManagerBaseException("Create electronic operation wasn't completed.", ex);
                }
            }
        }

        /// <summary>
        /// Writes the changed fields of an existing key, matched by system and ID. Unlike the
        /// insert, it sends no IDExternal, DeviceType or CLIQFCode. It adds status-change notes and
        /// the audit-trail timestamp, and it sends the adjusted job element status instead of the
        /// raw value.
        /// </summary>
        public void UpdateElectronicKey(ElectronicKey electronicKey)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    // JobElementStatus goes through GetCorrectJobElementStatusForDB here, so
                    // CurrentKey is stored as None and CurrentDynamicKeyPending as
                    // DynamicKeyPending. CreateElectronicKey stores the value unchanged.
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.UpdateElectronicKey)
                                                     .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, electronicKey.IDSystem)
                                                     .AddParameter("@id", DatabaseParameterFieldType.Integer, electronicKey.ID)
                                                     .AddParameter("@name", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Name, electronicKey.Name)
                                                     .AddParameter("@marking", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Marking, electronicKey.Marking)
                                                     .AddParameter("@altMarking", DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.AltMarking, electronicKey.AltMarking)
                                                     .AddParameter("@notes", DatabaseParameterFieldType.String, electronicKey.Notes)
                                                     .AddParameter("@eKeyStatus", DatabaseParameterFieldType.Byte, electronicKey.Status)
                                                     .AddParameter("@idKeyHolder", DatabaseParameterFieldType.Integer, electronicKey.IDKeyHolder)
                                                     .AddParameter("@idHandOut", DatabaseParameterFieldType.Integer, electronicKey.IDHandOut)
                                                     .AddParameter("@idHandIn", DatabaseParameterFieldType.Integer, electronicKey.IDHandIn)
                                                     .AddParameter("@idKeyGroup", DatabaseParameterFieldType.Integer, electronicKey.IDKeyGroup)
                                                     .AddParameter("@idKeyLine", DatabaseParameterFieldType.Integer, electronicKey.IDKeyLine)
                                                     .AddParameter("@CLIQGroup", DatabaseParameterFieldType.Integer, electronicKey.CLIQGroup)
                                                     .AddParameter("@CLIQUID", DatabaseParameterFieldType.Integer, electronicKey.CLIQUID)
                                                     .AddParameter("@ASICVersion", DatabaseParameterFieldType.Byte, electronicKey.ASICVersion)
                                                     .AddParameter("@programmedMode", DatabaseParameterFieldType.Byte, electronicKey.ProgrammedMode)
                                                     .AddParameter("@FWVersionMajor", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Major)
                                                     .AddParameter("@FWVersionMinor", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Minor)
                                                     .AddParameter("@FWVersionStamp", DatabaseParameterFieldType.Integer, electronicKey.FirmwareVersion.Stamp)
                                                     .AddParameter("@scheduleMode", DatabaseParameterFieldType.Byte, electronicKey.ScheduleMode)
                                                     .AddParameter("@scheduleData", DatabaseParameterFieldType.ByteArray, new KeyScheduleUtils().KeyScheduleDataToBytes(electronicKey.ScheduleMode, electronicKey.ScheduleData))
                                                     .AddParameter("@validityMode", DatabaseParameterFieldType.Byte, electronicKey.ValidityMode)
                                                     .AddParameter("@validityFrom", DatabaseParameterFieldType.DateTime, electronicKey.ValidityFrom)
                                                     .AddParameter("@validityTo", DatabaseParameterFieldType.DateTime, electronicKey.ValidityTo)
                                                     .AddParameter("@DSTSummer", DatabaseParameterFieldType.DateTime, electronicKey.DSTSummer)
                                                     .AddParameter("@DSTWinter", DatabaseParameterFieldType.DateTime, electronicKey.DSTWinter)
                                                     .AddParameter("@jobElementStatus", DatabaseParameterFieldType.Byte, GetCorrectJobElementStatusForDB(electronicKey.JobElementStatus))
                                                     .AddParameter("@lastDSTUpdate", DatabaseParameterFieldType.DateTime, electronicKey.LastDSTUpdate)
                                                     .AddParameter("@statusChangedNotes", DatabaseParameterFieldType.String, electronicKey.StatusChangedNotes)
                                                     .AddParameter("@useSchedule", DatabaseParameterFieldType.Boolean, electronicKey.UseSchedule)
                    ;

                    // DateTime.MinValue is treated as "never saved" and sent as a null parameter.
                    // Any other value, for example a real timestamp from a previous save, is sent
                    // as it is.
                    if (electronicKey.LastAuditTrailSavingDateTime != DateTime.MinValue)
                        cmd.AddParameter("@lastAuditTrailSavingDateTime", DatabaseParameterFieldType.DateTime, electronicKey.LastAuditTrailSavingDateTime);
                    else
                        cmd.AddParameter("@lastAuditTrailSavingDateTime", DatabaseParameterFieldType.DateTime, null);

                    // AddParameter returns the command, so the remaining parameters can be chained
                    // after the conditional parameter above.
                    cmd.AddParameter("@articleNumber", DatabaseParameterFieldType.String, DataModelSizes.ElectronicKeys.ArticleNumber, electronicKey.ArticleNumber)
                       .AddParameter("@LOALMaxSize", DatabaseParameterFieldType.Integer, electronicKey.LOALMaxSize)
                       .AddParameter("@lastRemoteUpdate", DatabaseParameterFieldType.DateTime, electronicKey.LastRemoteUpdate)
                       .AddParameter("@scheduleMaxSize", DatabaseParameterFieldType.Integer, electronicKey.ScheduleMaxSize)
                       .AddParameter("@revalidable", DatabaseParameterFieldType.Boolean, electronicKey.Revalidable)
                       .AddParameter("@endRevalidation", DatabaseParameterFieldType.DateTime, electronicKey.EndRevalidation)
                       .AddParameter("@automaticAT", DatabaseParameterFieldType.Boolean, electronicKey.AutomaticAT)
                       .AddParameter("@LOTMaxSize", DatabaseParameterFieldType.Integer, electronicKey.LOTMaxSize)
                       .AddParameter("@LOTCurrentSize", DatabaseParameterFieldType.Integer, electronicKey.LOTCurrentSize)
                    ;

                    // As with the insert, exactly one affected row is required. Zero rows, for
                    // example an ID that does not exist in the given system, raises the failure
                    // exception.
                    if (cmd.Execute() != 1)
                        throw new DatabaseManagerBaseException("Update electronic operation wasn't completed.", null);
                }
                catch (DatabaseManagerBaseException dmbEx)
                {
                    // Rethrown before the general catch so the row-count failure keeps its own
                    // message and is not nested inside another exception.
                    throw dmbEx;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Update electronic operation wasn't completed.", ex);
                }
            }
        }

        /// <summary>
        /// Removes every key of the given system. The result of Execute is not checked, so a system
        /// with no keys completes without error.
        /// </summary>
        public void DeleteElectronicKeysBySystem(int idSystem)
        {
            // The connection is created before the try, so an exception from
            // GenerateDatabaseConnection is not wrapped and the finally block is not reached.
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.DeleteElectronicKeysBySystem)
                                                 .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);
                cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Delete electronic operation wasn't completed.", ex);
            }
            finally
            {
                // The finally block disposes the connection on both success and failure. It
                // replaces the using block that the other methods use.
                if (connection != null)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// Runs a direct parameterized DELETE instead of a stored procedure.
        /// </summary>
        public void DeleteElectronicKey(ElectronicKey electronicKey)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                // The row must match both ID and IDSystem, so a key ID paired with a different
                // system deletes nothing. The affected count is not checked, so a missing row is
                // not reported.
                IDatabaseQuery cmd = connection.CreateQuery("DELETE FROM [electronicKeys].[ElectronicKeys] WHERE ID = @id AND IDSystem = @idSystem")
                                                 .AddParameter("@id", DatabaseParameterFieldType.Integer, electronicKey.ID)
                                                 .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, electronicKey.IDSystem);

                cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Delete electronic operation wasn't completed.", ex);
            }
            finally
            {
                // Runs after both success and a wrapped failure, so the connection is released
                // either way.
                if (connection != null)
                    connection.Dispose();
            }
        }


        /// <summary>
        /// Check if the electronicKey Holder is owner of some electronicKeys by the given system
        /// </summary>
        /// <param name="idPerson">The electronicKey Holder identifier</param>
        /// <param name="idSystem">The system identifier</param>
        /// <returns>true if the electronicKey Holder is owner of some electronicKeys by the given system, false for other case</returns>
        public bool HasElectronicKeysInPossessionByPerson(int idPerson, int idSystem)
        {
            // As in the delete methods, a failure to create the connection escapes unwrapped,
            // because it happens before the try.
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                // The person ID is sent as the key-holder parameter. The procedure returns a count
                // that is then reduced to a yes/no answer.
                IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.CountElectronicKeysByPerson)
                                                 .AddParameter("@idKeyHolder", DatabaseParameterFieldType.Integer, idPerson)
                                                 .AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem)
                    ;
                // True when the stored procedure returns a count of 1 or more. Zero gives false.
                return (cmd.ExecuteValue<int>() > 0);
            }

            catch (Exception ex)
            {
                // Any failure, including a count that cannot be read as int, is wrapped with this
                // message.
                throw new DatabaseManagerBaseException("Get person electronic operation wasn't completed.", ex);
            }

            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Sends only the two values, with no system or key identifier, so which rows are affected
        /// is decided inside the stored procedure. The affected count is not checked.
        /// </summary>
        public void UpdateRevalidationEnabledDefaultValue(bool revalidable, DateTime endRevalidation)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.ElectronicKeys.UpdateRevalidationEnabledDefaultValue)
                                                 .AddParameter("@revalidable", DatabaseParameterFieldType.Boolean, revalidable)
                                                 .AddParameter("@endRevalidation", DatabaseParameterFieldType.DateTime, endRevalidation);

                // No row-count check is made here, unlike in create and update. A procedure that
                // changes zero rows still counts as success.
                cmd.Execute();
            }
            catch (DatabaseManagerBaseException dmbEx)
            {
                // Exceptions that are already DatabaseManagerBaseException pass through unchanged.
                // Only other exception types are wrapped below.
                throw dmbEx;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Update revalidation enabled default value operation wasn't completed.", ex);
            }
            finally
            {
                // Disposal happens in finally, so it runs after the rethrow and wrap paths as well
                // as after success.
                if (connection != null)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// Transforms JobElementStatus CurrentKey and CurrentDynamicKeyPending to
        /// None and DynamicKeyPending before they are stored in the database
        /// </summary>
        /// <param name="jes">The job element status</param>
        /// <returns>The job element status to store in the database</returns>
        private JobElementStatus GetCorrectJobElementStatusForDB(JobElementStatus jes)
        {
            // Only two values are changed. Every other status leaves the switch and is returned as
            // it is by the final line.
            switch (jes)
            {
                case JobElementStatus.CurrentKey:
                    // For example, CurrentKey becomes None in the stored row.
                    return JobElementStatus.None;

                case JobElementStatus.CurrentDynamicKeyPending:
                    // For example, CurrentDynamicKeyPending becomes DynamicKeyPending, and a key
                    // that is already DynamicKeyPending reaches the final return unchanged.
                    return JobElementStatus.DynamicKeyPending;
            }
            // Pass-through for every status not listed above, so new enum values are stored
            // unchanged unless a case is added for them.
            return jes;
        }
    }
}
