/*
 * Manages visitors, which are Person records of visitor type, by opening their dialogs and by
 * creating, deleting, activating and deactivating them. Each change pairs a visitor service write
 * with an overdue-visitor notification check inside one transaction scope. After the scope
 * commits, a notification message is processed only if that check returned true. A success dialog
 * and a business log entry follow. Any exception is logged and turned into a generic error dialog.
 * Activation and deactivation change the status on the passed object and set it back if something
 * throws.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Persons;
using ElvoTor.Managers.Logs.LogBusinessMessages.Visitors;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.Notifications;
using ElvoTor.Messages.Visitors;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Persons;
using System;
using System.Transactions;
using ActionsInterface = ElvoTor.Actions.Interfaces.IVisitorActions;
using SubModelPerson = ElvoTor.DataModel.SubModel.Person;

namespace ElvoTor.Actions
{
    public class VisitorActions : ActionsBase, ActionsInterface
    {
        #region PUBLIC METHODS
        public void ShowContextMenu()
        {
            ViewContextMenuVisitor viewContextMenuVisitor = ViewManager.ShowViewDialog<ViewContextMenuVisitor>("view_persons_persons_contextmenu_title");
        }

        #region Card
        public void ShowCard()
        {
            // No visitor parameter is added here, unlike ShowNewCard.
            ViewVisitorCard viewVisitorCard = ViewManager.ShowViewDialog<ViewVisitorCard>("view_persons_persons_visitor_title");
        }
        public void ShowNewCard()
        {
            // The card view receives a fresh active visitor through the parameter manager before
            // it opens.
            ParameterManager.AddParameter(new ShowNewVisitorCardParameter(GetDefaultVisitor()));
            ViewVisitorCard viewVisitorCard = ViewManager.ShowViewDialog<ViewVisitorCard>("view_persons_persons_visitor_title");
        }
        #endregion

        #region Visitor
        //Create
        public void CreateVisitor(Person visitor)
        {
            // The whole flow sits in one try, so a failure in the transaction, the dialogs or the
            // logging ends in the same error dialog.
            try
            {
                // The check result is captured inside the scope but acted on only after the scope
                // completes.
                bool notificationsResult = false;
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    //If not number specified, generate it and save it afterwards
                    if (string.IsNullOrEmpty(visitor.Number))
                    {
                        ICountersService countersService = ServiceLocator.Current.GetService<ICountersService>();
                        visitor.Number = GetVisitorNumberPrefix() + countersService.GetNextVisitorNumber();

                        //Check if is generated number is not present in db
                        while (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, visitor.Number, visitor.ID))
                        {
                            visitor.Number = GetVisitorNumberPrefix() + countersService.GetNextVisitorNumber();
                        }
                        // The counters are saved once, after the loop, within the same transaction
                        // scope as the visitor.
                        countersService.UpdateCounters();
                    }
                    visitor.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    // The ID comes from a per-system counter, and the system counters are saved
                    // right after so the next person gets a new ID.
                    visitor.ID = ServiceLocator.Current.GetService<ISystemCountersService>().GetNextIDPerson(ProgramContext.Current.System.CurrentSystem.ID);
                    ServiceLocator.Current.GetService<ISystemCountersService>().UpdateSystemCounters();

                    ServiceLocator.Current.GetService<IVisitorsService>().CreateVisitor(visitor);
                    // The notification check runs in the same scope as the insert, and its result
                    // decides the message sent after commit.
                    notificationsResult = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorCreated(visitor);

                    scope.Complete();
                }

                // The new-notifications message is processed only when the check reported a
                // change.
                if (notificationsResult) MessageManager.Process(new OverdueVisitorsNewNotificationsMessage());

                MessageDialogManager.ShowInformation(LanguageManager["acquisition_acq.persons.message.visitors.message.visitoraddok"]);

                // The business log identifies the visitor by the custom identity built from the
                // saved visitor.
                LogManager.LogBusiness(new LogBusinessCreateVisitorMessage(LogManager.GetCurrentUserInformation(),
                            new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)), ""));
                // Only creation sends a visitor message, and it is the last step, reached only
                // when nothing before it threw.
                MessageManager.Send(new VisitorCreatedMessage(visitor));
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);

                MessageDialogManager.ShowError(LanguageManager["acquisition_acq.persons.message.visitors.message.addthwoarw"]);
            }
        }

        //Delete
        public void DeleteVisitor(Person visitor)
        {
            try
            {
                // The confirmation comes first, so the status and key checks below can still stop
                // the delete after a Yes.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["acquisition_acq.persons.message.visitors.delete.confirmation"]) != MessageDialogButtonType.Yes) return;

                // Inactive visitors are refused with an information dialog, and nothing is
                // deleted.
                if (visitor.Status == SubModelPerson.PersonStatus.Inactive)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["acquisition_acq.system_setting_general_organization_system_visitors_delete"]);
                    return;
                }
                // A visitor is refused while the keys-in-possession service reports keys held by
                // them in their system.
                if (ServiceLocator.Current.GetService<IKeysInPossessionListService>().HasKeysInPossession(visitor.ID, 0, visitor.IDSystem))
                {
                    MessageDialogManager.ShowInformation(LanguageManager["acquisition_acq.system_setting_general_organization_system_visitors_delete_error_kinpl"]);
                    return;
                }
                bool notificationsResult = false;
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    ServiceLocator.Current.GetService<IVisitorsService>().DeleteVisitor(visitor);
                    // The notification check shares the delete's scope, so both are committed
                    // together.
                    notificationsResult = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorDeleted(visitor);

                    scope.Complete();
                }

                // Deletion and deactivation both process the notification-deleted message, while
                // creation and activation process the new-notifications one.
                if (notificationsResult) MessageManager.Process(new OverdueVisitorNotificationDeletedMessage());

                MessageDialogManager.ShowInformation(LanguageManager["acquisition_acq.persons.message.visitors.delete.ok"]);

                LogManager.LogBusiness(new LogBusinessDeleteVisitorMessage(LogManager.GetCurrentUserInformation(),
                            new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)), ""));
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["acquisition_acq.persons.message.visitors.message.deletethwoarw"]);
            }
        }

        public void ActivateVisitor(Person visitor)
        {
            // An already active visitor returns without any dialog or log entry.
            if (visitor.Status == SubModelPerson.PersonStatus.Active) return;

            try
            {
                bool notificationsResult = false;
                // The status is set on the passed object before the save, and the catch sets it
                // back to Inactive.
                visitor.Status = SubModelPerson.PersonStatus.Active;
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor(visitor);
                    notificationsResult = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorActivated(visitor);

                    scope.Complete();
                }

                if (notificationsResult) MessageManager.Process(new OverdueVisitorsNewNotificationsMessage());

                MessageDialogManager.ShowInformation(LanguageManager["cm.operateperson.activation.ok"]);

                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(),
                            new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)), "", LogBusinessEntityType.Visitor, LogBusinessAction.Activate));
            }
            catch (Exception ex)
            {
                visitor.Status = SubModelPerson.PersonStatus.Inactive;
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["acquisition_acq.persons.message.visitors.message.saveenthwoarw"]);
            }
        }

        public void DeactivateVisitor(Person visitor)
        {
            if (visitor.Status == SubModelPerson.PersonStatus.Inactive) return;

            bool notificationsResult = false;
            try
            {
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    // Here the status changes inside the scope, and the catch restores Active.
                    visitor.Status = SubModelPerson.PersonStatus.Inactive;
                    ServiceLocator.Current.GetService<IVisitorsService>().UpdateVisitor(visitor);
                    notificationsResult = ServiceLocator.Current.GetService<IOverdueVisitorsNotificationsActions>().CheckForVisitorDeactivated(visitor);

                    scope.Complete();
                }

                if (notificationsResult) MessageManager.Process(new OverdueVisitorNotificationDeletedMessage());

                MessageDialogManager.ShowInformation(LanguageManager["cm.operateperson.deactivation.ok"]);

                // Activation and deactivation share the edit-person log message and differ only in
                // the LogBusinessAction value.
                LogManager.LogBusiness(new LogBusinessEditPersonMessage(LogManager.GetCurrentUserInformation(),
                            new LogBusinessCustomEntityIDInformation(new VisitorCustomIDGenerator().GenerateCustomIdentity(visitor)), "", LogBusinessEntityType.Visitor, LogBusinessAction.Deactivate));
            }
            catch (Exception ex)
            {
                visitor.Status = SubModelPerson.PersonStatus.Active;
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["acquisition_acq.persons.message.visitors.message.saveenthwoarw"]);
            }
        }
        #endregion
        #endregion

        #region AUX METHODS
        private string GetVisitorNumberPrefix()
        {
            // The prefix is joined to the counter value when CreateVisitor generates a number.
            return "V";
        }

        private Person GetDefaultVisitor()
        {
            // A new card starts as an active visitor-type person.
            Person visitor = new Person()
            {
                Type = SubModelPerson.PersonType.Visitor,
                Status = SubModelPerson.PersonStatus.Active
            };
            visitor.CreationDateTime = DateTime.Now;
            // The visit start is copied from the creation time, so the two values are the same;
            // Value cannot fail because the creation time was set on the line above.
            visitor.VisitorInDateTime = visitor.CreationDateTime.Value;
            return visitor;
        }
        #endregion

    }
}
