/*
 * Loads, inserts and deletes firmware-upgrade session item records through stored procedures,
 * opening and disposing one database connection per call. Reads are filtered by both system ID and
 * session ID and use one shared field indexer to turn each row into a
 * CylinderFirmwareUpgradeSessionItem. Inserts send the item's fields, splitting its firmware
 * version into three integers, then read the new ID from the single row the procedure returns and
 * write it back into the caller's object. Errors raised while building or running a command are
 * rethrown as DatabaseManagerBaseException.
 */
namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using Base;
    using ElvoTor.Managers.Database.DBStoredProcedureNames;
    using ElvoTor.Managers.Database.Exceptions.Base;
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.Database.Types;
    using ElvoTor.Managers.Database.FieldIndexers;
    using ElvoTor.DataModel.CylinderFirmwareUpgrade;
    using ElvoTor.Transceivers.Interfaces;

    public class CylinderFirmwareUpgradeSessionItemsTransceiver : TransceiverBase, ICylinderFirmwareUpgradeSessionItemsTransceiver
    {
        #region Private Members

        /// <summary>
        /// Shared by all reads on this instance: it is passed to ExecuteQuery and then used to read
        /// each row.
        /// </summary>
        private CylinderFirmwareUpgradeSessionItemFieldIndexer cylinderFirmwareUpgradeSessionItemIdentifier = new CylinderFirmwareUpgradeSessionItemFieldIndexer();

        #endregion

        #region CTOR/DTOR

        public CylinderFirmwareUpgradeSessionItemsTransceiver()
            : base()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves all firmware upgrade items for a given session
        /// </summary>
        /// <param name="idSystem">ID of the system the session belongs to</param>
        /// <param name="idSession">ID of the session whose items are to be retrieved</param>
        /// <returns>Collection of firmware upgrade items</returns>
        public ObservableCollection<CylinderFirmwareUpgradeSessionItem> GetCylinderFirmwareUpgradeSessionItemsBySession(int idSystem, int idSession)
        {
            // Returned empty when the query yields no rows.
            ObservableCollection<CylinderFirmwareUpgradeSessionItem> itemsColl = new ObservableCollection<CylinderFirmwareUpgradeSessionItem>();
            try
            {
                using (IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand iDBCmd = iDBConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessionItems.GetCylinderFirmwareUpgradeSessionItemsBySession);
                    IDatabaseCommand iDBCmdParameter = iDBCmd.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand iDBCmdParameter1 = iDBCmd.AddParameter("@id_session", DatabaseParameterFieldType.Integer, idSession);
                    IDatabaseRows iDBRows = iDBCmd.ExecuteQuery(cylinderFirmwareUpgradeSessionItemIdentifier);

                    int iRowCount = iDBRows.CountRows();
                    // Loops CountRows times, reading the current row and then advancing; for two
                    // rows that is Read, NextRow, Read, NextRow.
                    for (int iIDRow = 1; iIDRow <= iRowCount; iIDRow++)
                    {
                        CylinderFirmwareUpgradeSessionItem item = cylinderFirmwareUpgradeSessionItemIdentifier.Read(iDBRows);
                        itemsColl.Add(item);
                        iDBRows.NextRow();
                    }
                }

                // The connection is already disposed at this point; the returned items live only
                // in memory.
                return itemsColl;
            }
            catch (Exception ex)
            {
                // Wraps every exception, including ones already of this type, and keeps the
                // original as the inner exception.
                throw new DatabaseManagerBaseException("Error getting firmware upgrade items for session", ex);
            }
        }

        /// <summary>
        /// Creates a new firmware upgrade item
        /// </summary>
        /// <param name="item">Item details</param>
        /// <returns>Item with new ID</returns>
        public CylinderFirmwareUpgradeSessionItem CreateCylinderFirmwareUpgradeSessionItem(CylinderFirmwareUpgradeSessionItem item)
        {
            // The connection is opened outside the try, so an error from
            // GenerateDatabaseConnection propagates unwrapped, while the using disposes the
            // connection on every later path.
            using (IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItem = iDBConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessionItems.CreateCylinderFirmwareUpgradeSessionItem);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@id_system", DatabaseParameterFieldType.Integer, item.IDSystem);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam1 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@id_session", DatabaseParameterFieldType.Integer, item.IDSession);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam2 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@id_cylinder", DatabaseParameterFieldType.Integer, item.IDCylinder);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam3 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@command", DatabaseParameterFieldType.Byte, item.Command);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam4 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@command_result", DatabaseParameterFieldType.Byte, item.CommandResult);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam5 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@active_firmware", DatabaseParameterFieldType.Byte, item.ActiveFirmware);
                    // The firmware version is stored as three separate integer parameters, Major,
                    // Minor and Stamp, rather than as one value.
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam6 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@firmware_major", DatabaseParameterFieldType.Integer, item.FirmwareVersion.Major);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam7 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@firmware_minor", DatabaseParameterFieldType.Integer, item.FirmwareVersion.Minor);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam8 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@firmware_stamp", DatabaseParameterFieldType.Integer, item.FirmwareVersion.Stamp);
                    IDatabaseCommand dbCreateCylinderFirmwareUpgradeSessionItemParam9 = dbCreateCylinderFirmwareUpgradeSessionItem.AddParameter("@side", ElvoTor.Managers.Database.Types.DatabaseParameterFieldType.Byte, item.Side);
                    // Unlike the other writes, this runs as a query with no indexer, because the
                    // procedure's result row carries the new ID.
                    IDatabaseRows dbRows = dbCreateCylinderFirmwareUpgradeSessionItem.ExecuteQuery();

                    // Exactly one result row is required; zero or several rows raise this
                    // exception, which the handler below passes on without wrapping it again.
                    if (dbRows.CountRows() != 1)
                        throw new DatabaseManagerBaseException("Unexpected result from create firmware upgrade item", null);

                    // Column 0 of the current row holds the generated ID; for a row whose first
                    // column is 42, item.ID becomes 42.
                    int id = dbRows.GetInteger(0);

                    // The caller's object is changed in place and the same reference is returned;
                    // if anything above throws, its ID keeps its earlier value.
                    item.ID = id;
                }
                catch (DatabaseManagerBaseException dbEx)
                {
                    throw dbEx;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Error create firmware upgrade item", ex);
                }
                // Returned inside the using block, so the connection is disposed after the return
                // value is taken.
                return item;
            }
        }

        /// <summary>
        /// Deletes all firmware upgrade items for a given system
        /// </summary>
        /// <param name="idSystem">ID of the system whose firmware upgrade items are to be deleted</param>
        public void DeleteCylinderFirmwareUpgradeSessionItemsBySystem(int idSystem)
        {
            // The connection is opened before the try, and the finally disposes it on both the
            // return path and the throw path.
            IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand dbDeleteCylinderFirmwareUpgradeSessionItemsBySystem = iDBConnection.CreateCommand(StoredProcedureNames.CylinderFirmwareUpgradeSessionItems.DeleteCylinderFirmwareUpgradeSessionItemsBySystem);
                IDatabaseCommand dbDeleteCylinderFirmwareUpgradeSessionItemsBySystemParam = dbDeleteCylinderFirmwareUpgradeSessionItemsBySystem.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                // The affected-row count is ignored, so removing zero items is not reported as an
                // error.
                int rowResult = dbDeleteCylinderFirmwareUpgradeSessionItemsBySystem.Execute();
                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error deleting firmware upgrade items by system", ex);
            }
            finally
            {
                iDBConnection?.Dispose();
            }
        }

        #endregion
    }
}
