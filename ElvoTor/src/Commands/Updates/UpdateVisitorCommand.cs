/*
 * Saves a visitor Person and re-checks its overdue notification in a single database transaction.
 * It then raises the matching notification message, writes a business log entry and broadcasts
 * VisitorUpdatedMessage. The visitor update and the notification change are committed together, or
 * neither is.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Visitors;
using ElvoTor.Managers.Notifications;
using ElvoTor.Managers.Views.Commands.Base;
using ElvoTor.Messages.Notifications;
using ElvoTor.Messages.Visitors;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Transactions;

namespace ElvoTor.Commands.Updates
{
    public class UpdateVisitorCommand : CmdBase
    {
        // Methods
        public UpdateVisitorCommand()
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
            // Kept outside the using block so the result outlives the disposed scope.
            EntityUpdateNotificationResult entityUpdateNotificationResult = EntityUpdateNotificationResult.None;
            // An exception from UpdateVisitor or CheckForVisitorUpdated skips Complete, so
            // disposal rolls back both changes.
            using (TransactionScope transactionScope = ServiceLocator.Current.GetService<IDatabaseManager>().GenerateTransactionScope())
            {
                ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor((Person)x);
                entityUpdateNotificationResult = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorUpdated((Person)x);
                // The actual commit occurs on disposal at the closing brace; this call must come
                // after both database steps.
                transactionScope.Complete();
            }
            // These run only after the commit. A None result produces no notification message.
            if (entityUpdateNotificationResult == EntityUpdateNotificationResult.AddedNotification)
            {
                MessageManager.Process(new OverdueVisitorsNewNotificationsMessage());
            }
            if (entityUpdateNotificationResult == EntityUpdateNotificationResult.RemovedNotification)
            {
                MessageManager.Process(new OverdueVisitorNotificationDeletedMessage());
            }
            // The visitor is identified in the log by the custom identity VisitorCustomIDGenerator
            // derives from the same Person. The broadcast follows the log entry.
            LogManager.LogBusiness(new LogBusinessUpdateVisitorMessage(LogManager.GetCurrentUserInformation(), new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity((Person)x)), "<parameter>"));
            MessageManager.Send(new VisitorUpdatedMessage((Person)x));
        }
        #endregion
    }
}
