/*
 * Reads, inserts and deletes controller-task-received notification rows for one system by calling
 * named stored procedures through DatabaseManager connections. Each public method opens its own
 * connection, builds a command, binds parameters by name and disposes the connection before it
 * returns. The only state kept between calls is the field indexer, which both shapes the query
 * result and turns each row into a model object. Failures reach the caller as
 * DatabaseManagerBaseException, with the underlying exception kept as the inner one.
 */
using ElvoTor.DataModel;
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
    /// Implements IControllerTaskReceivedNotificationsTransceiver on TransceiverBase and holds no
    /// connection between calls, so its methods do not depend on being called in any set order.
    /// </summary>
    public class ControllerTaskReceivedNotificationsTransceiver : TransceiverBase, IControllerTaskReceivedNotificationsTransceiver
    {
        //field indexer
        private readonly ControllerTaskReceivedNotificationFieldIndexer _fieldIndexer = new ControllerTaskReceivedNotificationFieldIndexer();

        /// <summary>
        /// constructor
        /// </summary>
        public ControllerTaskReceivedNotificationsTransceiver()
        {

        }

        /// <summary>
        /// Method to get all the ControllerTaskReceivedNotifications of a system
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public ObservableCollection<ControllerTaskReceivedNotification> GetControllerTaskReceivedNotificationsBySystem(int idSystem)
        {
            // The collection is created before the query, so a system with no notifications yields
            // an empty collection rather than null.
            var result = new ObservableCollection<ControllerTaskReceivedNotification>();
            try
            {
                using (var connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    var command = connection.CreateCommand(StoredProcedureNames.ControllerTaskReceivedNotifications.GetControllerTaskReceivedNotificationsBySystem);

                    //parameters
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // The same _fieldIndexer instance is handed to ExecuteQuery and later to Read,
                    // so the column mapping for the query and for each row comes from one object.
                    var rows = command.ExecuteQuery(_fieldIndexer);
                    // Rows are counted first and the loop runs exactly that many times, reading
                    // the current row before advancing. With 3 rows, Read and NextRow each run 3
                    // times and 3 items are added; with 0 rows the loop body never runs.
                    var iNumber = rows.CountRows();

                    // iterate all results
                    for (int counter = 1; counter <= iNumber; counter++)
                    {
                        // read the rows
                        ControllerTaskReceivedNotification item = _fieldIndexer.Read(rows);

                        // add to the collection
                        result.Add(item);

                        bool blGoToNextElement = rows.NextRow();
                    }
                }
                return result;
            }
            catch (Exception error)
            {
                // Every failure inside the try is wrapped in a new DatabaseManagerBaseException
                // carrying this method's name, including one that is already of that type.
                throw new DatabaseManagerBaseException("GetControllerTaskReceivedNotificationsBySystem - Unexpected Error occurred", error);
            }
        }



        /// <summary>
        /// Method to create a new ControllerTaskReceivedNotification
        /// </summary>
        /// <param name="notification">ControllerTaskReceivedNotification to create</param>
        public void CreateControllerTaskReceivedNotification(ControllerTaskReceivedNotification notification)
        {
            using (var connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // The try sits inside the using, so the connection is disposed whether the insert
                // succeeds, reports a wrong row count or throws.
                try
                {
                    var command = connection.CreateCommand(StoredProcedureNames.ControllerTaskReceivedNotifications.CreateControllerTaskReceivedNotification);

                    //parameters
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, notification.IDSystem)
                                     .AddParameter("IDKey", DatabaseParameterFieldType.Integer, notification.IDKey)
                                     .AddParameter("Status", DatabaseParameterFieldType.Byte, notification.Status)
                                     .AddParameter("DateOfExecution", DatabaseParameterFieldType.DateTime, notification.DateOfExecution)
                                     .AddParameter("JobType", DatabaseParameterFieldType.Byte, notification.JobType)
                                     .AddParameter("Result", DatabaseParameterFieldType.Byte, notification.Result);

                    // Exactly one inserted row counts as success. Any other count, 0 included,
                    // raises an exception that the first catch passes on unchanged.
                    if (command.Execute() != 1)
                        throw new DatabaseManagerBaseException("CreateControllerTaskReceivedNotification - Command was not completed successfully");

                    return;
                }
                catch (DatabaseManagerBaseException error)
                {
                    throw error;
                }
                catch (Exception error)
                {
                    // Any other exception is wrapped with the method name, for example a failure
                    // while binding or executing. A null notification also ends here, because
                    // reading notification.IDSystem throws.
                    throw new DatabaseManagerBaseException("CreateControllerTaskReceivedNotification - Unexpected Error occurred", error);
                }
            }
        }

        /// <summary>
        /// Method to delete ControllerTaskReceivedNotifications by system
        /// </summary>
        /// <param name="idSystem"></param>
        public void DeleteControllerTaskReceivedNotificationsBySystem(int idSystem)
        {
            //generate connection
            var connection = DatabaseManager.GenerateDatabaseConnection(true);

            // The connection is created before the try, so an exception from
            // GenerateDatabaseConnection reaches the caller unwrapped. Once the connection exists,
            // the finally disposes it on every path.
            try
            {
                //create command
                var command = connection.CreateCommand(StoredProcedureNames.ControllerTaskReceivedNotifications.DeleteControllerTaskReceivedNotificationsBySystem);

                //parameters
                command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                //execute
                var affectedRows = command.Execute();
            }
            catch (Exception error)
            {
                // The affected row count is never compared, so a system with zero notifications
                // deletes nothing and returns normally. Only exceptions are wrapped here.
                throw new DatabaseManagerBaseException("DeleteControllerTaskReceivedNotificationsBySystem - Error occurred", error);
            }
            finally
            {
                connection?.Dispose();
            }
        }
    }
}
