/*
 * Runs the employee workflows invoked from the user interface: it opens the employee context menu
 * and card dialogs, and it creates, deletes, deactivates and reactivates a Person of type
 * Employee. Each write step resolves its services through ServiceLocator and runs inside one scope
 * from DatabaseManager.GenerateTransactionScope, so the database changes commit together only when
 * Complete is reached. After the scope closes, the code sends any overdue-notification message,
 * shows a dialog, writes a business log entry and, on create, sends EmployeeCreatedMessage. Errors
 * are logged and reported through a dialog instead of reaching the caller.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Logs.LogBusinessMessages.Persons;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.Employees;
using ElvoTor.Messages.Notifications;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Persons;
using System;
using System.Transactions;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Class implementing all actions associated with Employees
    /// </summary>
    public class EmployeeActions : Base.ActionsBase, Interfaces.IEmployeeActions
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeeActions"/> class.
        /// </summary>
        public EmployeeActions()
        {

        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Shows the Context Menu Employee View.
        /// </summary>
        public void ShowContextMenu()
        {
            ViewContextMenuEmployee viewContextMenuEmployee = ViewManager.ShowViewDialog<ViewContextMenuEmployee>(Strings.ViewContextMenuEmployeeTitle);
        }

        /// <summary>
        /// Shows the Employee Card View.
        /// </summary>
        public void ShowCard()
        {
            ViewEmployeeCard viewEmployeeCard = ViewManager.ShowViewDialog<ViewEmployeeCard>(Strings.ViewEmployeeCardTitle);
        }

        /// <summary>
        /// Adds a new Employee card parameter and then shows the Employee Card View.
        /// </summary>
        public void ShowNewCard()
        {
            // The prefilled employee from GenerateBasicEmployee is registered with
            // ParameterManager before the card dialog is opened, so it is already there when the
            // card is shown.
            ParameterManager.AddParameter(new ShowNewEmployeeCardParameter(GenerateBasicEmployee()));
            ViewEmployeeCard viewEmployeeCard = ViewManager.ShowViewDialog<ViewEmployeeCard>(Strings.ViewEmployeeCardTitle);
        }

        /// <summary>
        /// Create a new Employee.
        /// </summary>
        /// <param name="employee">Employee.</param>
        public void CreateEmployee(Person employee)
        {
            try
            {
                // The flag is set inside the transaction but read after it, so the notification
                // message is only processed once the scope has been left.
                bool bCreatedNotification = false;

                // The number, the new ID, both counter updates, the insert and the notification
                // check all run in this scope. An exception before Complete disposes the scope
                // uncompleted, and none of these writes are kept.
                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    #region Person Number Generation

                    // With no number supplied, "E" is joined to the next employee counter value,
                    // and the value is drawn again while that number already exists in the current
                    // system. For example, if the counter gives 15 and "E15" is taken, the next
                    // draw gives "E16".
                    if (string.IsNullOrEmpty(employee.Number))
                    {
                        ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();
                        employee.Number = GetPersonNumberBase() + countersService.GetNextEmployeeNumber().ToString();

                        while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, employee.Number, employee.ID))
                        {
                            employee.Number = GetPersonNumberBase() + countersService.GetNextEmployeeNumber().ToString();
                        }

                        // The counters are saved once, after the loop has settled on a number that
                        // is not yet taken.
                        countersService.UpdateCounters();
                    }
                    else
                    {
                        // A supplied number is kept unless it already exists in the current
                        // system. In that case it is replaced by generated "E" numbers, using the
                        // same loop as above.
                        ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();

                        while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, employee.Number, employee.ID))
                        {
                            employee.Number = GetPersonNumberBase() + countersService.GetNextEmployeeNumber().ToString();
                        }
                    }
                    #endregion Person Number Generation

                    // System and ID are assigned only after the number check, so the
                    // ExistsPersonNumber calls above receive the ID the object had on entry.
                    employee.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    // The person ID comes from the per-system counters, which are saved before the
                    // employee row is inserted.
                    employee.ID = ServiceLocator.Current.GetService<ISystemCountersService>().GetNextIDPerson(ProgramContext.Current.System.CurrentSystem.ID);
                    ServiceLocator.Current.GetService<ISystemCountersService>().UpdateSystemCounters();
                    ServiceLocator.Current.GetService<IEmployeesService>().CreateEmployee(employee);

                    // The overdue-notification check runs inside the scope, so its writes commit
                    // with the employee. It returns whether a new notification resulted.
                    bCreatedNotification = ServiceLocator.Current.GetService<Interfaces.IOverdueEmployeesNotificationsActions>().CheckForEmployeeCreated(employee);

                    transactionScope.Complete();
                }

                if (bCreatedNotification)
                {
                    MessageManager.Process<OverdueEmployeesNewNotificationsMessage>(new OverdueEmployeesNewNotificationsMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager[Strings.NewEmployeeCreatedWithSuccess]);
                LogManager.LogBusiness(new LogBusinessCreateEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), "Create Employee (Action)"));
                MessageManager.Send<EmployeeCreatedMessage>(new EmployeeCreatedMessage(employee));
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Strings.EmployeeNotSavedMessage]);
            }
        }

        /// <summary>
        /// Delete the specified Employee.
        /// </summary>
        /// <param name="employee">Employee.</param>
        public void DeleteEmployee(Person employee)
        {
            try
            {
                IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                // An IDUser of 0 means no linked user. Otherwise the linked user is loaded, and a
                // Supervisor blocks deletion before the user is even asked to confirm.
                if (employee.IDUser != 0)
                {
                    if (usersService.GetUserByID(employee.IDSystem, employee.IDUser).Role == UserRole.Supervisor)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[Strings.CannotDeleteSupervisorMessage]);
                        return;
                    }
                }

                // Any answer other than Yes cancels the deletion without further checks.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[Strings.EmployeeDeleteQuestion]) != MessageDialogButtonType.Yes)
                {
                    return;
                }

                // Inactive employees are refused only after confirmation, because this check comes
                // after the question.
                if (employee.Status == PersonStatus.Inactive)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Strings.EmployeeIsInactiveMessage]);
                    return;
                }

                if (employee.IDUser != 0)
                {
                    if (usersService.GetUserByID(employee.IDSystem, employee.IDUser).Status == UserStatus.Inactive)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager[Strings.ClearanceUserIsInactiveMessage]);
                        return;
                    }
                }

                // An employee still recorded as holding keys, looked up by employee ID, user ID
                // and system, cannot be deleted.
                if (ServiceLocator.Current.GetService<IKeysInPossessionListService>().HasKeysInPossession(employee.ID, employee.IDUser, employee.IDSystem))
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Strings.EmployeeHasKeysInPossession]);
                    return;
                }

                bool bDeleteNotification = false;
                bool deletedUser = false;
                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    // The employee deletion, the notification check and the deletion of the linked
                    // user share one transaction. The user is loaded again here rather than
                    // reusing the earlier lookups.
                    ServiceLocator.Current.GetService<IEmployeesService>().DeleteEmployee(employee);

                    bDeleteNotification = ServiceLocator.Current.GetService<Interfaces.IOverdueEmployeesNotificationsActions>().CheckForEmployeeDeleted(employee);

                    if (employee.IDUser != 0)
                    {
                        User user = usersService.GetUserByID(employee.IDSystem, employee.IDUser);
                        usersService.DeleteUser(user);
                        deletedUser = true;
                    }

                    transactionScope.Complete();
                }

                if (bDeleteNotification)
                {
                    MessageManager.Process<OverdueEmployeeNotificationDeletedMessage>(new OverdueEmployeeNotificationDeletedMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager[Strings.EmployeeDeletedWithSuccess]);

                // The users service is reset for the current system only when a linked user was
                // actually deleted, after the commit and the success dialog.
                if (deletedUser)
                {
                    usersService.Reset(ProgramContext.Current.System.CurrentSystem.ID);
                }

                // The log identity is generated from the in-memory object, which still holds its
                // data after the row has been deleted.
                LogManager.LogBusiness(new LogBusinessDeleteEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), "Employee Deleted (Action)"));
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Strings.EmployeeNotDeletedMessage]);
            }
        }

        /// <summary>
        /// Deactivate the specified Employee.
        /// </summary>
        /// <param name="employee">Employee.</param>
        public void DeactivateEmployee(Person employee)
        {
            // An already inactive employee is left alone silently, with no dialog and no log.
            if (employee.Status == PersonStatus.Inactive)
            {
                return;
            }

            // These checks sit before the try block, so a failure while loading the user
            // propagates to the caller instead of showing the error dialog.
            if (employee.IDUser != 0)
            {
                User user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(employee.IDSystem, employee.IDUser);

                if (user.Role == UserRole.Supervisor)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Strings.CannotDeactivateSupervisorMessage]);
                    return;
                }

                // A linked user that is still Active blocks deactivation. So any user reaching the
                // transaction is not in the Active state.
                if (user.Status == UserStatus.Active)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Strings.CannotDeactivateActiveClearanceUserMessage]);
                    return;
                }
            }

            // These hold what the catch needs to undo in-memory changes. UserStatus.None marks
            // that no user status was changed.
            User changedUser = null;
            bool bDelete_Notification = false;
            UserStatus changedUserStatus = UserStatus.None;

            try
            {
                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    // The status is changed on the caller's object before UpdateEmployee writes
                    // it. On failure, the catch sets it back to Active.
                    employee.Status = PersonStatus.Inactive;
                    ServiceLocator.Current.GetService<IEmployeesService>().UpdateEmployee(employee);

                    bDelete_Notification = ServiceLocator.Current.GetService<Interfaces.IOverdueEmployeesNotificationsActions>().CheckForEmployeeDeactivated(employee);

                    if (employee.IDUser != 0)
                    {
                        IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();
                        changedUser = usersService.GetUserByID(employee.IDSystem, employee.IDUser);
                        // The user's previous status is kept so the catch can restore it if a
                        // later step throws and the transaction is not completed.
                        changedUserStatus = changedUser.Status;
                        changedUser.Status = UserStatus.Inactive;
                        usersService.UpdateUser(changedUser);
                    }

                    transactionScope.Complete();
                }

                if (bDelete_Notification)
                {
                    MessageManager.Process<OverdueEmployeeNotificationDeletedMessage>(new OverdueEmployeeNotificationDeletedMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager[Strings.EmployeeDeactivatedWithSuccess]);

                // The deactivation is logged as an edit of a person with the Deactivate action.
                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), "Employee Deactivated (Action)", Managers.Logs.Types.LogBusinessEntityType.Visitor, Managers.Logs.Types.LogBusinessAction.Deactivate));
            }
            catch (Exception exception)
            {
                // The transaction was not completed, so the in-memory employee, and the user if
                // one was changed, are put back to their prior states to match the database.
                employee.Status = PersonStatus.Active;
                if (changedUser != null && changedUserStatus != UserStatus.None)
                {
                    changedUser.Status = changedUserStatus;
                }
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Strings.EmployeeNotSavedMessage]);
            }
        }

        /// <summary>
        /// Activate the specified Employee.
        /// </summary>
        /// <param name="employee">Employee.</param>
        public void ActivateEmployee(Person employee)
        {
            // Reactivating an active employee only writes a technical log entry; the user sees
            // nothing.
            if (employee.Status == PersonStatus.Active)
            {
                LogManager.LogTechnical("Employee is already Active");
                return;
            }

            bool bDelete_Notification = false;

            try
            {
                // The status is set inside the try but before the scope, so the catch can restore
                // Inactive whichever step fails.
                employee.Status = PersonStatus.Active;

                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    ServiceLocator.Current.GetService<IEmployeesService>().UpdateEmployee(employee);

                    // Despite the flag's name, a true result leads to the new-notifications
                    // message below, as on create.
                    bDelete_Notification = ServiceLocator.Current.GetService<Interfaces.IOverdueEmployeesNotificationsActions>().CheckForEmployeeActivated(employee);

                    transactionScope.Complete();
                }

                if (bDelete_Notification)
                {
                    MessageManager.Process<OverdueEmployeesNewNotificationsMessage>(new OverdueEmployeesNewNotificationsMessage());
                }

                MessageDialogManager.ShowInformation(LanguageManager[Strings.EmployeeActivatedWithSuccess]);

                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity(employee)), "Employee Activated (Action)", Managers.Logs.Types.LogBusinessEntityType.Visitor, Managers.Logs.Types.LogBusinessAction.Activate));
            }
            catch (Exception exception)
            {
                employee.Status = PersonStatus.Inactive;
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Strings.EmployeeNotSavedMessage]);
            }
        }

        /// <summary>
        /// This prefix is shared by both number-generation loops in CreateEmployee. With a counter
        /// value of 42 the number becomes "E42".
        /// </summary>
        private string GetPersonNumberBase()
        {
            return "E";
        }

        /// <summary>
        /// This builds the default employee for a new card: type Employee, Active, created now. ID
        /// and Number stay at their defaults, so CreateEmployee generates the number if the card
        /// leaves it empty.
        /// </summary>
        private Person GenerateBasicEmployee()
        {
            Person employee = new Person();

            employee.Type = PersonType.Employee;
            employee.Status = PersonStatus.Active;
            employee.CreationDateTime = DateTime.Now;
            // The cast reads the creation time set on the line above, so it is never null here.
            // The validity end date is derived from that moment by EmployeeValidityUtils.
            employee.EmployeeValidDateTime = new EmployeeValidityUtils().GetFinalEmployeeValidityDateTime((DateTime)employee.CreationDateTime);

            return employee;
        }

        #endregion Methods
    }
}
