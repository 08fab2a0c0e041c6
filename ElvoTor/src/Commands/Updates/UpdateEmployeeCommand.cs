/*
 * Saves an employee Person and re-evaluates its overdue notification inside one database
 * transaction. It then raises a notification message matching that evaluation, writes a business
 * log entry and broadcasts EmployeeUpdatedMessage. Because of the transaction, the employee update
 * and the notification change commit together or not at all.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Employees;
using ElvoTor.Managers.Notifications;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Employees;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Transactions;

namespace ElvoTor.Commands.Updates
{
    public class UpdateEmployeeCommand : CmdBase
    {
        // Methods
        public UpdateEmployeeCommand()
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
            // Declared outside the using block so the check's result is still available after the
            // scope is disposed.
            EntityUpdateNotificationResult entityUpdateNotificationResult = EntityUpdateNotificationResult.None;
            // If UpdateEmployee or CheckForEmployeeUpdated throws, Complete is never reached, and
            // disposing the scope rolls both changes back.
            using (TransactionScope scope = ServiceLocator.Current.GetService<IDatabaseManager>().GenerateTransactionScope())
            {
                ServiceLocator.Current.GetService<IEmployeesService>().UpdateEmployee((Person)x);
                entityUpdateNotificationResult = ServiceLocator.Current.GetService<IOverdueEmployeesNotificationsActions>().CheckForEmployeeUpdated((Person)x);
                // Complete only marks the scope. The commit happens when the scope is disposed at
                // the closing brace, so this must stay the last step inside it.
                scope.Complete();
            }
            // These run after the commit, so handlers see the saved state. A None result raises
            // neither message.
            if (entityUpdateNotificationResult == EntityUpdateNotificationResult.AddedNotification)
            {
                MessageManager.Process(new OverdueEmployeesNewNotificationsMessage());
            }
            if (entityUpdateNotificationResult == EntityUpdateNotificationResult.RemovedNotification)
            {
                MessageManager.Process(new OverdueEmployeeNotificationDeletedMessage());
            }
            // The logged entity is identified by the custom identity that
            // EmployeeCustomIDGenerator builds from the same Person. The log and the broadcast
            // come only after the transaction has finished.
            LogManager.LogBusiness(new LogBusinessUpdateEmployeeMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new EmployeeCustomIDGenerator().GenerateCustomIdentity((Person)x)), "<parameter>"));
            MessageManager.Send(new EmployeeUpdatedMessage((Person)x));
        }
        #endregion
    }
}
