/*
 * Reads, inserts and deletes electronic key audit trail records through stored procedures named in
 * StoredProcedureNames.AuditTrailKeys, with a new database connection for each call. List queries
 * bind their filter parameters, then walk the result rows with the instance's
 * KeyAuditTrailFieldIndexer, which is first passed to ExecuteQuery and then reads each row into a
 * KeyAuditTrailItem. GetLatestAuditTrailDatetimeByKey reads two named date columns into a
 * JobExtraDataAuditTrailFilter instead of using the indexer. Creation reads the new identifier
 * from the procedure's single result row, and the delete methods run a plain execute. Errors are
 * rethrown as DatabaseManagerBaseException, except connection creation errors in the create and
 * delete methods.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Handles all database interaction related to Audit Trails
    /// </summary>
    public class AuditTrailKeysTransceiver : TransceiverBase, IAuditTrailKeysTransceiver
    {
        #region Fields
        /// <summary>
        /// Field indexer for Key's audit trails
        /// </summary>
        private KeyAuditTrailFieldIndexer mKeyAuditTrailFieldIndexer = new KeyAuditTrailFieldIndexer();
        #endregion Fields

        /// <summary>
        /// Get all of the audit for a given system 
        /// </summary>
        /// <param name="idSystem">The system which needs its audit</param>
        /// <returns>The audits of the keys for a given system</returns>
        public ObservableCollection<KeyAuditTrailItem> GetAuditTrailBySystem(Int32 idSystem)
        {
            // Starting with an empty collection means a system with no records yields an empty
            // list, not null.
            ObservableCollection<KeyAuditTrailItem> keyAuditTrailList = new ObservableCollection<KeyAuditTrailItem>();
            try
            {
                // Opened inside the try, so connection failures are wrapped too. The connection is
                // disposed before the list is handed back.
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailKeys.GetAuditTrailBySystem);

                    IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The indexer given here is the same instance used by Read below and by the
                    // by-key query.
                    IDatabaseRows resultsRows = command.ExecuteQuery(this.mKeyAuditTrailFieldIndexer);

                    // The number of passes is fixed by this count. Zero rows skips the loop and
                    // returns the empty list.
                    Int32 rowNumber = resultsRows.CountRows();

                    // Runs rowIndex from 1 through rowNumber, e.g. 1 and 2 for two rows. The loop
                    // uses the count only; it reads rows through the cursor.
                    for (Int32 rowIndex = 1; rowIndex <= rowNumber; ++rowIndex)
                    {
                        // Reads whatever row the cursor currently points at.
                        KeyAuditTrailItem keyAuditTrail = this.mKeyAuditTrailFieldIndexer.Read(resultsRows);

                        keyAuditTrailList.Add(keyAuditTrail);

                        // Moves the cursor so the next pass reads a new row. Its result is unused
                        // since the count bounds the loop.
                        Boolean advanceToNextThresholdSetSignatureRow = resultsRows.NextRow();
                    }
                }

                return keyAuditTrailList;
            }
            catch (Exception exception)
            {
                // Any error discards the rows gathered so far. The cause stays available as inner
                // exception.
                throw new DatabaseManagerBaseException(@"The audit trails retrieval failed", exception);
            }
        }

        /// <summary>
        /// Get all of the audit for a given key 
        /// </summary>
        /// <param name="idSystem">The system associated with the electronic key</param>
        /// <param name="idElectronicKey">ID for given key</param>
        /// <returns>The audits of the given key</returns>
        public ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(Int32 idSystem, Int32 idElectronicKey)
        {
            // Same row-walking flow as the by-system query, filtered further by key.
            ObservableCollection<KeyAuditTrailItem> keyAuditTrailList = new ObservableCollection<KeyAuditTrailItem>();
            try
            {
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailKeys.GetAuditTrailByKey);

                    IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // Both filter values are bound as Integer under names that must match the
                    // procedure's parameters.
                    IDatabaseCommand addedParameterIDElectronicKey = command.AddParameter(@"IDElectronicKey", DatabaseParameterFieldType.Integer, idElectronicKey);

                    IDatabaseRows resultsRows = command.ExecuteQuery(this.mKeyAuditTrailFieldIndexer);

                    Int32 rowNumber = resultsRows.CountRows();

                    for (Int32 rowIndex = 1; rowIndex <= rowNumber; ++rowIndex)
                    {
                        KeyAuditTrailItem keyAuditTrail = this.mKeyAuditTrailFieldIndexer.Read(resultsRows);

                        keyAuditTrailList.Add(keyAuditTrail);

                        // Advances to the next row; the loop ends on the count, not on this
                        // result.
                        Boolean advanceToNextThresholdSetSignatureRow = resultsRows.NextRow();
                    }
                }

                return keyAuditTrailList;
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException(@"The audit trails retrieval failed", exception);
            }
        }

        /// <summary>
        /// Get the latest datetime of an audit trail item for a given key.  
        /// If none, return { null, null } object
        /// </summary>
        /// <param name="idSystem">The system associated with the electronic key</param>
        /// <param name="idElectronicKey">ID Identified of the given electronic key</param>
        public JobExtraDataAuditTrailFilter GetLatestAuditTrailDatetimeByKey(Int32 idSystem, Int32 idElectronicKey)
        {
            try
            {
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailKeys.GetLatestAuditTrailDatetimeByKey);

                    IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand addedParameterIDElectronicKey = command.AddParameter(@"IDElectronicKey", DatabaseParameterFieldType.Integer, idElectronicKey);

                    // Queried without an indexer; columns are looked up by name below.
                    IDatabaseRows resultsRows = command.ExecuteQuery();
                    // With no rows there is no date to read, so an empty filter is returned
                    // instead of reading from a missing row.
                    if (resultsRows.CountRows() == 0)
                    {
                        // Returning inside the using still disposes the connection.
                        return new JobExtraDataAuditTrailFilter();
                    }

                    // Only the current row is read, so if the procedure returns several rows, the
                    // others are ignored. Both values are read before the using disposes the
                    // connection.
                    return new JobExtraDataAuditTrailFilter(
                        resultsRows.GetDateTime(resultsRows.GetFieldIndex(@"LastAuditTrailSynchroDatetime")),
                        resultsRows.GetDateTime(resultsRows.GetFieldIndex("LastParsedAuditTrailSynchroDatetime")));
                }
            }
            catch (Exception exception)
            {
                // Covers connection, query and column lookup failures alike.
                throw new DatabaseManagerBaseException(@"The last audit trail for job failed", exception);
            }
        }

        /// <summary>
        /// Creates a new Key AuditTrail entry into the database.
        /// </summary>
        /// <param name="item">Item that needs to be created</param>
        /// <returns>Newly created instance</returns>
        public KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item)
        {
            // The connection is created before the try, so a failure to open it reaches the caller
            // as raised, not wrapped.
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailKeys.CreateAuditTrailItem);

                    // Unlike the cylinder record, a key record sends IDRemotePD and sends neither
                    // IDKeyHolder nor CylinderSide. ID is left out because the procedure supplies
                    // it.
                    IDatabaseCommand addedParameterID = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, item.IDSystem);
                    IDatabaseCommand addedParameterAPIKey = command.AddParameter(@"IDElectronicKey", DatabaseParameterFieldType.Integer, item.IDElectronicKey);
                    IDatabaseCommand addedParameterCylinder = command.AddParameter(@"IDCylinder", DatabaseParameterFieldType.Integer, item.IDCylinder);
                    IDatabaseCommand addedParameterCKey = command.AddParameter(@"IDCKey", DatabaseParameterFieldType.Integer, item.IDCKey);
                    IDatabaseCommand addedParameterDatetime = command.AddParameter(@"DateTime", DatabaseParameterFieldType.DateTime, item.DateTime);
                    // Command and CommandResult go as Byte values, so each must lie within 0 to
                    // 255.
                    IDatabaseCommand addedParameterCommand = command.AddParameter(@"Command", DatabaseParameterFieldType.Byte, item.Command);
                    IDatabaseCommand addedParameterCommandResult = command.AddParameter(@"CommandResult", DatabaseParameterFieldType.Byte, item.CommandResult);
                    IDatabaseCommand addedParameterIDRemotePD = command.AddParameter(@"IDRemotePD", DatabaseParameterFieldType.Integer, item.IDRemotePD);

                    // Executed as a query because the new identifier is returned as a row.
                    IDatabaseRows resultsRows = command.ExecuteQuery();

                    // Exactly one row is required. Zero rows or two rows both throw before any ID
                    // is read.
                    if (resultsRows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException(@"Key Audit Trail Creation failed", null);
                    }

                    // The identifier is the first column, index 0, of the current row.
                    Int32 resultIDKeyAuditTrail = resultsRows.GetInteger(0);
                    // The passed-in item is updated in place and returned, so the caller's
                    // reference and the return value are the same object.
                    item.ID = resultIDKeyAuditTrail;
                }
                catch (DatabaseManagerBaseException)
                {
                    // Passes on DatabaseManagerBaseException as is, including the one thrown
                    // above, so it is not wrapped again by the next catch.
                    throw;
                }
                catch (Exception exception)
                {
                    throw new DatabaseManagerBaseException(@"Key Audit Trail Creation failed", exception);
                }

                return item;
            }
        }

        /// <summary>
        /// Deletes a Key AuditTrail entries from the database 
        /// </summary>
        /// <param name="idSystem">The system which needs its audit trails cut short</param>
        /// <param name="idElectronicKey">ID for given key</param>
        public void DeleteKeyAuditTrail(Int32 idSystem, Int32 idElectronicKey)
        {
            // Because this runs outside the try, a failure to create the connection escapes
            // unwrapped, and there is nothing for the finally to dispose.
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailKeys.DeleteKeyAuditTrail);

                IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                IDatabaseCommand addedParameterIdElectronicKey = command.AddParameter(@"IDElectronicKey", DatabaseParameterFieldType.Integer, idElectronicKey);

                // The count of deleted rows is ignored, so removing nothing is not treated as an
                // error.
                Int32 resultingNumberOfDeletedData = command.Execute();
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException(@"Cannot delete audit trail", exception);
            }
            finally
            {
                // Disposed in finally so the connection is released after both success and
                // failure.
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes Key AuditTrail entries from the database by date
        /// </summary>
        /// <param name="date">Date used to select the audit trails to be deleted</param>
        public void DeleteAuditTrailByDatetime(DateTime date)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailKeys.DeleteAuditTrailByDatetime);

                // Which records the date selects is decided by the stored procedure; only the
                // value is sent here.
                IDatabaseCommand addedParameterDate = command.AddParameter(@"Date", DatabaseParameterFieldType.DateTime, date);

                // A call that matches no records still returns normally.
                Int32 resultingNumberOfDeletedData = command.Execute();
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException(@"Cannot delete audit trail", exception);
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
        /// Deletes all key AuditTrail entries from the database for a given system
        /// </summary>
        /// <param name="idSystem">The system which needs its audit trails cut short</param>
        public void DeleteAuditTrailBySystem(Int32 idSystem)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailKeys.DeleteAuditTrailBySystem);

                // The system identifier is the only filter, so every key record bound to that
                // system is targeted.
                IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                Int32 resultingNumberOfDeletedData = command.Execute();
            }
            catch (Exception exception)
            {
                // Shares its message with the other deletes; the inner exception carries the
                // cause.
                throw new DatabaseManagerBaseException(@"Cannot delete audit trail", exception);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }
    }
}
