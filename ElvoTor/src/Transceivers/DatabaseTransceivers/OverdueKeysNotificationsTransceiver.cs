#region Using

using System;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils;

#endregion // Using

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Handles the transceiving of overdue keys notifications to and from server
    /// </summary>
    public class OverdueKeysNotificationsTransceiver : TransceiverBase, IOverdueKeysNotificationsTransceiver
    {
        #region Members

        //reader utility to get from ROW structure
        OverdueKeyNotificationFieldIndexer _myOverdueKeyNotificationsFieldIndexer = new OverdueKeyNotificationFieldIndexer();

        #endregion // Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public OverdueKeysNotificationsTransceiver()
            : base()
        {
        }

        #endregion // Constructor

        #region IOverdueKeysNotificationsTransceiver Implementation

        /// <summary>
        /// Reads every overdue-key notification for the given system through the stored procedure.
        /// On no rows it returns an empty collection, never null. Any failure, including one from
        /// the duplicate cleanup below, comes out wrapped in a DatabaseManagerBaseException.
        /// </summary>
        public ObservableCollection<OverdueKeyNotification> GetOverdueKeysNotificationsBySystem(int idSystem)
        {
            ObservableCollection<OverdueKeyNotification> l_lstNotificationsCollection = new ObservableCollection<OverdueKeyNotification>();

            try
            {
                using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    /* Get all the NotificationData rows from DB */
                    IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.GetOverdueKeysNotificationsBySystem);
                    // The parameter name has to match the one the stored procedure declares; a
                    // mismatch only shows up as a database error at run time.
                    l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows l_Rows = l_Command.ExecuteQuery(_myOverdueKeyNotificationsFieldIndexer);

                    /* Build the result observable collection off the rows */
                    int l_iNumRows = l_Rows.CountRows();
                    // The row count is taken once before the loop, and the loop runs from 1 to
                    // that count, so it walks each row exactly once. If there are no rows, the
                    // body never runs.
                    for (int l_iRecordIndex = 1; l_iRecordIndex <= l_iNumRows; ++l_iRecordIndex)
                    {
                        // Read takes its values from the current row, so the NextRow calls below
                        // must run on every path through the loop. Without them the same row would
                        // be read again on the next pass.
                        OverdueKeyNotification l_OverdueKeyNotification = _myOverdueKeyNotificationsFieldIndexer.Read(l_Rows);

                        // verify that there is not already such a notificaiton
                        if (l_lstNotificationsCollection.Any(x => x.ID == l_OverdueKeyNotification.ID && x.ID.IDKey == l_OverdueKeyNotification.ID.IDKey))
                        {
                            // A row whose ID matches one already collected is deleted from the
                            // database and not returned. For example, if rows A, B and A come
                            // back, the caller gets A and B, and the later A row is deleted. The
                            // delete opens a second connection while this one and its rows are
                            // still open.
                            DeleteOverdueKeyNotification(l_OverdueKeyNotification);
                            // The cursor has to move forward before the continue; otherwise the
                            // next pass would read the same duplicate again.
                            l_Rows.NextRow();
                            continue;
                        }

                        // Only the first row for each ID is kept, so the order of the rows from
                        // the stored procedure decides which copy survives.
                        l_lstNotificationsCollection.Add(l_OverdueKeyNotification);

                        l_Rows.NextRow();
                    }
                }
                // The return comes after the using block, so the connection is already disposed
                // when the caller gets the collection.
                return l_lstNotificationsCollection;
            }
            catch (Exception exc)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("OverdueKeysNotificationsTransceiver::GetOverdueKeysNotificationsBySystem->Unexpected exception", exc);
            }
        }

        /// <summary>
        /// Inserts a single notification. Anything other than exactly one affected row is treated
        /// as a failure.
        /// </summary>
        public void CreateOverdueKeyNotification(OverdueKeyNotification notification)
        {
            // Here the connection is opened outside the try, so an error from
            // GenerateDatabaseConnection itself is not wrapped and reaches the caller as it was
            // raised.
            using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.CreateOverdueKeyNotification);
                    l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                    // KeyType and Status are sent as Byte here, while the delete sends KeyType as
                    // Integer. Their values have to fit in a byte.
                    l_Command.AddParameter("KeyType", DatabaseParameterFieldType.Byte, notification.ID.KeyType);
                    l_Command.AddParameter("KeyID", DatabaseParameterFieldType.Integer, notification.ID.IDKey);
                    l_Command.AddParameter("Status", DatabaseParameterFieldType.Byte, notification.Status);

                    int l_iRowsAffected = l_Command.Execute();
                    // Zero rows, or more than one, throws even though no database error was
                    // raised.
                    if (l_iRowsAffected != 1)
                    {
                        //We should have one row affected and ony one or something went really wrong (probablt in the stored procedure)
                        throw new DatabaseManagerBaseException("CLIQSecInfoTransceiver::CreateCLIQSecInfo()-> Database problem (probably in the stored procedure)");
                    }
                }
                catch (DatabaseManagerBaseException exc1)
                {
                    // A DatabaseManagerBaseException is rethrown unwrapped, so the catch below
                    // does not wrap it a second time. Throwing exc1 this way resets its stack
                    // trace.
                    throw exc1;
                }
                catch (Exception exc2)
                {
                    //An unexpected exception was thrown (probably a database exception, but not necessarily)
                    //wrap it up into a DatabaseManagerBaseException and throw it 
                    throw new DatabaseManagerBaseException("OverdueKeysNotificationsTransceiver::CreateOverdueKeyNotification()->Unexpected exception", exc2);
                }
            }
        }

        /// <summary>
        /// Marks all notifications of one system as seen. The affected-row count is not checked, so
        /// a system with no notifications succeeds quietly.
        /// </summary>
        public void SetOverdueKeyNotificationsAsSeen(int idSystem)
        {
            // The connection is created outside the try and disposed in finally. A failure while
            // creating it escapes without being wrapped.
            IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.SetOverdueKeyNotificationsAsSeen);
                l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                int l_iRowsAffected = l_Command.Execute();
            }
            catch (DatabaseManagerBaseException exc1)
            {
                throw exc1;
            }
            catch (Exception exc2)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("OverdueKeysNotificationsTransceiver::SetOverdueKeyNotificationsAsSeen->Unexpected exception", exc2);
            }
            finally
            {
                if (l_Connection != null)
                    l_Connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes every notification of one system. Zero deleted rows is not treated as an error.
        /// </summary>
        public void DeleteOverdueKeysNotificationsBySystem(int idSystem)
        {
            IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.DeleteOverdueKeysNotificationsBySystem);
                l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);

                int l_iRowsAffected = l_Command.Execute();
            }
            catch (Exception exc2)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("OverdueKeysNotificationsTransceiver::DeleteOverdueKeysNotifications()-> Unexpected exception", exc2);
            }
            finally
            {
                if (l_Connection != null)
                    l_Connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes one notification, matched by system, key type and key ID. If no row matches,
        /// nothing is reported.
        /// </summary>
        public void DeleteOverdueKeyNotification(OverdueKeyNotification notification)
        {
            IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.DeleteOverdueKeyNotification);
                l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, notification.IDSystem);
                // Sent as Integer, while the create sends KeyType as Byte.
                l_Command.AddParameter("KeyType", DatabaseParameterFieldType.Integer, notification.ID.KeyType);
                l_Command.AddParameter("KeyID", DatabaseParameterFieldType.Integer, notification.ID.IDKey);

                int l_iRowsAffected = l_Command.Execute();
            }
            catch (Exception exc2)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("OverdueKeysNotificationsTransceiver::DeleteOverdueKeyNotification() -> Unexpected exception", exc2);
            }
            finally
            {
                if (l_Connection != null)
                    l_Connection.Dispose();
            }
        }

        /// <summary>
        /// Deletes notifications with no filter at all, so it reaches every system in this
        /// database.
        /// </summary>
        public void DeleteOverdueKeyNotifications()
        {
            IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.OverdueKeysNotifications.DeleteOverdueKeysNotifications);

                int l_iRowsAffected = l_Command.Execute();
            }
            catch (Exception exc2)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("OverdueKeysNotificationsTransceiver::DeleteOverdueKeyNotifications()-> Unexpected exception", exc2);
            }
            finally
            {
                if (l_Connection != null)
                    l_Connection.Dispose();
            }
        }

        #endregion // IOverdueKeysNotificationsTransceiver Implementation

    } // OverdueKeysNotificationsTransceiver
} // ElvoTor.Transceivers.DatabaseTransceivers
