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
    /// Database access for employee notifications. It mirrors the visitor transceiver, with the
    /// person type Employee passed on every call.
    /// </summary>
    public class OverdueEmployeesNotificationsTransceiver : TransceiverBase, IOverdueEmployeesNotificationsTransceiver
    {
        /// <summary>
        /// Shared indexer that maps the query columns onto employee notification objects for every
        /// read in this instance.
        /// </summary>
        private OverdueEmployeeNotificationFieldIndexer _overdueEmployeeNotificationFieldIndexer = new OverdueEmployeeNotificationFieldIndexer();

        public OverdueEmployeesNotificationsTransceiver()
        {

        }

        /// <summary>
        /// Returns the employee notifications of one system. A repeated row with the same ID and
        /// Employee is deleted in the database and left out of the list.
        /// </summary>
        public ObservableCollection<OverdueEmployeeNotification> GetOverdueEmployeesNotifications(int idSystem)
        {
            ObservableCollection<OverdueEmployeeNotification> employeesNotificationList = new ObservableCollection<OverdueEmployeeNotification>();

            try
            {
                using (IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true))
                {

                    IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.GetOverdueEmployeesNotifications)
                        .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                        .AddParameter("@notification_person_type", DatabaseParameterFieldType.Byte, NotificationPersonType.Employee);



                    IDatabaseRows dr = cmd.ExecuteQuery(_overdueEmployeeNotificationFieldIndexer);

                    int rowCount = dr.CountRows();

                    // NextRow must run on both the skip path and the add path. Otherwise the row
                    // count and the cursor drift apart and the same row is read twice.
                    for (int row = 1; row <= rowCount; row++)
                    {
                        OverdueEmployeeNotification employeesNotification = _overdueEmployeeNotificationFieldIndexer.Read(dr);

                        // Duplicates are found by a linear scan, which costs quadratic time in the
                        // row count. Employee is compared with ==, so the result depends on that
                        // type's equality.
                        OverdueEmployeeNotification storedNotification = employeesNotificationList.FirstOrDefault(n => n.ID == employeesNotification.ID && n.Employee == employeesNotification.Employee);
                        if (storedNotification != null)
                        {
                            // This opens a second connection while the reading one is still open.
                            // An error here aborts the whole read through the outer catch.
                            DeleteOverdueEmployeeNotification(employeesNotification);
                            CreateOverdueEmployeeNotification(storedNotification);
                            dr.NextRow();
                            continue;
                        }

                        employeesNotificationList.Add(employeesNotification);

                        dr.NextRow();
                    }

                }

                return employeesNotificationList;
            }
            catch (Exception ex)
            {
                // Any failure during the read, including a failed duplicate delete, is wrapped in
                // DatabaseManagerBaseException.
                throw new DatabaseManagerBaseException("Error al obtener las notificaciones de empleados no registrados con acceso abierto por más de 24 hrs.", ex);
            }

        }

        /// <summary>
        /// Saves one employee notification. Success means exactly one affected row.
        /// </summary>
        public void CreateOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            using (IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {

                    IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.CreateOverdueEmployeeNotification)
                        .AddParameter("@id_system", DatabaseParameterFieldType.Integer, notification.IDSystem)
                        .AddParameter("@notification_person_type", DatabaseParameterFieldType.Byte, NotificationPersonType.Employee)
                        .AddParameter("@id_overdue_person_notification", DatabaseParameterFieldType.Integer, notification.ID)
                        .AddParameter("@status", DatabaseParameterFieldType.Byte, notification.Status);

                    // Any count other than 1, including 0, raises the connection error message.
                    if (cmd.Execute() != 1)
                        throw new DatabaseManagerBaseException("No fue posible crear la notificación de empleado no registrado con acceso abierto por más de 24 hrs, por favor verifique su conexión.", null);
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // Rethrows as it is, so the general catch below does not wrap this error a
                    // second time.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Error al crear la notificación de empleado no registrado con acceso abierto por más de 24 hrs.", ex);
                }
            }
        }

        /// <summary>
        /// Marks every employee notification of one system as seen. The affected row count is not
        /// checked.
        /// </summary>
        public void SetOverdueEmployeeNotificationsAsSeen(int idSystem)
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.SetOverdueEmployeeNotificationsAsSeen)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Byte, NotificationPersonType.Employee);

                int i = cmd.Execute();
            }
            catch (DatabaseManagerBaseException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al marcar las notificaciones de empleados con acceso abierto por más de 24 hrs como visto.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }

        /// <summary>
        /// Deletes one employee notification by system and ID. The person type is sent as Integer
        /// here, but as Byte in the read and create calls.
        /// </summary>
        public void DeleteOverdueEmployeeNotification(OverdueEmployeeNotification notification)
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.DeleteOverdueEmployeeNotification)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, notification.IDSystem)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Integer, NotificationPersonType.Employee)
                    .AddParameter("@id_overdue_person_notification", DatabaseParameterFieldType.Integer, notification.ID);

                int i = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al eliminar la notificación de empleados con acceso abierto por más de 24 hrs.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }

        /// <summary>
        /// Deletes all employee notifications of one system. The number of deleted rows is ignored.
        /// </summary>
        public void DeleteOverdueEmployeeNotificationsBySystem(int idSystem)
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.DeleteOverdueEmployeeNotificationsBySystem)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Integer, NotificationPersonType.Employee);

                int i = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al eliminar las notificaciones de empleados con acceso abierto por más de 24 hrs.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }

        /// <summary>
        /// Deletes employee notifications of every system, because no system ID is passed.
        /// </summary>
        public void DeleteOverdueEmployeeNotifications()
        {
            IDatabaseConnection clsConexion = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {

                IDatabaseCommand cmd = clsConexion.CreateCommand(StoredProcedureNames.OverdueEmployeesNotifications.DeleteOverdueEmployeeNotifications)
                    .AddParameter("@notification_person_type", DatabaseParameterFieldType.Integer, NotificationPersonType.Employee);

                int i = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error al eliminar las notificaciones de empleados con acceso abierto por más de 24 hrs.", ex);
            }
            finally
            {
                if (clsConexion != null)
                    clsConexion.Dispose();
            }
        }
    }
}
