/*
 * Carries out user-management actions started from the UI: opening user dialogs, activating,
 * deactivating and deleting users, setting passwords and finding the approver's CKey for the
 * current system. Each guarded action runs its checks in a fixed order, and a failed check shows a
 * localized message and returns without changing anything. Services are resolved from
 * ServiceLocator on each call. Successful changes are followed by a business log entry and a
 * confirmation message, while exceptions are logged and shown as error dialogs. Deletion puts the
 * user, configuration and employee updates in one transaction scope.
 */
#region [ GLOBAL USINGS ]

using System;
using System.Transactions;
using Telerik.Windows.Controls;
using ElvoTor.Utils.DependencyInjection;
using CLIQ = ElvoTor.CLIQ;
using DataModel = ElvoTor.DataModel;
using Parameters = ElvoTor.Parameters;
using Transceivers = ElvoTor.Transceivers;
using Security = ElvoTor.Utils.Security;
using Services = ElvoTor.Services;
using Localization = ElvoTor.Localization;
using Context = ElvoTor.Context;
using Logs = ElvoTor.Managers.Logs;
using UserTypes = ElvoTor.Types.User;

#endregion

namespace ElvoTor.Actions
{
    public class UserActions : Base.ActionsBase, Interfaces.IUserActions
    {
        #region [ CONSTRUCTORS ]

        public UserActions() : base()
        {
            
        }

        #endregion

        #region [ METHODS ]

        public void ShowContextMenu()
        {
            Views.Users.ViewContextMenuUser view = ViewManager.ShowViewDialog<Views.Users.ViewContextMenuUser>("ViewContextMenuUser");
        }

        public void ShowCard()
        {
            Views.Users.ViewUserCard view = ViewManager.ShowViewDialog<Views.Users.ViewUserCard>("ViewUserCard");
        }

        /// <summary>
        /// Each refusal below shows its message and returns before anything changes. An IDCKey of 0
        /// is what lets a user through the CKey check, and an already inactive user returns with no
        /// message at all.
        /// </summary>
        public void DeactivateUser (DataModel.User user)
        {
            // 2022.09.27 - Verifica que o usuário é supervisor para não permitir que outros níveis consigam desativar usuários
            if (Context.ProgramContext.Current.Authentication.AuthenticatedUser.Role != UserTypes.UserRole.Supervisor)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERPERMISSIONS_DEACTIVATEUSERERROR_SUPERVISORLEVELREQUIRED]);
                return;
            }

            // Don't allow the exclusion of an supervisor user
            if (user.Role == UserTypes.UserRole.Supervisor)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_NOTALLOWTODEACTIVATESUPERVISOR]);
                return;
            }

            // Don't allow deactivate a user with CKey under his responsability
            if (user.IDCKey != 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_NOTALLOWTODEACTIVATEUSERBECAUSECKEY]);
                return;
            }

            // 2022.09.27 - Caso o usuário já esteja desativado, não há motivo para desativar novamente
            //              mesmo porque ao excutar daria erro de concorrência que não faria sentido
            if (user.Status == UserTypes.UserStatus.Inactive)
                return;

            try
            {
                // Status is changed on the passed object before saving so that UpdateUser stores
                // the new value; the catch block sets it back to Active so the caller's object
                // does not keep Inactive after a failed save.
                user.Status = UserTypes.UserStatus.Inactive;

                ServiceLocator.Current.GetService<Services.Interfaces.IUsersService>().UpdateUser(user);

                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_USERDEACTIVATESUCCESSFUL]);

                LogManager.LogBusiness(new Logs.LogBusinessMessages.Persons.LogBusinessEditPersonMessage(
                    LogManager.GetCurrentUserInformation(),
                    new Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(
                    new Logs.Generators.CustomIdentity.UserCustomIDGenerator().GenerateCustomIdentity(user)),
                    Localization.Resource.USERACTIONS_USERDEACTIVATESUCCESSFUL,
                    Logs.Types.LogBusinessEntityType.User,
                    Logs.Types.LogBusinessAction.Deactivate));
            }
            catch (Exception exception)
            {
                user.Status = UserTypes.UserStatus.Active;
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ERROR_DEACTIVATEDCLIQUSER]);
            }
        }

        /// <summary>
        /// Checks that the signed-in user is a supervisor and the target is not. It then loads the
        /// linked employee by IDSystem and IDEmployee and refuses when that person is inactive, so
        /// this path never activates a user whose employee is inactive. An already active user
        /// returns silently.
        /// </summary>
        public void ActivateUser(DataModel.User user)
        {
            // 2022.09.27 - Verifica que o usuário é supervisor para não permitir que outros níveis consigam Ativar usuários
            if (Context.ProgramContext.Current.Authentication.AuthenticatedUser.Role != UserTypes.UserRole.Supervisor)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERPERMISSIONS_DEACTIVATEUSERERROR_SUPERVISORLEVELREQUIRED]);
                return;
            }

            // Don't allow activate a supervisor user
            if (user.Role == UserTypes.UserRole.Supervisor)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_NOTALLOWTODEACTIVATESUPERVISOR]);
                return;
            }

            // Don't allow activate CLIQ User not active employee
            Services.Interfaces.IEmployeesService employeesService = ServiceLocator.Current.GetService<Services.Interfaces.IEmployeesService>();

            // The employee lookup is outside the try block, so an exception from GetEmployeeByID
            // reaches the caller instead of the error dialog.
            DataModel.Person person = employeesService.GetEmployeeByID(user.IDSystem, user.IDEmployee);

            if (person.Status == DataModel.SubModel.Person.PersonStatus.Inactive)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_NOTPOSSIBLETOACTIVATEBECAUSEEMPLOYEEISINACTIVE]);
                return;
            }

            // Caso o usuário já esteja Ativo, não há motivo para Activar novamente
            //              mesmo porque ao excutar daria erro de concorrência que não faria sentido
            if (user.Status == UserTypes.UserStatus.Active)
                return;

            try
            {
                user.Status = UserTypes.UserStatus.Active;

                ServiceLocator.Current.GetService<Services.Interfaces.IUsersService>().UpdateUser(user);

                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_USERACTIVATESUCCESSFUL]);

                // This log entry records the action as Activate.
                LogManager.LogBusiness(new Logs.LogBusinessMessages.Persons.LogBusinessEditPersonMessage(
                    LogManager.GetCurrentUserInformation(),
                    new Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(
                    new Logs.Generators.CustomIdentity.UserCustomIDGenerator().GenerateCustomIdentity(user)),
                    Localization.Resource.USERACTIONS_USERACTIVATESUCCESSFUL,
                    Logs.Types.LogBusinessEntityType.User,
                    Logs.Types.LogBusinessAction.Activate));
            }
            catch (Exception exception)
            {
                // Mirrors DeactivateUser: the in-memory status is set back to Inactive when the
                // save or logging fails.
                user.Status = UserTypes.UserStatus.Inactive;
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ERROR_ACTIVATEDCLIQUSER]);
            }
        }

        /// <summary>
        /// Follows the current system's approver user to that user's CKey and returns the key only
        /// when it exists and is HandedOut or Locked. Each missing link shows its own message and
        /// returns null: no approver, IDCKey 0, no key record, or any other status. Exceptions are
        /// logged, shown and also end in null, so null alone does not tell the cause.
        /// </summary>
        public DataModel.CKey GetApproverCKey()
        {
            try
            {
                DataModel.User approverUserForCurrentSystem = ServiceLocator.Current.GetService<Services.Interfaces.IUsersService>().GetApproverUser(Context.ProgramContext.Current.System.CurrentSystem.ID);

                if (approverUserForCurrentSystem == null)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_FORTHISSYSTEM_THEREISNOAPPROVERUSER]);
                    return null;
                }
                // Written only once an approver was found; the no-approver path returns before it.
                LogManager.LogTechnical("Service - GetApproverUser");

                if (approverUserForCurrentSystem.IDCKey == 0)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_ABOUTAPPROVERUSERTHEREISNOCKEY]);
                    return null;
                }

                int idApproverUID = approverUserForCurrentSystem.IDCKey;

                // The key is looked up in the approver's own IDSystem with IDCKey as its ID; the
                // current system ID was used only to find the approver.
                DataModel.CKey cKey = ServiceLocator.Current.GetService<Services.Interfaces.ICKeysService>().GetCKeyByID(approverUserForCurrentSystem.IDSystem, idApproverUID);

                if (cKey == null)
                {
                    MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ABOUTAPPROVERUSERCLIQERROR1]);
                    return null;
                }

                if (cKey.Status != Types.CKeys.CKeyStatus.HandedOut &&
                    cKey.Status != Types.CKeys.CKeyStatus.Locked)
                {
                    MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ABOUTAPPROVERUSSERCLIQERROR2]);
                    return null;
                }

                return cKey;
            }
            catch (System.Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ERROR_APPROVERUSER]);
                return null;
            }
        }

        /// <summary>
        /// True when the current system has an approver user. Unlike GetApproverCKey, it shows
        /// nothing when there is none, but an exception still shows an error dialog and returns
        /// false, the same value as having no approver.
        /// </summary>
        public bool IsThereApproverUserForThisSystem()
        {
            try
            {
                DataModel.User approverUserForCurrentSystem = ServiceLocator.Current.GetService<Services.Interfaces.IUsersService>().GetApproverUser(Context.ProgramContext.Current.System.CurrentSystem.ID);

                if (approverUserForCurrentSystem == null)
                {
                    return false;
                }
                return true;
            }
            catch (System.Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ERROR_APPROVERUSER]);
                return false;
            }
        }

        /// <summary>
        /// Only the supervisor-target check runs before the confirmation question. The inactive,
        /// signed-in role and CKey checks come after it, so a refused request has already been
        /// confirmed with Yes.
        /// </summary>
        public void DeleteUser(DataModel.User user)
        {
            // Don't allow the exclusion of an supervisor user
            if (user.Role == UserTypes.UserRole.Supervisor)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_NOTALLOWTODELETESUPERVISOR]);
                return;
            }
            
            // Confirm operation
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[Localization.Resource.USERACTIONS_CONFIRMUSERDELETION]) != Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                return;

            // 2022.09.27 - Verifica que caso o usuário já esteja desativo, apresenta mensagem ao usuário informando que já está desativo e não faz a desativação de novo.
            if (user.Status == UserTypes.UserStatus.Inactive)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_DELETEUSERERROR_USERISDEACTIVATED]);
                return;
            }

            // 2022.09.27 - Verifica se o usuário atualmente logado é supervisor, só usuários desse nivel devem efetuar deleção de usuários
            if (Context.ProgramContext.Current.Authentication.AuthenticatedUser.Role != UserTypes.UserRole.Supervisor)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERPERMISSIONS_DELETEUSERERROR_SUPERVISORLEVELREQUIRED]);
                return;
            }

            // Don't allow delete a user with CKey under his responsability
            if (user.IDCKey != 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_NOTALLOWTODELETEUSERBECAUSECKEY]);
                return;
            }

            // Fetched before the try block, so a lookup exception is not caught here; the employee
            // is needed inside the transaction to clear its IDUser link.
            Services.Interfaces.IEmployeesService employeeService = ServiceLocator.Current.GetService<Services.Interfaces.IEmployeesService>();
            DataModel.Person employee = employeeService.GetEmployeeByID(user.IDSystem, user.IDEmployee);

            // 2022.09.29 - Modificado o bloco de exclusão de usuário e funcionário associado a usar a mesma conexão e a mesma
            //              transacção para ambas as operações, pois assim ambas serão afectadas e poderá faser um rollback.
            try
            {
                // All four steps share one TransactionScope. If any step throws, Complete is not
                // reached, and disposing the scope rolls back the user deletion, the configuration
                // deletion and the employee update together.
                using (TransactionScope txScope = DatabaseManager.GenerateTransactionScope())
			    {
                    ServiceLocator.Current.GetService<Services.Interfaces.IUsersService>().DeleteUser(user);

                    ServiceLocator.Current.GetService<Actions.Interfaces.IUserConfigurationActions>().DeleteUserConfiguration(user.IDSystem, user.ID);

                    // Setting IDUser to 0 detaches the employee from the deleted user before the
                    // employee is saved.
                    employee.IDUser = 0;

                    employeeService.UpdateEmployee(employee);
                
                    txScope.Complete();
			    }

                // Logging and the success message come after the scope is disposed, so they run
                // only when the transaction completed without an exception.
                LogManager.LogBusiness(new Logs.LogBusinessMessages.Persons.LogBusinessDeletePersonMessage(
                    LogManager.GetCurrentUserInformation(),
                    new Logs.LogBusinessDataModel.LogBusinessCustomEntityIDInformation(
                    new Logs.Generators.CustomIdentity.UserCustomIDGenerator().GenerateCustomIdentity(user)),
                    Localization.Resource.USERACTIONS_USERDELETESUCCESSFUL,
                    Logs.Types.LogBusinessEntityType.User,
                    Logs.Types.LogBusinessAction.Delete));

                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.USERACTIONS_USERDELETESUCCESSFUL]);
            }
            catch (Exception exception)
            {
                // Reached when any step failed, after the transaction has been rolled back; the
                // users service is then reset for the user's system.
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ERROR_DELETEDCLIQUSER]);
                
                // (2022.10.04) Foi testado e esse restart de IDENTITY_INSERT funciona no sql server 2014 e 2019
                ServiceLocator.Current.GetService<Services.Interfaces.IUsersService>().Reset(user.IDSystem);
            }
        }

        public void ShowSetPassword()
        {
            Views.Users.ViewSetPassword view = ViewManager.ShowViewDialog<Views.Users.ViewSetPassword>("ViewSetPassword");
        }

        public void ShowSetUserRights()
        {
            Views.Users.ViewSetUserRights view = ViewManager.ShowViewDialog<Views.Users.ViewSetUserRights>("ViewSetUserRights");
        }

        /// <summary>
        /// Hashes the new password with BCrypt and passes only the hash, wrapped in a new
        /// ProtectedString, to IUsersTransceiver. For a supervisor, SupervisorPasswordFileManager
        /// also receives the new password as given, not the hash. Returns true after the success
        /// message; an exception from hashing, storing or the supervisor step is logged, shown and
        /// returns false.
        /// </summary>
        public bool SetUserPassword (DataModel.User user, Security.ProtectedString newPassword)
        {
            try
            {
                // BCrypt.HashPassword generates a salt and embeds it in the result, so the same
                // password gives a different hash each time; checking must go through BCrypt
                // verification rather than string comparison.
                Security.ProtectedString passwordAsHash = new Security.ProtectedString(BCrypt.Net.BCrypt.HashPassword(newPassword.GetData()));

                ServiceLocator.Current.GetService<Transceivers.Interfaces.IUsersTransceiver>().SetUserPassword(user, passwordAsHash);

                if (user.Role == UserTypes.UserRole.Supervisor)
                {
                    Utils.Users.SupervisorPasswordFileManager supervisorPasswordManager = new Utils.Users.SupervisorPasswordFileManager();
                    supervisorPasswordManager.ChangeSupervisorPassword(user, newPassword);
                }

                MessageDialogManager.ShowInformation(LanguageManager[Localization.Resource.ACTIONUSERS_PASSWORDCHANGEDSUCCESSFULLY]);

                return true;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception);
                MessageDialogManager.ShowError(LanguageManager[Localization.Resource.USERACTIONS_ERROR_PASSWORD]);
                return false;
            }
        }

        #endregion
    }
}
