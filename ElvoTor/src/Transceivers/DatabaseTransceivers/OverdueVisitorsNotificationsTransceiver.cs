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
using ElvoTor.Types.Notifications;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Database access for visitor notifications, one stored procedure per method. Every call
    /// passes the person type Visitor so that only visitor rows are read or changed.
    /// </summary>
    public class OverdueVisitorsNotificationsTransceiver : TransceiverBase, IOverdueVisitorsNotificationsTransceiver
    {
        /// <summary>
        /// One indexer serves every read in this instance; it maps the columns of the query result
        /// onto notification objects.
        /// </summary>
        private OverdueVisitorNotificationFieldIndexer _overdueVisitorNotificationFieldIndexer = new OverdueVisitorNotificationFieldIndexer();

        public OverdueVisitorsNotificationsTransceiver()
        {

        }

        /// <summary>
        /// Returns the visitor notifications of one system. A second row with the same ID and
        /// Visitor as one already read is deleted in the database and left out of the list.
        /// </summary>
        public ObservableCollection<OverdueVisitorNotification> GetOverdueVisitorsNotifications(int idSystem)
        {
            ObservableCollection<OverdueVisitorNotification> visitorsNotificationList = new ObservableCollection<OverdueVisitorNotification>();

            try
            {
                using (IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true))
                {

                    IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.GetOverdueVisitorsNotifications)
                        .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                        .AddParameter("@notification_person_type", DatabaseParameterFieldType.Byte, NotificationPersonType.Visitor);

                    IDatabaseRows dr = cmd.ExecuteQuery(_overdueVisitorNotificationFieldIndexer);

                    int rowCount = dr.CountRows();

                    // The loop runs rowCount times, and the cursor must move with NextRow on every
                    // path. If the skip branch did not advance it, the next Read would return the
                    // same row again.
                    for (int row = 1; row <= rowCount; row++)
                    {
                        OverdueVisitorNotification visitorsNotification = _overdueVisitorNotificationFieldIndexer.Read(dr);

                        // Duplicates are detected with a linear scan of the list, so the cost
                        // grows with the square of the row count. Visitor is compared with ==, so
                        // the result depends on how that type defines equality.
                        OverdueVisitorNotification storedNotification = visitorsNotificationList.FirstOrDefault(n => n.ID == visitorsNotification.ID && n.Visitor == visitorsNotification.Visitor);
                        if (storedNotification != null)
                        {
                            // This opens a second connection while the reading connection is still
                            // open. If it throws, the outer catch wraps the error and the whole
                            // read fails, even though part of the list was already built.
                            DeleteOverdueVisitorNotification(visitorsNotification);
                            CreateOverdueVisitorNotification(storedNotification);
                            dr.NextRow();
                            continue;
                        }

                        visitorsNotificationList.Add(visitorsNotification);

                        dr.NextRow();
                    }

                }

                return visitorsNotificationList;
            }
            catch (Exception ex)
            {
                // Every failure, including a failed duplicate delete, reaches the caller as a
                // DatabaseManagerBaseException.
                throw new DatabaseManagerBaseException("Error al obtener las notificaciones de visitantes no registrados con acceso abierto por más de 24 hrs.", ex);
            }

        }

        /// <summary>
        /// Saves one notification. Exactly one affected row counts as success; any other count is
        /// reported as a failure.
        /// </summary>
        public void CreateOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            using (IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {

                    IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.CreateOverdueVisitorNotification)
                        .AddParameter("@id_system", DatabaseParameterFieldType.Integer, notification.IDSystem)
                        .AddParameter("@notification_person_type", DatabaseParameterFieldType.Byte, NotificationPersonType.Visitor)
                        .AddParameter("@id_overdue_person_notification", DatabaseParameterFieldType.Integer, notification.ID)
                        .AddParameter("@status", DatabaseParameterFieldType.Byte, notification.Status);

                    // The row count must be exactly 1, so a procedure that suppresses row counts
                    // would make every call look failed.
                    if (cmd.Execute() != 1)
                        throw new DatabaseManagerBaseException("No fue posible crear la notificación de visitante no registrado con acceso abierto por más de 24 hrs, por favor verifique su conexión.", null);
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Rethrows as it is, so the connection message above is not wrapped again by
                    // the general catch below.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Error al crear la notificación de visitante no registrado con acceso abierto por más de 24 hrs.", ex);
                }
            }
        }

        /// <summary>
        /// Marks every visitor notification of one system as seen. The affected row count is not
        /// checked, so zero rows also counts as success.
        /// </summary>
        public void SetOverdueVisitorNotificationsAsSeen(int idSystem)
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.SetOverdueVisitorNotificationsAsSeen)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Byte, NotificationPersonType.Visitor);

                int i = cmd.Execute();
            }
            catch (DatabaseManagerBaseException databaseManagerBaseException)
            {
                throw databaseManagerBaseException;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al marcar las notificaciones de visitantes no registrados con acceso abierto por más de 24 hrs como visto.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }

        /// <summary>
        /// Deletes one notification, matched by system and ID. Here the person type is sent as
        /// Integer, while the read and create calls send it as Byte.
        /// </summary>
        public void DeleteOverdueVisitorNotification(OverdueVisitorNotification notification)
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.DeleteOverdueVisitorNotification)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, notification.IDSystem)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Integer, NotificationPersonType.Visitor)
                    .AddParameter("@id_overdue_person_notification", DatabaseParameterFieldType.Integer, notification.ID);

                int i = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al eliminar la notificación de visitante no registrado con acceso abierto por más de 24 hrs.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }

        /// <summary>
        /// Deletes visitor notifications of every system, because no system ID is passed.
        /// </summary>
        public void DeleteOverdueVisitorNotifications()
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.DeleteOverdueVisitorNotifications)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Integer, NotificationPersonType.Visitor);

                int i = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al eliminar las notificaciones de visitantes no registrados con acceso abierto por más de 24 hrs.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }

        /// <summary>
        /// Deletes all visitor notifications of one system. The number of deleted rows is ignored.
        /// </summary>
        public void DeleteOverdueVisitorNotificationsBySystem(int idSystem)
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueVisitorsNotifications.DeleteOverdueVisitorNotificationsBySystem)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Integer, NotificationPersonType.Visitor);

                int i = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al eliminar las notificaciones de visitantes no registrados con acceso abierto por más de 24 hrs.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }
    }
}
