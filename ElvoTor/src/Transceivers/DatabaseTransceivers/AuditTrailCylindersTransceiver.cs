/*
 * Reads, inserts and deletes cylinder audit trail records through stored procedures named in
 * StoredProcedureNames.AuditTrailCylinders, opening a fresh database connection on every call.
 * Each method builds a command for one procedure, binds typed parameters by name, then either
 * queries rows or runs a plain execute. The two read methods share the instance's
 * CylinderAuditTrailFieldIndexer: it is handed to ExecuteQuery and then used to turn each row into
 * a CylinderAuditTrailItem. Failures reach callers as DatabaseManagerBaseException with the
 * original error as inner exception, except that connection creation errors escape unwrapped in
 * the create and delete methods.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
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
    public class AuditTrailCylindersTransceiver : TransceiverBase, IAuditTrailCylindersTransceiver
    {
        #region Fields
        /// <summary>
        /// Field indexer for Cylinder audit trails
        /// </summary>
        private CylinderAuditTrailFieldIndexer mCylinderAuditTrailFieldIndexer = new CylinderAuditTrailFieldIndexer();
        #endregion Fields

        /// <summary>
        /// Get all the audit trail for a given system 
        /// </summary>
        /// <param name="idSystem">The system mapping for wanted cylinders</param>
        /// <returns>All the audit trails</returns>
        public ObservableCollection<CylinderAuditTrailItem> GetAuditTrailBySystem(Int32 idSystem)
        {
            // Created before the query, so a query that matches nothing still returns an empty
            // collection rather than null.
            ObservableCollection<CylinderAuditTrailItem> cylinderAuditTrailList = new ObservableCollection<CylinderAuditTrailItem>();
            try
            {
                // The connection is opened inside the try, so a failure to create it is also
                // wrapped by the catch below. The using disposes it once all rows are read, before
                // the list is returned.
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.GetAuditTrailBySystem);

                    // The name string is how the value reaches the procedure, so it has to match
                    // that procedure's parameter name.
                    IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Passing the indexer lets the query map its result columns for the Read calls
                    // that follow. One indexer instance serves every call made on this
                    // transceiver.
                    IDatabaseRows resultsRows = command.ExecuteQuery(this.mCylinderAuditTrailFieldIndexer);

                    // The count fixes the number of loop passes in advance. With 0 rows the body
                    // never runs.
                    Int32 rowNumber = resultsRows.CountRows();

                    // Runs from 1 to rowNumber inclusive, so for 3 rows the body runs with
                    // rowIndex 1, 2 and 3. The index itself never addresses a row; the cursor in
                    // resultsRows does.
                    for (Int32 rowIndex = 1; rowIndex <= rowNumber; ++rowIndex)
                    {
                        // Read builds the item from whichever row resultsRows is positioned on, so
                        // the NextRow call at the end of each pass decides which row the next pass
                        // reads.
                        CylinderAuditTrailItem cylinderAuditTrail = this.mCylinderAuditTrailFieldIndexer.Read(resultsRows);

                        cylinderAuditTrailList.Add(cylinderAuditTrail);

                        // The Boolean result is ignored because the loop already stops after
                        // rowNumber passes.
                        Boolean advanceToNextThresholdSetSignatureRow = resultsRows.NextRow();
                    }
                }

                return cylinderAuditTrailList;
            }
            catch (Exception exception)
            {
                // Any failure, whether from connection creation, the query or Read, discards the
                // partly filled list and keeps the original error as inner exception.
                throw new DatabaseManagerBaseException(@"The audit trails retrieval failed", exception);
            }
        }

        /// <summary>
        /// Get all the audit trail for a given cylinder side 
        /// </summary>
        /// <param name="idSystem">The system mapping for wanted cylinders</param>
        /// <param name="idCylinder">ID for given cylinder</param>
        /// <param name="cylinderSide">Side of the given cylinder</param>
        /// <returns>All the audit trails</returns>
        public ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(Int32 idSystem, Int32 idCylinder, Byte cylinderSide)
        {
            // Same flow as GetAuditTrailBySystem, narrowed by cylinder and side.
            ObservableCollection<CylinderAuditTrailItem> cylinderAuditTrailList = new ObservableCollection<CylinderAuditTrailItem>();
            try
            {
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.GetAuditTrailByCylinder);

                    IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand addedParameterIDCylinde = command.AddParameter(@"IDCylinder", DatabaseParameterFieldType.Integer, idCylinder);
                    // The side is bound as Byte, so it must fit in 0 to 255, as the parameter type
                    // already enforces.
                    IDatabaseCommand addedParameterCylinderSide = command.AddParameter(@"CylinderSide", DatabaseParameterFieldType.Byte, cylinderSide);

                    // Uses the same shared indexer as the by-system query, so both procedures are
                    // read with one column mapping.
                    IDatabaseRows resultsRows = command.ExecuteQuery(this.mCylinderAuditTrailFieldIndexer);

                    Int32 rowNumber = resultsRows.CountRows();

                    for (Int32 rowIndex = 1; rowIndex <= rowNumber; ++rowIndex)
                    {
                        CylinderAuditTrailItem cylinderAuditTrail = this.mCylinderAuditTrailFieldIndexer.Read(resultsRows);

                        cylinderAuditTrailList.Add(cylinderAuditTrail);

                        // Advances the cursor for the next pass; the loop bound, not this result,
                        // ends the loop.
                        Boolean advanceToNextThresholdSetSignatureRow = resultsRows.NextRow();
                    }
                }

                return cylinderAuditTrailList;
            }
            catch (Exception exception)
            {
                // Uses the same message as the by-system query, so the inner exception is what
                // tells the two apart.
                throw new DatabaseManagerBaseException(@"The audit trails retrieval failed", exception);
            }
        }

        /// <summary>
        /// Creates a new Cylinder AuditTrail entry into the database.
        /// </summary>
        /// <param name="item">Item that needs to be created</param>
        /// <returns>Newly created instance</returns>
        public CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item)
        {
            // Unlike the read methods, the connection is created outside the try, so an exception
            // from GenerateDatabaseConnection reaches the caller unwrapped.
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.CreateAuditTrailItem);

                    // ID is not sent; it is filled in from the procedure's result below.
                    IDatabaseCommand addedParameterID = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, item.IDSystem);
                    IDatabaseCommand addedParameterAPIKey = command.AddParameter(@"IDElectronicKey", DatabaseParameterFieldType.Integer, item.IDElectronicKey);
                    IDatabaseCommand addedParameterCKey = command.AddParameter(@"IDCKey", DatabaseParameterFieldType.Integer, item.IDCKey);
                    IDatabaseCommand addedParameterCylinder = command.AddParameter(@"IDCylinder", DatabaseParameterFieldType.Integer, item.IDCylinder);
                    IDatabaseCommand addedParameterIDKeyHolder = command.AddParameter(@"IDKeyHolder", DatabaseParameterFieldType.Integer, item.IDKeyHolder);
                    IDatabaseCommand addedParameterDatetime = command.AddParameter(@"DateTime", DatabaseParameterFieldType.DateTime, item.DateTime);
                    // Command, CommandResult and CylinderSide are sent as Byte values.
                    IDatabaseCommand addedParameterCommand = command.AddParameter(@"Command", DatabaseParameterFieldType.Byte, item.Command);
                    IDatabaseCommand addedParameterCommandResult = command.AddParameter(@"CommandResult", DatabaseParameterFieldType.Byte, item.CommandResult);
                    IDatabaseCommand addedParameterCylinderSide = command.AddParameter(@"CylinderSide", DatabaseParameterFieldType.Byte, item.CylinderSide);

                    // Run as a query rather than Execute because the new record's identifier comes
                    // back as a result row.
                    IDatabaseRows resultsRows = command.ExecuteQuery();

                    // Zero rows and more than one row both count as failure. With 0 rows, for
                    // example, this throws before any ID is read.
                    if (resultsRows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException(@"Cylinder Audit Trail Creation failed", null);
                    }

                    // Column 0 of the current row is taken as the new identifier.
                    Int32 resultIDKeyAuditTrail = resultsRows.GetInteger(0);
                    // The caller's own item is changed and returned, so any other reference to it
                    // also sees the new ID.
                    item.ID = resultIDKeyAuditTrail;
                }
                catch (DatabaseManagerBaseException)
                {
                    // Rethrows the row-count exception above, and any other
                    // DatabaseManagerBaseException, unchanged, so the general catch below does not
                    // wrap it a second time.
                    throw;
                }
                catch (Exception exception)
                {
                    throw new DatabaseManagerBaseException(@"Cylinder Audit Trail Creation failed", exception);
                }

                return item;
            }
        }

        /// <summary>
        /// Deletes a Cylinder AuditTrail entries from the database 
        /// </summary>
        /// <param name="idSystem">The system which needs its audit trails cut short</param>
        /// <param name="idCylinder">ID for given cylinder</param>
        /// <param name="cylinderSide">Side of the given cylinder</param>
        public void DeleteCylinderAuditTrail(Int32 idSystem, Int32 idCylinder, Byte cylinderSide)
        {
            // Created before the try, so a failure here is not wrapped, and the finally below does
            // not run for it.
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.DeleteCylinderAuditTrail);

                IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                IDatabaseCommand addedParameterIdCylinder = command.AddParameter(@"IDCylinder", DatabaseParameterFieldType.Integer, idCylinder);
                IDatabaseCommand addedParameterCylinderSide = command.AddParameter(@"CylinderSide", DatabaseParameterFieldType.Byte, cylinderSide);

                // The affected-row count is not checked, so deleting nothing still returns
                // normally.
                Int32 resultingNumberOfDeletedData = command.Execute();
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException(@"Cannot delete audit trail", exception);
            }
            finally
            {
                // Disposing in finally releases the connection whether Execute succeeds or throws.
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes Cylinder AuditTrail entries from the database by date
        /// </summary>
        /// <param name="date">Date used to select the audit trails to be deleted</param>
        public void DeleteAuditTrailByDatetime(DateTime date)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.DeleteAuditTrailByDatetime);

                // Only the date is sent; the stored procedure decides which records count as
                // matching it.
                IDatabaseCommand addedParameterDate = command.AddParameter(@"Date", DatabaseParameterFieldType.DateTime, date);

                Int32 resultingNumberOfDeletedData = command.Execute();
            }
            catch (Exception exception)
            {
                // Same message as the other delete methods; the inner exception holds the cause.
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
        /// Deletes all Cylinder AuditTrail entries from the database for a given system
        /// </summary>
        /// <param name="idSystem">The system which needs its audit trails cut short</param>
        public void DeleteAuditTrailBySystem(Int32 idSystem)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.AuditTrailCylinders.DeleteAuditTrailBySystem);

                IDatabaseCommand addedParameterIDSystem = command.AddParameter(@"IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                // No rows deleted is not an error; the returned count is not used.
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
    }
}
