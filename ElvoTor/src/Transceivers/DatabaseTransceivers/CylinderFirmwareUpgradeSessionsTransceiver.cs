/*
 * Stores and fetches cylinder firmware upgrade session rows through stored procedures, using a
 * separate connection in each method. Lookups bind system and, where needed, session identifiers,
 * run a query, and let the class's field indexer turn rows into CylinderFirmwareUpgradeSession
 * objects. The insert binds the session's own fields and requires exactly one changed row. The
 * delete removes all sessions of a system. Errors are rethrown as DatabaseManagerBaseException,
 * except failures to open the connection in the create and delete methods.
 */
using ElvoTor.DataModel.CylinderFirmwareUpgrade;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBProcedures.ProcedureArguments;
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
    public class CylinderFirmwareUpgradeSessionsTransceiver : TransceiverBase, ICylinderFirmwareUpgradeSessionsTransceiver
    {
        #region Private fields

        /// <summary>
        /// Shared by both lookups: passed to ExecuteQuery, then used to read rows into session
        /// objects.
        /// </summary>
        private CylinderFirmwareUpgradeSessionFieldIndexer CylinderFirmwareUpgradeSessionFieldIndexer = new CylinderFirmwareUpgradeSessionFieldIndexer();

        #endregion

        #region Public methods

        /// <summary>
        /// Retrieve session by ID
        /// </summary>
        public CylinderFirmwareUpgradeSession GetCylinderFirmwareUpgradeSessionByID(int idSystem, int idCylinderFirmwareUpgradeSession)
        {
            CylinderFirmwareUpgradeSession session = null;

            try
            {
                using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessions.GetCylinderFirmwareUpgradeSessionByID);
                    dbc.AddParameter(GetCylinderFirmwareUpgradeSessionByIDArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem)
                       .AddParameter(GetCylinderFirmwareUpgradeSessionByIDArguments.IDSessionArgument, DatabaseParameterFieldType.Integer, idCylinderFirmwareUpgradeSession);

                    IDatabaseRows dr = dbc.ExecuteQuery(CylinderFirmwareUpgradeSessionFieldIndexer);

                    // No matching row gives null rather than an exception. The return inside the
                    // using block still disposes the connection.
                    if (dr.CountRows() == 0)
                        return null;

                    // Only the current row is read, so any further rows the procedure returns are
                    // ignored.
                    session = CylinderFirmwareUpgradeSessionFieldIndexer.Read(dr);
                }

                return session;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to retrieve CylinderFirmwareUpgradeSession", ex);
            }
        }

        /// <summary>
        /// Retrieve all sessions for a system
        /// </summary>
        public ObservableCollection<CylinderFirmwareUpgradeSession> GetCylinderFirmwareUpgradeSessionsBySystem(int idSystem)
        {
            ObservableCollection<CylinderFirmwareUpgradeSession> sessions = new ObservableCollection<CylinderFirmwareUpgradeSession>();

            try
            {
                using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessions.GetCylinderFirmwareUpgradeSessionsBySystem);
                    dbc.AddParameter(GetCylinderFirmwareUpgradeSessionsBySystemArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows dr = dbc.ExecuteQuery(CylinderFirmwareUpgradeSessionFieldIndexer);

                    // Reads each row once in order, advancing after every read. For zero rows the
                    // empty collection is returned.
                    for (int i = 1; i <= dr.CountRows(); i++)
                    {
                        CylinderFirmwareUpgradeSession session = CylinderFirmwareUpgradeSessionFieldIndexer.Read(dr);
                        sessions.Add(session);
                        dr.NextRow();
                    }
                }

                return sessions;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to retrieve CylinderFirmwareUpgradeSessions for System", ex);
            }
        }

        /// <summary>
        /// Create CylinderFirmwareUpgradeSession
        /// </summary>
        public void CreateCylinderFirmwareUpgradeSession(CylinderFirmwareUpgradeSession session)
        {
            // Opened outside the try, so an error while opening is not wrapped. The using block
            // disposes the connection whether the insert succeeds or throws.
            using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessions.CreateCylinderFirmwareUpgradeSession);
                    // The session identifier is taken from the caller's object and sent alongside
                    // the system, key and date-time values. A null session throws a
                    // NullReferenceException here, which the general catch wraps as a create
                    // failure.
                    dbc.AddParameter(CreateCylinderFirmwareUpgradeSessionArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, session.IDSystem)
                       .AddParameter(CreateCylinderFirmwareUpgradeSessionArguments.IDSessionArgument, DatabaseParameterFieldType.Integer, session.ID)
                       .AddParameter(CreateCylinderFirmwareUpgradeSessionArguments.IDCKeyArgument, DatabaseParameterFieldType.Integer, session.IDCKey)
                       .AddParameter(CreateCylinderFirmwareUpgradeSessionArguments.SessionDateTimeArgument, DatabaseParameterFieldType.DateTime, session.SessionDateTime);

                    // Anything other than exactly one inserted row is treated as an error.
                    if (dbc.Execute() != 1)
                        throw new DatabaseManagerBaseException("Invalid number of rows changed", null);
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Must precede the general catch so that the row-count error above is passed
                    // on unchanged instead of being wrapped again with the create message.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Failed to create CylinderFirmwareUpgradeSession", ex);
                }
            }
        }

        /// <summary>
        /// Delete upgrade sessions by system
        /// </summary>
        public void DeleteCylinderFirmwareUpgradeSessionsBySystem(int idSystem)
        {
            // Opened before the try, so opening errors are not wrapped. The finally block handles
            // disposal on both the success and the failure path.
            IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessions.DeleteCylinderFirmwareUpgradeSessionsBySystem);
                dbc.AddParameter(DeleteCylinderFirmwareUpgradeSessionsBySystemArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem);

                // Any changed-row count is accepted, so a system with no sessions deletes nothing
                // without error.
                int changeCount = dbc.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to delete CylinderFirmwareUpgradeSessions", ex);
            }
            finally
            {
                if(db != null)
                    db.Dispose();
            }
        }

        #endregion
    }
}
