using System;
using System.Collections.ObjectModel;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
   /// <summary>
   /// Raises and clears overdue-employee notifications for staff whose validity date has passed.
   /// Every public check returns early, with no change, when NotifyOverdueEmployees is off in the
   /// configuration.
   /// </summary>
   public class OverdueEmployeesNotificationsActions : ActionsBase, IOverdueEmployeesNotificationsActions
    {
       #region Private Attributes
       /// <summary>
       /// The services are resolved lazily through the ServiceLocator on first use, so constructing
       /// this class needs nothing registered yet.
       /// </summary>
       private IEmployeesService? _employeeService = null;
       private IConfigurationService? _configurationService = null;
       private IOverdueEmployeesNotificationsService? _overdueEmployeesNotificationsService = null;
       /// <summary>
       /// Re-entry guard for CheckForOverdueEmployees. It is reset in the finally block, so an
       /// exception part-way through the scan does not block later scans.
       /// </summary>
       private Boolean _isChecking = false;
       #endregion
       #region SINGLETON Pattern
       public OverdueEmployeesNotificationsActions()
        {

        }
        #endregion
        #region Private Methods
        private IEmployeesService _EmployeeService
        {
            get
            {
                if(_employeeService == null)
                    _employeeService = ServiceLocator.Current.GetService<IEmployeesService>();

                return _employeeService;
            }
        }

        private IConfigurationService _ConfigurationService
        {
            get
            {
                if (_configurationService == null)
                    _configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

                return _configurationService;
            }
        }

        private IOverdueEmployeesNotificationsService _OverdueEmployeesNotificationsService
        {
            get
            {
                if (_overdueEmployeesNotificationsService == null)
                    _overdueEmployeesNotificationsService = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsService>();

                return _overdueEmployeesNotificationsService;
            }
        }

        /// <summary>
        /// Check if a person have a overdue employee notification.
        /// </summary>
        /// <param name="person">
        /// The person to check if have a overdue employee notification.
        /// </param>
        /// <returns>
        /// {true} if have a overdue employee notification.
        /// {false} otherwise.
        /// </returns>
        private Boolean CheckIfExistOverdueEmployeeNotification(Person person)
        {
            // At most one notification is looked up per employee, keyed by system ID and employee
            // ID. The callers use this lookup to avoid creating a duplicate.
            OverdueEmployeeNotification? overdueEmployeeNotification = _OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(person.IDSystem, person.ID);

            if(overdueEmployeeNotification != null)
                return true;
            else 
                return false;
        }

        #endregion

        #region Interface Methods
        /// <summary>
        /// Check if the employees of the system has the valid date lower than the current date.
        /// If excist then create the overdue notification. 
        /// Only if NotifyOverdueEmployees configuration option is true.
        /// </summary>
        public void CheckForOverdueEmployees()
        {
            // A scan already in progress makes this call return at once rather than queue a second
            // pass.
            if (_isChecking)
                return;

            // When notifications are disabled, nothing is created and no message is sent.
            if (_ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees == false)   // Notify overdue employees is disable.
                return;

            try
            {
                _isChecking = true;

                bool hasNewNotifications = false;
                // Only employees of the currently selected system are scanned.
                ObservableCollection<Person> employees = _EmployeeService.GetEmployeesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                // Captured once, so every employee in this pass is compared against the same
                // instant.
                DateTime now = DateTime.Now;

                int employeesCount = employees.Count;
                for (int employeeIndex = 0; employeeIndex < employeesCount; employeeIndex++)
                {
                    Person person = employees[employeeIndex];
                    // IDUser 1 is always skipped, here and in the activated and updated checks.
                    if (person.IDUser == 1)
                        continue;

                    // A null or DateTime.MinValue validity date counts as no expiry. Only a real
                    // date strictly earlier than now is overdue.
                    if (person.EmployeeValidDateTime != null && person.EmployeeValidDateTime != DateTime.MinValue && person.EmployeeValidDateTime < now)
                    {
                        // Inactive employees never get a new notification during a scan.
                        if (person.Status != DataModel.SubModel.Person.PersonStatus.Inactive)
                        {
                            // An existing notification is left as it is, so repeated scans do not
                            // add duplicates.
                            if (CheckIfExistOverdueEmployeeNotification(person) == false)
                            {
                                // Notification.
                                OverdueEmployeeNotification overdueEmployeeNotification = new OverdueEmployeeNotification();
                                overdueEmployeeNotification.IDSystem = person.IDSystem;
                                overdueEmployeeNotification.ID = person.ID;
                                overdueEmployeeNotification.Status = NotificationStatus.New;
                                // This assignment replaces the IDSystem set from the person a few
                                // lines above with the current system's ID.
                                overdueEmployeeNotification.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                                _OverdueEmployeesNotificationsService.CreateOverdueEmployeeNotification(overdueEmployeeNotification);

                                hasNewNotifications = true;
                            }
                        }
                    }
                }
                // The message is sent at most once per scan, and only if at least one notification
                // was created in this pass.
                if (hasNewNotifications)
                {
                    MessageManager.Send(new OverdueEmployeesNewNotificationsMessage());
                }
            }
            finally
            {
                _isChecking = false;
            }
        }

        /// <summary>
        /// Check if the employee have active status.
        /// If the employee have inactive status then remove the notifications.
        /// Only if NotifyOverdueEmployees configuration option is true.
        /// </summary>
        /// <param name="employee">
        /// The employee to check.
        /// </param>
        /// <returns>
        /// true if the employee have inactive status.
        /// false otherwise
        /// </returns>
        public Boolean CheckForEmployeeDeactivated(Person employee)
        {
            // The returned true means a notification existed and was deleted. The employee's
            // inactive status alone does not make this return true.
            if (_ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees == false)   // Notify overdue employees is disable.
                return false;

            OverdueEmployeeNotification? overdueEmployeeNotification = _OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID);
            if (overdueEmployeeNotification != null)
            {
                // The status is read from the employee attached to the stored notification, not
                // from the employee argument.
                if (overdueEmployeeNotification.Employee.Status == DataModel.SubModel.Person.PersonStatus.Inactive)
                {
                    // Remove the notification.
                    _OverdueEmployeesNotificationsService.DeleteOverdueEmployeeNotification(overdueEmployeeNotification);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the employee valid date is lower than the current date.
        /// If the employee valid date is lower than the current date then create the notification.
        /// Only if NotifyOverdueEmployees configuration option is true.
        /// </summary>
        /// <param name="employee">
        /// The employee to check.
        /// </param>
        /// <returns>
        /// true if a notification has been created.
        /// false otherwise
        /// </returns>
        public Boolean CheckForEmployeeActivated(Person employee)
        {
            if (_ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees == false)   // Notify overdue employees is disable.
                return false;

            // The same IDUser 1 exclusion as in the full scan.
            if (employee.IDUser == 1)
                return false;

            // As in the scan and the created and updated checks, a null or MinValue date is not
            // overdue. The employee's Status is not checked.
            if (employee.EmployeeValidDateTime != DateTime.MinValue && employee.EmployeeValidDateTime < DateTime.Now)
            {
                // A notification is created only if none exists yet for this employee, so calling
                // this twice adds at most one.
                if (_OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID) == null)
                {
                    // Notifications.
                    OverdueEmployeeNotification overdueEmployeeNotification = new OverdueEmployeeNotification();
                    overdueEmployeeNotification.IDSystem = employee.IDSystem;
                    overdueEmployeeNotification.ID = employee.ID;
                    overdueEmployeeNotification.Status = NotificationStatus.New;
                    _OverdueEmployeesNotificationsService.CreateOverdueEmployeeNotification(overdueEmployeeNotification);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if remove the notifications related to the deleted employee.
        /// Only if NotifyOverdueEmployees configuration option is true.
        /// </summary>
        /// <param name="employee">
        /// The deleted employee.
        /// </param>
        /// <returns>
        /// true if the employee had notifications.
        /// false otherwise
        /// </returns>
        public Boolean CheckForEmployeeDeleted(Person employee)
        {
            // Deletes whatever notification exists for the employee, whatever their status or
            // validity date.
            if (_ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees == false)   // Notify overdue employees is disable.
                return false;

            OverdueEmployeeNotification? overdueEmployeeNotification = _OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID);
            if (overdueEmployeeNotification != null)
            {
                // Remove the notification.
                _OverdueEmployeesNotificationsService.DeleteOverdueEmployeeNotification(overdueEmployeeNotification);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if the employee created have the valid date lower than the current date and if is necessary notify overdue employee.
        /// Only if NotifyOverdueEmployees configuration option is true.
        /// </summary>
        /// <param name="employee">
        /// The employee created.
        /// </param>
        /// <returns>
        /// true if the employee had new notifications.
        /// false otherwise
        /// </returns>
        public Boolean CheckForEmployeeCreated(Person employee)
        {
            if (_ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees == false)   // Notify overdue employees is disable.
                return false;

            DateTime now = DateTime.Now;

            // A missing validity date means the employee never expires, so there is nothing to
            // notify.
            if (employee.EmployeeValidDateTime == null)
                return false;

            // MinValue is treated the same as no validity date.
            if (employee.EmployeeValidDateTime == DateTime.MinValue)
                return false;

            if (employee.EmployeeValidDateTime < now)
            {
                OverdueEmployeeNotification? overdueEmployeeNotification = _OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID);
                if (overdueEmployeeNotification == null)
                {
                    overdueEmployeeNotification = new OverdueEmployeeNotification();
                    overdueEmployeeNotification.IDSystem = employee.IDSystem;
                    overdueEmployeeNotification.ID = employee.ID;
                    overdueEmployeeNotification.Status = NotificationStatus.New;
                    _OverdueEmployeesNotificationsService.CreateOverdueEmployeeNotification(overdueEmployeeNotification);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check if the employee updated have the valid date lower than the current date. 
        /// Remove or add the notifications related to employee.
        /// Only if NotifyOverdueEmployees configuration option is true.
        /// </summary>
        /// <param name="employee">
        /// The employee updated.
        /// </param>
        /// <returns>
        /// AddedNotification if added employee valid date lower than the current date.
        /// RemovedNotification if removed employee valid date lower than the current date.
        /// None otherwise.
        /// </returns>
        public EntityUpdateNotificationResult CheckForEmployeeUpdated(Person employee)
        {
            // The first of several guards, all returning None with no change to stored
            // notifications.
            if (_ConfigurationService.Configuration.Notifications.NotifyOverdueEmployees == false)
                return EntityUpdateNotificationResult.None;

            // For an inactive employee, an existing notification is neither added nor removed
            // here.
            if (employee.Status == DataModel.SubModel.Person.PersonStatus.Inactive)
                return EntityUpdateNotificationResult.None;

            DateTime now = DateTime.Now;

            if (employee.IDUser == 1)
                return EntityUpdateNotificationResult.None;

            // The same overdue rule as the scan: the date is set, is not MinValue, and is earlier
            // than now.
            if (employee.EmployeeValidDateTime < now && employee.EmployeeValidDateTime != null && employee.EmployeeValidDateTime != DateTime.MinValue)
            {
                OverdueEmployeeNotification? overdueEmployeeNotification = _OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID);
                if (overdueEmployeeNotification == null)
                {
                    overdueEmployeeNotification = new OverdueEmployeeNotification();
                    overdueEmployeeNotification.IDSystem = employee.IDSystem;
                    overdueEmployeeNotification.ID = employee.ID;
                    overdueEmployeeNotification.Status = NotificationStatus.New;
                    _OverdueEmployeesNotificationsService.CreateOverdueEmployeeNotification(overdueEmployeeNotification);

                    return EntityUpdateNotificationResult.AddedNotification;
                }
            }
            else
            {
                // Any date that is not overdue, including none or MinValue, clears an existing
                // notification.
                OverdueEmployeeNotification? overdueEmployeeNotification = _OverdueEmployeesNotificationsService.GetOverdueEmployeeNotificationByIDEmployee(employee.IDSystem, employee.ID);
                if (overdueEmployeeNotification != null)
                {
                    _OverdueEmployeesNotificationsService.DeleteOverdueEmployeeNotification(overdueEmployeeNotification);

                    return EntityUpdateNotificationResult.RemovedNotification;
                }
            }

            // This is also reached when the employee was already overdue and already had a
            // notification.
            return EntityUpdateNotificationResult.None;
        }
        #endregion
    }
}
