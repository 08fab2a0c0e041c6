/*
 * Keeps encrypted firmware images per system in the database through stored procedures, with one
 * connection opened and disposed per method. The lookup queries by system and uses the shared
 * field indexer to turn each row into an EncryptedFirmware. Create and update bind the same six
 * values: system, type, the three version parts and the firmware bytes. Both require exactly one
 * changed row. The delete clears all firmwares of a system and accepts any row count.
 */
using ElvoTor.DataModel;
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
    public class EncryptedFirmwaresTransceiver : TransceiverBase, IEncryptedFirmwaresTransceiver
    {
        #region Private fields

        /// <summary>
        /// Reused by the lookup: handed to ExecuteQuery and then used to read each row into an
        /// EncryptedFirmware.
        /// </summary>
        private EncryptedFirmwareFieldIndexer EncryptedFirmwareFieldIndexer = new EncryptedFirmwareFieldIndexer();

        #endregion

        #region Public methods

        /// <summary>
        /// Retrieve firmwares by system
        /// </summary>
        public ObservableCollection<EncryptedFirmware> GetEncryptedFirmwaresBySystem(int idSystem)
        {
            ObservableCollection<EncryptedFirmware> encryptedFirmwares = new ObservableCollection<EncryptedFirmware>();

            try
            {
                // Every row is read into objects before the using block disposes the connection.
                // The outer try wraps errors from opening the connection as well as from the
                // query.
                using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.EncryptedFirmwares.GetEncryptedFirmwaresBySystem);
                    dbc.AddParameter(GetEncryptedFirmwaresBySystemArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows dr = dbc.ExecuteQuery(EncryptedFirmwareFieldIndexer);

                    // Reads the current row, then advances, CountRows times. Two rows give two
                    // firmwares in result order; zero rows return the empty collection.
                    for (int i = 1; i <= dr.CountRows(); i++)
                    {
                        EncryptedFirmware encryptedFirmware = EncryptedFirmwareFieldIndexer.Read(dr);
                        encryptedFirmwares.Add(encryptedFirmware);
                        dr.NextRow();
                    }
                }

                return encryptedFirmwares;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to retrieve firmwares by system", ex);
            }
        }

        /// <summary>
        /// Create encryptedFirmware
        /// </summary>
        public void CreateEncryptedFirmware(EncryptedFirmware encryptedFirmware)
        {
            // The connection is opened outside the try, so a failure to open reaches the caller
            // unwrapped.
            using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.EncryptedFirmwares.CreateEncryptedFirmware);
                    // Type is bound as a single byte, the version is split into three integer
                    // parameters (Major, Minor and Stamp), and the image is sent as a byte array.
                    // A null encryptedFirmware fails here, and the general catch wraps it as a
                    // create failure.
                    dbc.AddParameter(CreateEncryptedFirmwareArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, encryptedFirmware.IDSystem)
                       .AddParameter(CreateEncryptedFirmwareArguments.TypeArgument, DatabaseParameterFieldType.Byte, encryptedFirmware.Type)
                       .AddParameter(CreateEncryptedFirmwareArguments.VersionMajorArgument, DatabaseParameterFieldType.Integer, encryptedFirmware.Version.Major)
                       .AddParameter(CreateEncryptedFirmwareArguments.VersionMinorArgument, DatabaseParameterFieldType.Integer, encryptedFirmware.Version.Minor)
                       .AddParameter(CreateEncryptedFirmwareArguments.VersionStampArgument, DatabaseParameterFieldType.Integer, encryptedFirmware.Version.Stamp)
                       .AddParameter(CreateEncryptedFirmwareArguments.FirmwareArgument, DatabaseParameterFieldType.ByteArray, encryptedFirmware.Firmware);

                    // Exactly one inserted row is success; any other count raises an error.
                    if (dbc.Execute() != 1)
                        throw new DatabaseManagerBaseException("Invalid number of rows changed", null);
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Comes before the general catch so that the row-count error above is rethrown
                    // as is rather than wrapped again as a create failure.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Failed to create encryptedFirmware", ex);
                }
            }
        }

        /// <summary>
        /// Delete firmwares by system
        /// </summary>
        public void DeleteEncryptedFirmwaresBySystem(int idSystem)
        {
            // Opened before the try, so only errors after opening are wrapped. The finally block
            // disposes the connection on every path.
            IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.EncryptedFirmwares.DeleteEncryptedFirmwaresBySystem);
                dbc.AddParameter(DeleteEncryptedFirmwaresBySystemArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, idSystem);

                // Any changed-row count, including zero, is accepted as success.
                int changeCount = dbc.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Failed to delete firmwares by system", ex);
            }
            finally
            {
                if(db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// Update encrypted firmware
        /// </summary>
        public void UpdateEncryptedFirmware(EncryptedFirmware encryptedFirmare)
        {
            // Same connection and exception handling as the create method: an opening failure is
            // not wrapped, and disposal happens on every path.
            using (IDatabaseConnection db = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand dbc = db.CreateCommand(StoredProcedureNames.EncryptedFirmwares.UpdateEncryptedFirmware);
                    // Binds the same six values, in the same order, as the create call. Which
                    // stored row they replace is decided by the update procedure.
                    dbc.AddParameter(UpdateEncryptedFirmwareArguments.IDSystemArgument, DatabaseParameterFieldType.Integer, encryptedFirmare.IDSystem)
                       .AddParameter(UpdateEncryptedFirmwareArguments.TypeArgument, DatabaseParameterFieldType.Byte, encryptedFirmare.Type)
                       .AddParameter(UpdateEncryptedFirmwareArguments.VersionMajorArgument, DatabaseParameterFieldType.Integer, encryptedFirmare.Version.Major)
                       .AddParameter(UpdateEncryptedFirmwareArguments.VersionMinorArgument, DatabaseParameterFieldType.Integer, encryptedFirmare.Version.Minor)
                       .AddParameter(UpdateEncryptedFirmwareArguments.VersionStampArgument, DatabaseParameterFieldType.Integer, encryptedFirmare.Version.Stamp)
                       .AddParameter(UpdateEncryptedFirmwareArguments.FirmwareArgument, DatabaseParameterFieldType.ByteArray, encryptedFirmare.Firmware);

                    // Exactly one updated row is required, so an update that changes no row raises
                    // an error rather than passing silently.
                    if (dbc.Execute() != 1)
                        throw new DatabaseManagerBaseException("Invalid number of rows changed", null);
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Rethrows the row-count error unchanged. Other failures fall through to the
                    // general catch and get the update message.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Failed to update encryptedFirmware", ex);
                }
            }
        }


        #endregion
    }
}
