/*
 * Reads and writes backup reminder notification records through named stored procedures, with each
 * public method opening its own connection from DatabaseManager and disposing it before returning.
 * Each method builds a command and binds parameters taken from a notification or a system id. It
 * then either reads rows back or checks the count that Execute returns. The two readers share
 * m_fieldIndexer, which both ExecuteQuery and Read receive, to turn each row into a
 * BackupReminderNotification. Failures surface as DatabaseManagerBaseException with a resource
 * message, keeping the lower-level exception as the inner exception where there is one. Apart from
 * that indexer no data is kept between calls, so the methods need no particular call order.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Holds no data of its own besides m_fieldIndexer, and every method blocks until its stored
    /// procedure has finished.
    /// </summary>
    public class BackupReminderNotificationsTransceiver : TransceiverBase, IBackupReminderNotificationsTransceiver
    {
        #region constructors

        public BackupReminderNotificationsTransceiver()
            : base()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the rows of the parameterless query in the order they are read; an empty result
        /// set gives an empty collection, never null.
        /// </summary>
        public ObservableCollection<BackupReminderNotification> GetBackupReminderNotifications()
        {
            ObservableCollection<BackupReminderNotification> result = new ObservableCollection<BackupReminderNotification>();

            // The try encloses the using block, so a failure while opening the connection is
            // wrapped in DatabaseManagerBaseException just like a failure while reading.
            try
            {
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseRows rows = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.GetBackupReminderNotifications).ExecuteQuery(this.m_fieldIndexer);
                    int count = rows.CountRows();
                    // The row count, not NextRow, bounds the loop. With 3 rows it reads row 1,
                    // advances, reads row 2, advances, reads row 3 and advances once more. Read
                    // must therefore come before NextRow in each pass.
                    for (int curRow = 1; curRow <= count; curRow++)
                    {
                        BackupReminderNotification notification = this.m_fieldIndexer.Read(rows);
                        result.Add(notification);

                        bool hasNext = rows.NextRow();
                    }
                }

                // The using block has already disposed the connection here, so the caller only
                // ever holds the fully built collection.
                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorGettingBackupReminderNotifications, ex);
            }
        }

        /// <summary>
        /// Uses the same read loop as GetBackupReminderNotifications, but binds idSystem as an
        /// integer parameter of the by-system procedure; a system with no rows yields an empty
        /// collection.
        /// </summary>
        public ObservableCollection<BackupReminderNotification> GetBackupReminderNotificationsBySystem(int idSystem)
        {
            ObservableCollection<BackupReminderNotification> result = new ObservableCollection<BackupReminderNotification>();

            try
            {
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.GetBackupReminderNotificationsBySystem);
                    command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows rows = command.ExecuteQuery(this.m_fieldIndexer);
                    int count = rows.CountRows();
                    for (int curRow = 1; curRow <= count; curRow++)
                    {
                        BackupReminderNotification notification = this.m_fieldIndexer.Read(rows);
                        result.Add(notification);

                        bool hasNext = rows.NextRow();
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorGettingBackupReminderNotificationsBySystem, ex);
            }
        }

        /// <summary>
        /// Inserts the notification and returns the same object with ID set from the result, so the
        /// caller's instance is changed in place. Only IDSystem, ReminderDateTime and Status are
        /// sent; any ID already on the object is ignored.
        /// </summary>
        public BackupReminderNotification CreateBackupReminderNotification(BackupReminderNotification notification)
        {
            // The connection is opened outside the try here, so an exception from
            // GenerateDatabaseConnection reaches the caller unwrapped, unlike in the readers.
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.CreateBackupReminderNotification);
                    command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, notification.IDSystem);
                    command.AddParameter(ElvoTor.Properties.Resources.ReminderDateTime, DatabaseParameterFieldType.DateTime, notification.ReminderDateTime);
                    command.AddParameter(ElvoTor.Properties.Resources.Status, DatabaseParameterFieldType.Byte, notification.Status);

                    // No field indexer is passed, because only the new key is read back by column
                    // position.
                    IDatabaseRows rows = command.ExecuteQuery();
                    // Exactly one result row is required. Zero or several rows raise the creation
                    // error with no inner exception.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorCreatingBackupReminderNotification, null);
                    }

                    // Column 0 of the first row is taken as the new key.
                    int newId = rows.GetInteger(0);
                    notification.ID = newId;

                    return notification;
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Lets the row-count error above pass through as is, so the general handler
                    // below does not wrap it a second time.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorCreatingBackupReminderNotification, ex);
                }
            }
        }

        /// <summary>
        /// Updates the row keyed by IDSystem and ID, writing ReminderDateTime and Status. A result
        /// from Execute other than 1, such as no matching row, is raised as an update error.
        /// </summary>
        public void UpdateBackupReminderNotification(BackupReminderNotification notification)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.UpdateBackupReminderNotification);
                    command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, notification.IDSystem);
                    command.AddParameter(ElvoTor.Properties.Resources.ID, DatabaseParameterFieldType.Integer, notification.ID);
                    command.AddParameter(ElvoTor.Properties.Resources.ReminderDateTime, DatabaseParameterFieldType.DateTime, notification.ReminderDateTime);
                    command.AddParameter(ElvoTor.Properties.Resources.Status, DatabaseParameterFieldType.Byte, notification.Status);

                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorUpdatingBackupReminderNotification, null);
                    }

                    return;
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorUpdatingBackupReminderNotification, ex);
                }
            }
        }

        /// <summary>
        /// Runs the parameterless mark-as-seen procedure. Any result count, including zero, counts
        /// as success.
        /// </summary>
        public void SetBackupReminderNotificationsAsSeen()
        {
            // This is opened before the try, so a failure here is not wrapped; once the try is
            // entered, the finally disposes the connection on every path.
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.SetBackupReminderNotificationsAsSeen);

                int operationResult = command.Execute();

                return;
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorSettingBackupReminderNotificationsAsSeen, ex);
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes by IDSystem and ID without checking the result count, so deleting a notification
        /// that is already gone does not raise an error.
        /// </summary>
        public void DeleteBackupReminderNotification(BackupReminderNotification notification)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.DeleteBackupReminderNotification);
                command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, notification.IDSystem);
                command.AddParameter(ElvoTor.Properties.Resources.ID, DatabaseParameterFieldType.Integer, notification.ID);

                int operationResult = command.Execute();

                return;
            }
            catch (Exception ex)
            {
                // This is the only handler, so a DatabaseManagerBaseException from the command is
                // wrapped inside a new one with the delete message.
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorDeletingBackupReminderNotification, ex);
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes by system id alone; a system with no notifications still completes without
        /// error.
        /// </summary>
        public void DeleteBackupReminderNotificationsBySystem(int idSystem)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.DeleteBackupReminderNotificationsBySystem);
                command.AddParameter(ElvoTor.Properties.Resources.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                int operationResult = command.Execute();

                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorDeletingBackupReminderNotificationsBySystem, ex);
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }

        /// <summary>
        /// Runs the parameterless delete procedure, accepting any result count.
        /// </summary>
        public void DeleteBackupReminderNotifications()
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.BackupReminderNotifications.DeleteBackupReminderNotifications);

                int operationResult = command.Execute();

                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(ElvoTor.Properties.Resources.ErrorDeletingBackupReminderNotifications, ex);
            }
            finally
            {
                if (connection != null) connection.Dispose();
            }
        }

        #endregion

        #region private member fields
        /// <summary>
        /// This is created once per instance and shared by both readers, which hand it to
        /// ExecuteQuery and then call Read on it for every row.
        /// </summary>
        private BackupReminderNotificationFieldIndexer m_fieldIndexer = new BackupReminderNotificationFieldIndexer();
        #endregion
    }
}
