/*
 * Reads, creates, updates and deletes Remote PD rows through named stored procedures, converting
 * between RemotePD objects and command parameters. Each method opens its own connection from
 * DatabaseManager, builds one command, adds parameters keyed by RemotePDsDBColumnsNames, runs it
 * and disposes the connection. Reading goes through the shared remotePDIndexer, which is handed to
 * the query and then turns each result row into a RemotePD. Database and mapping errors leave as
 * DatabaseManagerBaseException, but only the read also wraps a failure to open the connection;
 * create, update and delete open it outside their try, so that failure passes out unchanged.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;

using DatabaseManager = ElvoTor.Managers.Database.DatabaseManager;

using DataModelSizes = ElvoTor.DataModel.Sizes.DataModelSizes;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// The Database Transceiver class for the Remote PDs tables
    /// </summary>
    public class RemotePDsTransceiver : TransceiverBase, IRemotePDsTransceiver
    {
        /// <summary>
        /// One indexer instance serves every call on this transceiver: GetRemotePDsBySystem passes
        /// it to ExecuteQuery and then uses the same object to read each row, so both uses must
        /// agree on the column layout.
        /// </summary>
        private RemotePDFieldIndexer remotePDIndexer = new RemotePDFieldIndexer();

        #region Constructors

        /// <summary>
        /// RemotePDsTransceiver class constructor
        /// </summary>
        public RemotePDsTransceiver()
        {
            /* Do nothing */
        }
        #endregion Constructors

        #region GetMethods

        /// <summary>
        /// Retrieves all Remote PDs from a given System
        /// </summary>
        /// <param name="idSystem">The System's ID</param>
        /// <returns>ObservableCollection<RemotePD> with all Remote PDs from a System</returns>
        /// <exception cref="DatabaseManagerBaseException">If something goes wrong on database</exception>
        public ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem)
        {
            /* DataModel Buffer */
            ObservableCollection<RemotePD> allRemotePDs = new ObservableCollection<RemotePD>();

            // The try encloses the using block, so a failure while opening or disposing the
            // connection is also wrapped, unlike in the create, update and delete methods.
            try
            {
                // The connection lives only for this query; the rows are copied into RemotePD
                // objects before it is disposed, so the returned collection does not depend on it.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    /* Perform the query */
                    IDatabaseCommand getCommand =
                        databaseConnection.CreateCommand(StoredProcedureNames.RemotePDs.GetRemotePDsBySystem);
                    /* 1. System ID */
                    getCommand.AddParameter(RemotePDsDBColumnsNames.idSystem, DatabaseParameterFieldType.Integer,
                        idSystem);

                    // The indexer given here is the same one that reads the rows below.
                    IDatabaseRows getResults = getCommand.ExecuteQuery(remotePDIndexer);

                    // The loop is driven by this count, not by the result of NextRow. For example,
                    // 3 rows give i = 1, 2, 3: three reads and three advances. With 0 rows the
                    // body never runs and an empty collection, not null, is returned.
                    int getRows = getResults.CountRows();

                    /* Iterate over query rows */
                    for (int i = 1; i <= getRows; ++i)
                    {
                        /* Read Remote PD information */
                        RemotePD buffer = remotePDIndexer.Read(getResults);

                        /* Add it to the buffer */
                        allRemotePDs.Add(buffer);

                        /* Go to next row */
                        bool nextRow = getResults.NextRow();
                    }
                }

                /* Return the RemotePDs list */
                return allRemotePDs;
            }
            catch (Exception e)
            {
                // Every exception is wrapped here, including a DatabaseManagerBaseException raised
                // lower down, so callers always see this message with the cause as inner
                // exception.
                throw new DatabaseManagerBaseException("Generic error on GetRemotePDsBySystem DB Operation", e);
            }
        }

        #endregion GetMethods

        #region CreateMethods

        /// <summary>
        /// Creates a new Remote PD Entry
        /// </summary>
        /// <param name="remotePD">The remote PD to be created</param>
        /// <exception cref="DatabaseManagerBaseException">If something goes wrong on database 
        /// or an invalid Operation is encountered</exception>
        public void CreateRemotePD(RemotePD remotePD)
        {
            // The using block sits outside the try, so the connection is disposed even after the
            // row-count check below throws.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // Inside this try, a null remotePD or a null FirmwareVersion raises a
                // NullReferenceException while the parameters are built, and the generic catch
                // turns it into a DatabaseManagerBaseException.
                try
                {
                    // Each string parameter except the four network fields at the end passes a
                    // maximum length from DataModelSizes.RemotePDs. The network fields use the
                    // overload without a length.
                    IDatabaseCommand createCommand = databaseConnection.CreateCommand(StoredProcedureNames.RemotePDs.CreateRemotePD);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.idSystem, DatabaseParameterFieldType.Integer, remotePD.IDSystem);
                    // The caller supplies the ID; the create command does not produce or return
                    // one.
                    createCommand.AddParameter(RemotePDsDBColumnsNames.id, DatabaseParameterFieldType.Integer, remotePD.ID);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.idExternal, DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.IDExternal, remotePD.IDExternal);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.name, DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Name, remotePD.Name);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.marking, DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Marking, remotePD.Marking);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.type, DatabaseParameterFieldType.Byte, remotePD.Type);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.cliqGroup, DatabaseParameterFieldType.Integer, remotePD.CLIQGroup);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.cliqUid, DatabaseParameterFieldType.Integer, remotePD.CLIQUID);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.macAddress, DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.MACAddress, remotePD.MACAddress);
                    // The firmware version is stored as three separate integer columns: Major,
                    // Minor and Stamp.
                    createCommand.AddParameter(RemotePDsDBColumnsNames.firmwareVersionMajor, DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Major);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.firmwareVersionMinor, DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Minor);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.firmwareVersionStamp, DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Stamp);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.hostname, DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.Hostname, remotePD.Hostname);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.lastHeartbeat, DatabaseParameterFieldType.DateTime, remotePD.LastHeartbeat);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.status, DatabaseParameterFieldType.Byte, remotePD.Status);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.version, DatabaseParameterFieldType.Integer, remotePD.Version);
                    // The certificate and its private part are sent as raw byte arrays, alongside
                    // their expiration date.
                    createCommand.AddParameter(RemotePDsDBColumnsNames.wallPDCertificate, DatabaseParameterFieldType.ByteArray, remotePD.WallPDCertificate);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.wallPDCertificatePrivate, DatabaseParameterFieldType.ByteArray, remotePD.WallPDCertificatePrivate);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.wallPDCertificateExpirationDate, DatabaseParameterFieldType.DateTime, remotePD.WallPDCertificateExpirationDate);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.useStaticIP, DatabaseParameterFieldType.Boolean, remotePD.UseStaticIP);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.ipAddress, DatabaseParameterFieldType.String, remotePD.IPAddress);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.subnetMask, DatabaseParameterFieldType.String, remotePD.SubnetMask);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.gateway, DatabaseParameterFieldType.String, remotePD.Gateway);
                    createCommand.AddParameter(RemotePDsDBColumnsNames.dns, DatabaseParameterFieldType.String, remotePD.DNS);

                    // Exactly one affected row counts as success. Both 0 and any count above 1
                    // raise an exception, and the next catch passes it on unchanged.
                    if (createCommand.Execute() != 1)
                        throw new DatabaseManagerBaseException(
                            "CreateRemotePD: Did not create a new Remote PD", null);
                }
                catch (DatabaseManagerBaseException e)
                {
                    // This catch rethrows this method's own exceptions before the generic catch
                    // below can wrap them a second time.
                    throw e;
                }
                catch (Exception e)
                {
                    // Any other failure, such as a null-reference error while building parameters,
                    // is wrapped with the original as inner exception.
                    throw new DatabaseManagerBaseException(
                        "Generic error on CreateRemotePD DB Operation", e);
                }
            }
        }

        #endregion CreateMethods

        #region UpdateMethods

        /// <summary>
        /// Updates a Remote PD Entry
        /// </summary>
        /// <param name="remotePD">The remote PD to be updated</param>
        /// <exception cref="DatabaseManagerBaseException">If something goes wrong on database 
        /// or an invalid Operation is encountered</exception>
        public void UpdateRemotePD(RemotePD remotePD)
        {
            // As in CreateRemotePD, the connection is opened outside the try, and the using block
            // disposes it on every exit path.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // The update command carries no IDExternal, Type or Version parameter, so those
                // values in remotePD are not sent on update. IDSystem and ID are sent first, next
                // to the updatable fields.
                try
                {
                    /* Create the update query */
                    IDatabaseCommand updateCommand = databaseConnection.
                        CreateCommand(StoredProcedureNames.RemotePDs.UpdateRemotePD);
                    /* 1. idSystem */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.idSystem,
                        DatabaseParameterFieldType.Integer, remotePD.IDSystem);
                    /* 2. ID */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.id,
                        DatabaseParameterFieldType.Integer, remotePD.ID);
                    /* 3. Name */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.name,
                        DatabaseParameterFieldType.String, ElvoTor.DataModel.Sizes.DataModelSizes.KeyLines.Name, remotePD.Name);
                    /* 4. Marking */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.marking,
                        DatabaseParameterFieldType.String, ElvoTor.DataModel.Sizes.DataModelSizes.KeyLines.Marking, remotePD.Marking);
                    /* 5. CliqGroup */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.cliqGroup,
                        DatabaseParameterFieldType.Integer, remotePD.CLIQGroup);
                    /* 6. CliqUid */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.cliqUid,
                        DatabaseParameterFieldType.Integer, remotePD.CLIQUID);
                    /* 7. MacAddress */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.macAddress,
                        DatabaseParameterFieldType.String, DataModelSizes.RemotePDs.MACAddress, remotePD.MACAddress);
                    /* 8. Firmware Major */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.firmwareVersionMajor,
                        DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Major);
                    /* 9. Firmware Minor */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.firmwareVersionMinor,
                        DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Minor);
                    /* 10. Firmware Stamp */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.firmwareVersionStamp,
                        DatabaseParameterFieldType.Integer, remotePD.FirmwareVersion.Stamp);
                    /* 11. Hostname */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.hostname,
                        DatabaseParameterFieldType.String, remotePD.Hostname);
                    /* 12. Last Heartbeat */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.lastHeartbeat,
                        DatabaseParameterFieldType.DateTime, remotePD.LastHeartbeat);
                    /* 13. Status */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.status,
                        DatabaseParameterFieldType.Byte, remotePD.Status);
                    /* 14. WallPD Certificate */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.wallPDCertificate,
                        DatabaseParameterFieldType.ByteArray, remotePD.WallPDCertificate);
                    /* 15. WallPD Certificate Private */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.wallPDCertificatePrivate,
                        DatabaseParameterFieldType.ByteArray, remotePD.WallPDCertificatePrivate);
                    /* 16. WallPD Certificate Expiration Date */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.wallPDCertificateExpirationDate,
                        DatabaseParameterFieldType.DateTime, remotePD.WallPDCertificateExpirationDate);
                    /* 17. Static IP */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.useStaticIP,
                        DatabaseParameterFieldType.Boolean, remotePD.UseStaticIP);
                    /* 18. IP Address */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.ipAddress,
                        DatabaseParameterFieldType.String, remotePD.IPAddress);
                    /* 19. Subnet Mask */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.subnetMask,
                        DatabaseParameterFieldType.String, remotePD.SubnetMask);
                    /* 20. Gateway */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.gateway,
                        DatabaseParameterFieldType.String, remotePD.Gateway);
                    /* 21. DNS */
                    updateCommand.AddParameter(RemotePDsDBColumnsNames.dns,
                        DatabaseParameterFieldType.String, remotePD.DNS);
                    // The same one-row rule as in creation applies: if no row or several rows are
                    // affected, the method raises an exception and the caller gets no partial
                    // success.
                    if (updateCommand.Execute() != 1)
                        throw new DatabaseManagerBaseException("UpdateRemotePD: Did not " +
                                                               "update the correct number of rows", null);
                }
                catch (DatabaseManagerBaseException e)
                {
                    // This rethrows the row-count exception unwrapped, keeping its specific
                    // message.
                    throw e;
                }
                catch (Exception e)
                {
                    // Other failures are wrapped; a failure to open the connection never reaches
                    // this point because it occurs before the try.
                    throw new DatabaseManagerBaseException(
                        "Generic error on UpdateRemotePD DB Operation", e);
                }
            }
        }

        #endregion UpdateMethods

        #region DeleteMethods
        
        /// <summary>
        /// Deletes all Remote PDs from a Wall System
        /// </summary>
        /// <param name="idSystem">The System's ID</param>
        /// <exception cref="DatabaseManagerBaseException">If something goes wrong on database</exception>
        public void DeleteRemotePDsBySystem(int idSystem)
        {
            // The connection is opened before the try and disposed in the finally block rather
            // than by a using statement, so an error while opening it is not wrapped by the catch
            // below.
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            // The command deletes every Remote PD of the given system in a single call.
            try
            {
                /* Perform the query */
                IDatabaseCommand deleteCommand =
                    databaseConnection.CreateCommand(StoredProcedureNames.RemotePDs.DeleteRemotePDsBySystem);
                /* 1. System ID */
                deleteCommand.AddParameter(RemotePDsDBColumnsNames.idSystem, DatabaseParameterFieldType.Integer,
                    idSystem);

                // The affected-row count is not checked, so deleting from a system with no Remote
                // PDs (0 rows) completes without error.
                int deleteResults = deleteCommand.Execute();
            }
            catch (Exception e)
            {
                // Unlike create and update, every failure here is wrapped, with no separate
                // rethrow for DatabaseManagerBaseException.
                throw new DatabaseManagerBaseException("Generic error on DeleteRemotePDsBySystem DB Operation", e);
            }
            finally
            {
                // The finally block runs on both success and error; the null-conditional call
                // skips disposal when no connection object was produced.
                databaseConnection?.Dispose();
            }
        }

        #endregion DeleteMethods
    }
}
