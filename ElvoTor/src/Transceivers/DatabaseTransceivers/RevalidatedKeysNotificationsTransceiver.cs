using System;
using System.Collections.ObjectModel;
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

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    ///<summary>
    ///RevalidatedKeysNotificationsTransceiver contains CRUD methods for the RevalidatedKeyNotification model.
    ///</summary>
    public class RevalidatedKeysNotificationsTransceiver : TransceiverBase, IRevalidatedKeysNotificationsTransceiver
    {
        ///<summary>
        /// <para>Field indexer for the RevalidatedKeyNotification model.</para>
        /// Stores an index assignment for each of the fields of the objects.
        ///</summary>
        private RevalidatedKeyNotificationFieldIndexer fieldIndexer = new RevalidatedKeyNotificationFieldIndexer();

        ///<summary>
        ///Default constructor.
        ///</summary>
        public RevalidatedKeysNotificationsTransceiver()
        {

        }

        /// <summary>
        ///  Retrieves all objects of type RevalidatedKeyNotification from the Database that belong to the given system.
        /// </summary>
        /// <param name="idSystem">The System ID of the RevalidatedKeyNotifications to retrieve.</param>
        /// <returns>An ObservableCollection of RevalidatedKeyNotification objects.</returns>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at data retrieval, handling or type conversion.</exception>
        public ObservableCollection<RevalidatedKeyNotification> GetRevalidatedKeysNotificationsBySystem(int idSystem)
        {
            // The collection is returned only after the connection has been closed; if there are
            // no rows, the result is an empty collection.
            ObservableCollection<RevalidatedKeyNotification> revalidatedKeysNotifications = new ObservableCollection<RevalidatedKeyNotification>();
            try
            {
                // Failures anywhere from the connection through to reading the rows are wrapped as
                // a DatabaseManagerBaseException.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.RevalidatedKeysNotifications.GetRevalidatedKeysNotificationsBySystem);

                    databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows databaseRows = databaseCommand.ExecuteQuery(fieldIndexer);

                    // The index i only counts the rows; Read() takes the current row and NextRow()
                    // then moves the cursor forward, and that order must stay the same.
                    for (int i = 1; i <= databaseRows.CountRows(); i++)
                    {
                        RevalidatedKeyNotification revalidatedKeyNotification = fieldIndexer.Read(databaseRows);
                        revalidatedKeysNotifications.Add(revalidatedKeyNotification);

                        databaseRows.NextRow();
                    }
                }
                return revalidatedKeysNotifications;

            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("Could not retrieve the system's CLIQRevalidatedKeysNotifications!", e);
            }
        }

        /// <summary>
        ///  Inserts a RevalidatedKeyNotification object's data into the database as a new entry.
        /// </summary>
        /// <param name="notification">The RevalidatedKeyNotification object to be saved into the database.</param>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at insert.</exception>
        public void CreateRevalidatedKeyNotification(RevalidatedKeyNotification notification)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.RevalidatedKeysNotifications.CreateRevalidatedKeyNotification);

                    databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    databaseCommand.AddParameter("@id_key", DatabaseParameterFieldType.Integer, notification.IDKey);
                    // Status is passed as a Byte, so its value has to fit into 0..255.
                    databaseCommand.AddParameter("@status", DatabaseParameterFieldType.Byte, notification.Status);
                    databaseCommand.AddParameter("@date_of_revalidation", DatabaseParameterFieldType.DateTime, notification.DateOfRevalidation);
                    // Success means exactly one row was inserted; any other count is raised as an
                    // error.
                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Could not insert RevalidatedKeyNotification. Returned Execute() result is not 1.", null);
                    }
                    return;
                }
                catch (DatabaseManagerBaseException databaseManagerException)
                {
                    // Rethrown as is, so the row-count message is kept rather than wrapped by the
                    // catch below.
                    throw databaseManagerException;
                }
                catch (Exception e)
                {
                    // This message talks about deleting although the operation is an insert; the
                    // inner exception carries the real cause.
                    throw new DatabaseManagerBaseException("Could not delete RevalidatedKeyNotification from the Server!", e);
                }
            }
        }

        /// <summary>
        ///  Deletes all  RevalidatedKeyNotification objects' data from the database matching the IDSystem.
        /// </summary>
        /// <param name="idSystem">The System ID of the RevalidatedKeyNotification that need to be deleted from the Database.</param>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at delete.</exception>
        public void DeleteRevalidatedKeysNotificationsBySystem(int idSystem)
        {
            // Opened outside the try and released in finally; an error while opening is not
            // wrapped.
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.RevalidatedKeysNotifications.DeleteRevalidatedKeysNotificationsBySystem);

                databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                // The row count is ignored, so a system without notifications deletes without
                // error.
                int rowCount = databaseCommand.Execute();
                return;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("Could not delete RevalidatedKeysNotification from the Server!", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
    }
}
