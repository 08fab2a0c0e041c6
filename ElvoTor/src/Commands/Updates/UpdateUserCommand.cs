/*
 * Saves a User through IUsersService, updates the supervisor name file when the user is a
 * supervisor, then logs the change and broadcasts UserUpdatedMessage.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Persons;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Users;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Users;
using System;

namespace ElvoTor.Commands.Updates
{
    public class UpdateUserCommand : CmdBase
    {
        // Methods
        public UpdateUserCommand()
        {
            this._CanExecuteMethod = new Predicate<object>(this.CanExecute);
            this._ExecuteMethod = new Action<object>(this.Execute);
        }

        #region Methods
        private bool CanExecute(object x)
        {
            return true;
        }

        private void Execute(object x)
        {
            // The database update comes first. If the supervisor file change below throws, the
            // user is already saved but no log or message follows.
            ServiceLocator.Current.GetService<IUsersService>().UpdateUser((User)x);
            User userToUpdate = (User)x;
            // Only the Supervisor role touches SupervisorPasswordFileManager; any other role skips
            // straight to logging.
            if (userToUpdate.Role == ElvoTor.Types.User.UserRole.Supervisor)
            {
                new SupervisorPasswordFileManager().ChangeSupervisorName(userToUpdate);
            }
            // The logged entity is identified by the custom identity UserCustomIDGenerator builds
            // from the user.
            LogManager.LogBusiness(new LogBusinessUpdatePersonMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new UserCustomIDGenerator().GenerateCustomIdentity((User)x)), "<parameter>", LogBusinessEntityType.User, LogBusinessAction.Update));
            MessageManager.Send(new UserUpdatedMessage((User)x));
        }
        #endregion
    }
}
