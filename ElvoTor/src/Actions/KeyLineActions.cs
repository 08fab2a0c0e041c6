using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Keys;
using System;
using System.Transactions;
using ElvoTor.DataModel.Lists.KeyList;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Provides methods for managing and interacting with key lines, including creating, deleting, and displaying key
    /// line information within the application.
    /// </summary>
    /// <remarks>The KeyLineActions class encapsulates business logic related to key line operations,
    /// ensuring that required business rules, such as the absence of physical keys before deletion, are enforced.
    /// Errors are logged and reported to the user through message dialogs. This class derives from ActionsBase,
    /// inheriting common action handling behavior for application workflows.</remarks>
    public class KeyLineActions : ActionsBase, IKeyLineActions
    {
        public KeyLineActions()
        {

        }

        /// <summary>
        /// Displays the context menu for key line actions in the application interface.
        /// </summary>
        public void ShowContextMenu()
        {
            ViewContextMenuKeyLine viewContextMenu = ViewManager.ShowViewDialog<ViewContextMenuKeyLine>("key-line.context.menu");
        }

        /// <summary>
        /// Displays the card view for the currently selected key line in the application.
        /// </summary>
        public void ShowCard()
        {
            ViewKeyLineCard viewCard = ViewManager.ShowViewDialog<ViewKeyLineCard>("key-line.card");
        }

        /// <summary>
        /// Creates a new key line in the current system using the specified key line definition.
        /// </summary>
        /// <remarks>This method generates and assigns a unique identifier to the new key line, updates
        /// system counters, and creates its access rights. If an error occurs during key line creation, the
        /// exception is logged and an error dialog is displayed. Initially, access is not granted to any cylinders until
        /// explicitly programmed by the user.</remarks>
        /// <param name="keyLine">The key line definition to create. The IDSystem property is set to the current system.</param>
        public void CreateKeyLine(KeyLine keyLine)
        {
            try
            {
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    // Every key line created here is marked as manually created, whatever mode the
                    // caller set.
                    keyLine.CreationMode = KeyCreationMode.Manually;

                    // The caller's IDSystem is always overwritten with the current system, so the
                    // ID counter and the access record below use that system.
                    keyLine.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
                    // The next ID is drawn inside the transaction scope, together with the insert
                    // and the counter update.
                    int id = systemCountersService.GetNextIDKeyLine(keyLine.IDSystem);
                    keyLine.ID = id;
                    // The position is derived from the ID. For example, ID 7 gives position
                    // 100006.
                    keyLine.LinePosition = keyLine.ID + 99999;
                    IKeyLinesService keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                    keyLinesService.CreateKeyLine(keyLine);
                    // The counters are saved only after the key line insert has returned. If the
                    // insert throws, this update is never reached.
                    systemCountersService.UpdateSystemCounters();
                    IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                    // Not grant access to any cylinder until the user programm it.

                    Accesses accesses = accessesService.CreateAccesses(keyLine.IDSystem, AccessesKeyType.KeyLine, keyLine.ID);
                    // Complete is the last step. An exception before it leaves the scope
                    // uncompleted, so disposing it does not commit.
                    scope.Complete();
                }
                // The message, the business log and the success dialog run only after the scope is
                // disposed. If one of them throws, the catch shows the creation error even though
                // the scope was already completed.
                MessageManager.Send<KeyLineCreatedMessage>(new KeyLineCreatedMessage(keyLine));
                LogManager.LogBusiness(new LogBusinessCreateManuallyKeyMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    "Key Line", LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                            keyLine.Name, keyLine.Marking)));
                MessageDialogManager.ShowInformation(LanguageManager["#message-success-key-line-created"]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["#error-failed-create-key-line"]);
            }
        }

        /// <summary>
        /// Deletes the specified key line if it has no associated physical keys and if the user confirms the operation.
        /// </summary>
        /// <remarks>If the specified key line has one or more associated physical keys, the operation
        /// is not performed and a warning is displayed. The method prompts the user for confirmation before proceeding
        /// with deletion. Upon successful deletion, a message is displayed to indicate success. If an error occurs, it
        /// is logged and an error message is shown to the user.</remarks>
        /// <param name="keyLine">The key line item to delete. Must not be associated with any physical keys.</param>
        public void DeleteKeyLine(KeyListItemKeyLineAdapter keyLine)
        {
            // Key lines that still have mechanical keys are refused before the user is asked and
            // before any transaction is opened.
            if (keyLine.UnderlyingKeyLine.MechanicalKeyQty > 0)
            {
                MessageDialogManager.ShowWarning(LanguageManager["#warning-unable-delete-key-line-marking-associated-physical-keys"]);
                return;
            }
            // Any answer other than Yes cancels, and nothing is logged or changed.
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["#question-confirm-delete-key-line"]) != MessageDialogButtonType.Yes)
            {
                return;
            }
            try
            {
                // The key line, its access record and its pending cylinder changes are removed
                // inside one scope, so they are committed together or not at all.
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    IKeyLinesService keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                    keyLinesService.DeleteKeyLine(keyLine.UnderlyingKeyLine);
                    IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                    // The access record is found by the line's own system and ID, not by the
                    // current system. It is read after the key line delete, within the same scope.
                    accessesService.DeleteAccesses(accessesService.GetAccessesByID(keyLine.UnderlyingKeyLine.IDSystem, AccessesKeyType.KeyLine, keyLine.UnderlyingKeyLine.ID));
                    IEventActions eventsActions = ServiceLocator.Current.GetService<IEventActions>();
                    // This clears the pending cylinder changes that refer to this key line, so
                    // none remain for a line that no longer exists.
                    eventsActions.DeleteChangesInCylindersByKeyLines(keyLine.UnderlyingKeyLine);
                    scope.Complete();
                }
                // The adapter is sent in the message, not the underlying key line, and the log
                // below takes its name and marking from the adapter too.
                MessageManager.Send<KeyLineDeletedMessage>(new KeyLineDeletedMessage(keyLine));
                LogManager.LogBusiness(new LogBusinessDeleteManuallyKeyMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    "Key Line", LogBusinessEntityType.KeyLine, new LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                            keyLine.Name, keyLine.Marking)));
                MessageDialogManager.ShowInformation(LanguageManager["#message-success-key-line-deleted"]);
            }
            catch (Exception ex)
            {
                // Exceptions from the checks above this try are not caught here. Only failures
                // during deletion and the steps after it are logged and reported.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["#error-failed-delete-key-line"]);
            }
        }
    }
}
