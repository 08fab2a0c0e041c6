/*
 * Carries out user-driven operations on mechanical keys: opening their dialogs, creating one or
 * many keys, updating, deleting, setting a key to broken, lost or back in the system, and listing
 * the cylinders a key's key line can open. Most operations follow the same path: confirm or
 * collect input through a modal dialog whose result comes back through ParameterManager, do the
 * database work inside a scope from GenerateTransactionScope, then send a message, write a
 * business log and show a result dialog. Every key creation or deletion also adjusts the owning
 * key line's MechanicalKeyQty so it follows the number of keys on that line. Each operation that
 * changes data catches its exceptions, logs them and reports them by dialog instead of rethrowing,
 * except the bulk-creation worker, which hands them to the progress view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.Actions.Base;
using ElvoTor.Context;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.UIModel.PersonKeyCylinder;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Keys;
using ElvoTor.Messages.Notifications;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel.Lists.KeyList;

namespace ElvoTor.Actions;

/// <summary>
/// Services are resolved per call through ServiceLocator.Current rather than kept in fields, so the
/// class holds no state of its own between calls.
/// </summary>
public class MechanicalKeyActions : ActionsBase, IMechanicalKeyActions
{
    // *************************************************************
    //     CONSTRUCTORS
    // *************************************************************
    #region Constructors

    public MechanicalKeyActions()
    {
    }

    #endregion

    #region Views

    public void ShowContextMenu()
    {
        // The dialog's return value is discarded; nothing in this method reads what the user
        // chose.
        _ = ViewManager.ShowViewDialog<ViewContextMenuMechanicalKey>(LibSys.StringTable.TitleOptions);
    }

    /// <summary>
    /// Unlike ShowEventLogsCard, no parameter is queued before this card is opened.
    /// </summary>
    public void ShowCard()
    {
        // Show the MechanicalKey card
        _ = ViewManager.ShowViewDialog<ViewMechanicalKeyCard>(LibSys.StringTable.TitleKeyCard);
    }

    public void ShowEventLogsCard(DataModel.MechanicalKey MechanicalKey)
    {
        // The key is queued in ParameterManager before the dialog opens, the same hand-off this
        // class uses to pass data to and from dialogs; the event log view is shown with the key
        // card title.
        ParameterManager.AddParameter(new ElvoTor.Parameters.Events.ShowEventLogsParameter(MechanicalKey));

        // Show the View
        _ = ViewManager.ShowViewDialog<ElvoTor.Views.Events.ViewEventLogs>(LibSys.StringTable.TitleKeyCard);
    }


    #endregion

    #region Operations

    /// <summary>
    /// Saves one manually created key: the key line counter, the new ID, the key row, the system
    /// counters and a creation event are written inside one transaction scope, and the UI message,
    /// business log and success dialog follow only after that scope is left. Any exception is
    /// logged and shown as an error dialog, so callers never see it.
    /// </summary>
    public void CreateMechanicalKey(DataModel.MechanicalKey mechanicalKey)
    {
        try
        {
            var keyLinesService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IKeyLinesService>();

            // The key line is read before the scope opens, using the IDSystem the caller set on
            // the key; the key's IDSystem is replaced with the current system's ID only
            // afterwards.
            DataModel.KeyLine keyLine = keyLinesService.GetKeyLineByID(mechanicalKey.IDSystem, mechanicalKey.IDKeyLine);

            using (var transactionscope = DatabaseManager.GenerateTransactionScope())
            {
                // These three fields are set whatever the caller passed in: creation mode
                // Manually, the current system, and InStock status.
                mechanicalKey.CreationMode = KeyCreationMode.Manually;
                mechanicalKey.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                mechanicalKey.Status = KeyStatus.InStock;

                // Increase the MechanicalKeyQty of the corresponding keyline
                keyLine.MechanicalKeyQty++;
                // The incremented count, for example 4 becoming 5, is written back at once so the
                // key line and the new key belong to the same transaction.
                keyLinesService.UpdateKeyLine(keyLine);

                var systemCountersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ISystemCountersService>();
                // The ID is drawn from the per-system counter inside the scope;
                // UpdateSystemCounters is called further down, after the key is created and within
                // the same scope.
                mechanicalKey.ID = systemCountersService.GetNextIDMechanicalKey(mechanicalKey.IDSystem);

                // Create the mechanical key
                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().CreateMechanicalKey(mechanicalKey);

                systemCountersService.UpdateSystemCounters();

                // We have to generate a event log
                var evenActions = ServiceLocator.Current.GetService<IEventActions>();
                // The event is stamped with the local time and the authenticated user's key, and
                // belongs to the same scope as the key it describes.
                evenActions.GenerateMechanicalKeyImportCreationEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey);

                // Complete is reached only when every step above ran without throwing; an
                // exception skips it and goes straight to the catch.
                transactionscope.Complete();
            }

            // Send message
            MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyCreatedMessage(mechanicalKey));

            // Generate the Manager Log
            LogManager.LogBusiness(new ElvoTor.Managers.Logs.LogBusinessMessages.Keys.LogBusinessCreateManuallyKeyMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "Mechanischer Schlüssel erstellen", ElvoTor.Managers.Logs.Types.LogBusinessEntityType.MechanicalKey, new ElvoTor.Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber, mechanicalKey.Name, mechanicalKey.Marking)));

            // Success is announced only after the message and the business log, both of which run
            // outside the transaction scope.
            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.ErrorTheMechanicalKeyHaveBeenCreated_Key]);
        }
        catch (Exception e)
        {
            // The exception is logged and swallowed; the user sees a creation error and callers
            // get no signal of failure.
            LogManager.LogException(e);

            MessageDialogManager.ShowError(LanguageManager[LibSys.StringTable.ErrorCreatingMechanicalKey_Key]);
        }
    }

    /// <summary>
    /// Saves edits to a key and, when a manually created key has moved to another key line, shifts
    /// one unit of MechanicalKeyQty from the old line to the new one. Imported keys, and keys the
    /// service still reports on their current key line, are only updated and announced.
    /// </summary>
    public void UpdateMechanicalKey(DataModel.MechanicalKey mechanicalKey)
    {
        try
        {

            // Imported keys skip the key line check entirely; only their data is saved.
            if (mechanicalKey.CreationMode == KeyCreationMode.Imported)
            {
                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);
                MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyUpdatedMessage(mechanicalKey));
            }
            else
            {
                var mechanicalKeysService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>();

                // A positive answer for the IDKeyLine the key now carries is treated as no change
                // of key line, so no counts are touched.
                if (mechanicalKeysService.WasMechanicalAssignedToKeyLine(mechanicalKey.IDSystem, mechanicalKey.ID, mechanicalKey.IDKeyLine))
                {
                    mechanicalKeysService.UpdateMechanicalKey(mechanicalKey);
                    MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyUpdatedMessage(mechanicalKey));
                }
                else
                {
                    var keyLinesService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IKeyLinesService>();
                    var databaseManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Database.Interfaces.IDatabaseManager>();

                    // The key is saved before the previous key line is looked up, and outside the
                    // scope opened below.
                    mechanicalKeysService.UpdateMechanicalKey(mechanicalKey);

                    // The previous key line ID comes from the service rather than from the key
                    // object, whose IDKeyLine already holds the new line.
                    int previousAssignedKeyLineID = mechanicalKeysService.GetPreviousAssignedKeyLine(mechanicalKey);
                    DataModel.KeyLine previousKeyLine = keyLinesService.GetKeyLineByID(mechanicalKey.IDSystem, previousAssignedKeyLineID);
                    DataModel.KeyLine newKeyLine = keyLinesService.GetKeyLineByID(mechanicalKey.IDSystem, mechanicalKey.IDKeyLine);

                    using (var transactionscope = databaseManager.GenerateTransactionScope())
                    {
                        // One unit moves between lines: with the old line at 4 and the new one at
                        // 2, both end at 3, so the total across lines is unchanged.
                        previousKeyLine.MechanicalKeyQty--;
                        newKeyLine.MechanicalKeyQty++;

                        // The parent change and both counter updates share one scope, so the move
                        // and the counts are saved together.
                        mechanicalKeysService.ChangeParentKeyLine(mechanicalKey.IDSystem, mechanicalKey, previousKeyLine.ID, newKeyLine.ID);
                        keyLinesService.UpdateKeyLine(previousKeyLine);
                        keyLinesService.UpdateKeyLine(newKeyLine);

                        // Complete is called before the notifications below, which still run
                        // inside the using block but after the transactional work has been marked
                        // done.
                        transactionscope.Complete();

                        // Both key line IDs are queued as a parameter, and the lockchart message
                        // carries the same old and new pair.
                        ParameterManager.AddParameter(new ElvoTor.Parameters.Keys.MechanicalKeyChangedFromKeyLineParameter(previousKeyLine.ID, newKeyLine.ID));
                        MessageManager.Process(new ElvoTor.Messages.Lockchart.MechanicalKeyUpdatedForLockchartMessage(mechanicalKey, previousKeyLine.ID, newKeyLine.ID));

                        MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyUpdatedMessage(mechanicalKey));
                    }
                }

            }

        }
        catch (Exception e)
        {
            // As in creation, failures are only logged and reported by dialog.
            LogManager.LogException(e);

            MessageDialogManager.ShowError(LanguageManager[LibSys.StringTable.ErrorUpdatingMechanicalKey_Key]);
        }
    }

    /// <summary>
    /// Runs the bulk creation inside the progress view and turns its outcome into a dialog. A
    /// TargetInvocationException coming out of the progress view is unwrapped: an inner
    /// OperationCanceledException is shown as a cancellation notice, anything else as a creation
    /// error.
    /// </summary>
    public void CreateMultipleMechanicalKey(int qtyMechKeys, int idKeyLine, string name, int initialPoint, int interval)
    {
        var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

        try
        {
            // The task ID ties this call to the progress calls in
            // CreateMultipleMechanicalKeysProgress, which use the same
            // CreateMultipleMechanicalKeys ID to update, cancel and close the view.
            progressViewActions.ShowProgressView(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys, LanguageManager[LibSys.StringTable.Title_Processing], true, LanguageManager[LibSys.StringTable.Message_CreatingMultipleMechanicalKeys], new Action(() =>
            {
                CreateMultipleMechanicalKeysProgress(qtyMechKeys, idKeyLine, name, initialPoint, interval);
            }), true);

            // Reached only when ShowProgressView returns without throwing, which is taken to mean
            // the whole batch was created.
            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.ProcedureWasFinishedSuccessfully_Key]);
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            // The inner exception is the one logged, since the wrapper only carries it.
            LogManager.LogException(e.InnerException);

            if (e.InnerException is OperationCanceledException)
                MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.ConfirmationCreateKeyHasBeenCancelled_Key]);
            else
                MessageDialogManager.ShowError(LanguageManager[LibSys.StringTable.ErrorCreatingMechanicalKey_Key]);
        }
        catch (Exception e)
        {
            // Any other exception, including one raised before the worker starts, gets the generic
            // creation error.
            LogManager.LogException(e);

            MessageDialogManager.ShowError(LanguageManager[LibSys.StringTable.ErrorCreatingMechanicalKey_Key]);
        }
    }

    /// <summary>
    /// Deletes a key chosen in the key list after a No/Yes question; any answer other than Yes
    /// leaves everything untouched. The adapter supplies the underlying key for the data work and
    /// the name and marking for the business log.
    /// </summary>
    public void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKey)
    {
        if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LibSys.StringTable.DeleteMechanicalKeyQuestion_Key]) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
            return;


        try
        {
            var keyLinesService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IKeyLinesService>();

            // The key line is found from the underlying key's IDKeyLine so its MechanicalKeyQty
            // can drop by one, for example 5 to 4, in the same scope as the delete.
            DataModel.KeyLine keyLine = keyLinesService.GetKeyLineByID(mechanicalKey.IDSystem, mechanicalKey.UnderlyingMechanicalKey.IDKeyLine);

            // Declared outside the scope so the result of the overdue check can still be read
            // after the scope is disposed.
            bool overDueKeyNotificationDeleted = false;

            using (var transactionscope = DatabaseManager.GenerateTransactionScope())
            {
                keyLine.MechanicalKeyQty--;
                keyLinesService.UpdateKeyLine(keyLine);

                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().DeleteMechanicalKey(mechanicalKey.UnderlyingMechanicalKey);

                // The overdue check runs after the delete, inside the same scope, and reports
                // whether it removed an overdue key notification.
                overDueKeyNotificationDeleted = ServiceLocator.Current.GetService<IOverdueKeysNotificationsActions>().CheckForDeletedMechanicalKey(mechanicalKey.UnderlyingMechanicalKey);

                transactionscope.Complete();
            }

            // The notification message goes out only when the check removed a notification, and
            // only after the scope has been completed.
            if (overDueKeyNotificationDeleted)
            {
                MessageManager.Process(new OverdueKeyNotificationDeletedMessage());
            }

            MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyDeletedMessage(mechanicalKey));

            // Remove any logged event from memory
            var db = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IEventActions>();
            // These calls run outside the transaction, after the deletion message has been sent;
            // an exception from them still lands in the catch below.
            db.DeleteMechanicalKeyImportCreationEvent(mechanicalKey.UnderlyingMechanicalKey);
            db.DeleteMechanicalKeyStatusChanges(mechanicalKey.UnderlyingMechanicalKey);

            // Generate the Manager Log
            LogManager.LogBusiness(new ElvoTor.Managers.Logs.LogBusinessMessages.Keys.LogBusinessDeleteManuallyKeyMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "Mechanischer Schlüssel löschen", ElvoTor.Managers.Logs.Types.LogBusinessEntityType.MechanicalKey, new ElvoTor.Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber, mechanicalKey.Name, mechanicalKey.Marking)));

            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.TheMechanicalKeyHaveBeenDeleted_Key]);
        }
        catch (Exception e)
        {
            LogManager.LogException(e);

            MessageDialogManager.ShowError(LanguageManager[LibSys.StringTable.ErrorDeletingMechanicalKey_Key]);
        }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Builds the list of cylinders in the key's system that the key's key line can open, together
    /// with the side on which it opens. Access is read per key line, not per key, so every key on
    /// the same line gets the same list. Cylinders with an empty access cell, or ones
    /// CanMechanicalKeyOpenCylinder answers No for, are left out.
    /// </summary>
    public ObservableCollection<CylinderAccessItem> GetCylinderAccesses(ElvoTor.DataModel.MechanicalKey mechanicalKey)
    {
        var cylindersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>();
        var accessesService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IAccessesService>();
        var cylinderUtils = new Utils.Cylinders.CylinderUtils();
        var lockchartAccessesUtils = new Utils.LockchartAccesses.LockchartAccessesUtils();
        // Created before the try so the catch can return whatever was collected up to the failure
        // rather than null.
        ObservableCollection<CylinderAccessItem> cylinderAccesses = new ObservableCollection<CylinderAccessItem>();

        try
        {
            // One Accesses record holds the whole key line's row; each cylinder's AccessesIndex
            // picks its cell from it.
            DataModel.Accesses accesses = accessesService.GetAccessesByID(mechanicalKey.IDSystem, AccessesKeyType.KeyLine, mechanicalKey.IDKeyLine);

            // Only show cylinders with access being given
            ObservableCollection<DataModel.Cylinder> cylinders = cylindersService.GetCylindersBySystem(mechanicalKey.IDSystem);
            // The count is read once, so the loop relies on the collection not changing while it
            // runs.
            int cylindersCount = cylinders.Count;
            for (int i = 0; i < cylindersCount; i++)
            {
                DataModel.Cylinder cylinder = cylinders[i];

                int cylinderAccessesIndex = cylinder.AccessesIndex;

                DataModel.SubModel.Accesses.AccessTypes accessType = accesses.GetAccess(cylinderAccessesIndex);

                // Add the item if it has an any access assigned
                if (accessType.IsEmpty() == false)
                {
                    // Empty cells are filtered out first, so the utility is only asked about
                    // cylinders with some access; its answer also picks the side shown.
                    CanKeyOpenCylinderType openCylinderType = lockchartAccessesUtils.CanMechanicalKeyOpenCylinder(cylinder, accessType);
                    CylinderSide sideCylinder = CylinderSide.None;

                    // Yes maps to CylinderSide.None, and Both, ASide and BSide map to the side of
                    // the same name; No also leaves None, which is why the check below, not the
                    // side, decides inclusion.
                    switch (openCylinderType)
                    {
                        case CanKeyOpenCylinderType.Yes:
                            sideCylinder = CylinderSide.None;
                            break;
                        case CanKeyOpenCylinderType.Both:
                            sideCylinder = CylinderSide.Both;
                            break;
                        case CanKeyOpenCylinderType.ASide:
                            sideCylinder = CylinderSide.ASide;
                            break;
                        case CanKeyOpenCylinderType.BSide:
                            sideCylinder = CylinderSide.BSide;
                            break;
                    }

                    if (openCylinderType != CanKeyOpenCylinderType.No)
                    {
                        cylinderAccesses.Add(new CylinderAccessItem(cylinder, sideCylinder));
                    }
                }
            }

            return cylinderAccesses;
        }
        catch (Exception e)
        {
            // On failure the user gets a generic error and the partial list is returned, so
            // callers always receive a collection, possibly empty.
            MessageDialogManager.ShowError(LanguageManager[LibSys.StringTable.Error_GenericMessage_Key]);

            LogManager.LogException(e);

            return cylinderAccesses;
        }
    }

    /// <summary>
    /// Marks a key as broken after a No/Yes question and a notes dialog; refusing the question or
    /// closing the notes dialog ends the method with no change. A key that is handed out is handed
    /// in first, in the same scope as the status record, the saved status and the status event.
    /// </summary>
    public void MarkKeyAsBroken(DataModel.MechanicalKey mechanicalKey)
    {
        try
        {
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LibSys.StringTable.DoYouWantToMarkKeyAsBroken_Key]) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                return;

            ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewBrokenLostNotes>(LibSys.StringTable.TitleBrokenNotes);

            // The notes dialog is expected to leave a BrokenLostNotesParameter only when
            // confirmed, so its absence is read as a cancel.
            if (ParameterManager.ExistsParameter<ElvoTor.Parameters.KeyBrokenLost.BrokenLostNotesParameter>() == false)
                return;

            using (var transactionscope = DatabaseManager.GenerateTransactionScope())
            {
                // The notes are read once inside the scope and used for both the status change
                // record and the event, so both carry the same text.
                var brokenLostNotesParameter = ParameterManager.GetParameter<ElvoTor.Parameters.KeyBrokenLost.BrokenLostNotesParameter>();

                // Need to hand in the mechanical key?
                if (mechanicalKey.Status == KeyStatus.HandedOut)
                    _ = ServiceLocator.Current.GetService<IHandInActions>().HandInMechanicalKey(GetMechanicalKeyHandIn(mechanicalKey), true);

                // Add status change
                ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(mechanicalKey, DateTime.Now, KeyStatus.Broken, brokenLostNotesParameter.Notes);

                // The status is set on the object only after AddStatusChange has been given the
                // new status; the hand-in above, if any, ran while the key was still HandedOut.
                mechanicalKey.Status = KeyStatus.Broken;
                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);

                // The event is created after the key has been saved with its new status.
                ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, brokenLostNotesParameter.Notes);

                transactionscope.Complete();
            }

            // Dialog and update message follow only after the scope has been left without an
            // exception.
            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.MarkingKeyAsBrokenWasSuccessfully_Key]);

            MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyUpdatedMessage(mechanicalKey));
        }
        catch (Exception e)
        {
            LogManager.LogException(e);

            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.Error_GenericMessage_Key]);
        }
    }

    /// <summary>
    /// Same flow as MarkKeyAsBroken but with status Lost, except that the caller may supply its own
    /// question text and a handed-out key is not handed in first.
    /// </summary>
    public void MarkKeyAsLost(DataModel.MechanicalKey mechanicalKey, string? message = null)
    {
        try
        {
            // A null or empty message falls back to the standard question, so passing an empty
            // string acts like passing nothing.
            if (string.IsNullOrEmpty(message))
            {
                message = LanguageManager[LibSys.StringTable.DoYouWantToMarkKeyAsLost_Key];
            }

            if (MessageDialogManager.ShowQuestion_No_Yes(message) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                return;

            // The notes dialog is shown with the broken notes title here too.
            ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewBrokenLostNotes>(LibSys.StringTable.TitleBrokenNotes);

            if (ParameterManager.ExistsParameter<ElvoTor.Parameters.KeyBrokenLost.BrokenLostNotesParameter>() == false)
                return;

            using (var transactionscope = DatabaseManager.GenerateTransactionScope())
            {
                var brokenLostNotesParameter = ParameterManager.GetParameter<ElvoTor.Parameters.KeyBrokenLost.BrokenLostNotesParameter>();

                ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(mechanicalKey, DateTime.Now, KeyStatus.Lost, brokenLostNotesParameter.Notes);

                // Lost is set after the status record is added, as in the broken flow, and saved
                // before the event.
                mechanicalKey.Status = KeyStatus.Lost;
                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);

                ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, brokenLostNotesParameter.Notes);

                transactionscope.Complete();
            }

            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.MarkingKeyAsLostWasSucessfull_Key]);

            MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyUpdatedMessage(mechanicalKey));
        }
        catch (Exception e)
        {
            LogManager.LogException(e);

            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.Error_GenericMessage_Key]);
        }
    }

    /// <summary>
    /// Brings a key back from a special status. Without a key holder the new status is InStock;
    /// with one, an options dialog chooses it. A notes dialog follows, and refusing the question or
    /// closing either dialog returns before any change. Two transitions also produce a report for
    /// the former holder.
    /// </summary>
    public void ReturnToSystem(DataModel.MechanicalKey mechanicalKey)
    {
        try
        {
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LibSys.StringTable.ReturnToSystemQuestion_Key]) != ElvoTor.Managers.MessageDialogs.Types.MessageDialogButtonType.Yes)
                return;

            KeyStatus newStatus = KeyStatus.InStock;

            // Status and holder are captured before anything changes, because the report checks
            // below compare the old status with the new one and need the former holder.
            KeyStatus previousStatus = mechanicalKey.Status;

            ElvoTor.DataModel.Person? previousPerson = mechanicalKey.KeyHolder;

            // Only keys with a holder get the options dialog; the key is queued first so the
            // dialog can be set up for it.
            if (mechanicalKey.KeyHolder != null)
            {
                ParameterManager.AddParameter(new ElvoTor.Parameters.KeyBrokenLost.SetupReturnToSystemOptionsParameter(mechanicalKey));

                ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewReturnToSystemOptions>(LibSys.StringTable.TitleReturnToSystemOptions);

                if (ParameterManager.ExistsParameter<ElvoTor.Parameters.KeyBrokenLost.ReturnToSystemOptionsParameter>() == false)
                    return;

                // The parameter's KeyStatus value is cast to KeyStatus and replaces the InStock
                // default.
                newStatus = (KeyStatus)ParameterManager.GetParameter<ElvoTor.Parameters.KeyBrokenLost.ReturnToSystemOptionsParameter>().KeyStatus;
            }

            ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewBrokenLostNotes>(LibSys.StringTable.TitleBrokenNotes);

            if (ParameterManager.ExistsParameter<ElvoTor.Parameters.KeyBrokenLost.BrokenLostNotesParameter>() == false)
                return;

            using (var transactionscope = DatabaseManager.GenerateTransactionScope())
            {
                var brokenLostNotesParameter = ParameterManager.GetParameter<ElvoTor.Parameters.KeyBrokenLost.BrokenLostNotesParameter>();

                ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(mechanicalKey, DateTime.Now, newStatus, brokenLostNotesParameter.Notes);

                mechanicalKey.Status = newStatus;

                ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>().UpdateMechanicalKey(mechanicalKey);

                ServiceLocator.Current.GetService<IEventActions>().GenerateMechanicalKeyStatusChangeEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, brokenLostNotesParameter.Notes);

                // Lost with a holder returning as InStock produces a hand-in report for that
                // person; Lost without a holder, or any other target status, produces none.
                if (previousStatus == KeyStatus.Lost && newStatus == KeyStatus.InStock && previousPerson != null)
                {
                    // Generate report
                    ElvoTor.DataModel.HandIn mechanicalKeyHandIn = new ElvoTor.DataModel.HandIn();
                    // The HandIn is built only for the report and is not saved in this method; it
                    // reuses the key's IDHandOut and fills the nested HandOut with the key's ID
                    // and type.
                    mechanicalKeyHandIn.IDSystem = mechanicalKey.IDSystem;
                    mechanicalKeyHandIn.CreationDateTime = DateTime.Now;
                    mechanicalKeyHandIn.IDHandOut = mechanicalKey.IDHandOut;
                    mechanicalKeyHandIn.HandOut.IDKey = mechanicalKey.ID;
                    mechanicalKeyHandIn.HandOut.KeyType = ElvoTor.Types.HandOutIn.HandOutKeyType.MechanicalKey;
                    mechanicalKeyHandIn.HandInText = LanguageManager[LibSys.StringTable.ReturnToSystem_Key];

                    ObservableCollection<ElvoTor.DataModel.HandIn> collectionHandIns = new ObservableCollection<ElvoTor.DataModel.HandIn>();
                    ObservableCollection<ElvoTor.UIModel.PersonKeyCylinder.PersonKeyItem> collectionPersonKeys = new ObservableCollection<ElvoTor.UIModel.PersonKeyCylinder.PersonKeyItem>();

                    // The report takes parallel collections, one hand-in and one person-key entry,
                    // both describing this same key.
                    ElvoTor.UIModel.PersonKeyCylinder.PersonKeyItem personKeyItem = new PersonKeyItem() { IDKey = mechanicalKey.ID, ItemType = KeyListItemType.MechanicalKey, KeyName = mechanicalKey.Name, KeyMarking = mechanicalKey.Marking, KeyAltMarking = mechanicalKey.AltMarking };

                    collectionHandIns.Add(mechanicalKeyHandIn);
                    collectionPersonKeys.Add(personKeyItem);

                    ServiceLocator.Current.GetService<ElvoTor.Managers.Reports.Interfaces.IReportManager>().GenerateHandInReport(collectionHandIns, collectionPersonKeys, previousPerson);
                }

                // The mirror case: a Broken key given back as HandedOut with a former holder gets
                // a hand-out report with the repair text, built from the key's IDHandIn.
                if (previousStatus == KeyStatus.Broken && newStatus == KeyStatus.HandedOut && previousPerson != null)
                {
                    // Generate report
                    ElvoTor.DataModel.HandOut mechanicalKeyHandOut = new ElvoTor.DataModel.HandOut();
                    mechanicalKeyHandOut.IDSystem = mechanicalKey.IDSystem;
                    mechanicalKeyHandOut.CreationDateTime = DateTime.Now;
                    mechanicalKeyHandOut.IDHandIn = mechanicalKey.IDHandIn;
                    mechanicalKeyHandOut.IDKey = mechanicalKey.ID;
                    mechanicalKeyHandOut.KeyType = ElvoTor.Types.HandOutIn.HandOutKeyType.MechanicalKey;
                    mechanicalKeyHandOut.HandOutText = LanguageManager[LibSys.StringTable.Repair_Key];

                    ObservableCollection<ElvoTor.DataModel.HandOut> collectionHandOuts = new ObservableCollection<ElvoTor.DataModel.HandOut>();
                    ObservableCollection<ElvoTor.UIModel.PersonKeyCylinder.PersonKeyItem> collectionPersonKeys = new ObservableCollection<ElvoTor.UIModel.PersonKeyCylinder.PersonKeyItem>();

                    ElvoTor.UIModel.PersonKeyCylinder.PersonKeyItem personKeyItem = new PersonKeyItem() { IDKey = mechanicalKey.ID, ItemType = KeyListItemType.MechanicalKey, KeyName = mechanicalKey.Name, KeyMarking = mechanicalKey.Marking, KeyAltMarking = mechanicalKey.AltMarking };

                    collectionHandOuts.Add(mechanicalKeyHandOut);
                    collectionPersonKeys.Add(personKeyItem);

                    ServiceLocator.Current.GetService<ElvoTor.Managers.Reports.Interfaces.IReportManager>().GenerateHandOutReport(collectionHandOuts, collectionPersonKeys, previousPerson, null);
                }

                // Reports are generated inside the scope, so an exception from a report leaves
                // Complete uncalled.
                transactionscope.Complete();
            }

            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.ReturnToSystemSuccessful_Key]);

            MessageManager.Send(new ElvoTor.Messages.KeyLines.MechanicalKeyUpdatedMessage(mechanicalKey));
        }
        catch (Exception e)
        {
            LogManager.LogException(e);

            MessageDialogManager.ShowInformation(LanguageManager[LibSys.StringTable.ReturnToSystemError_Key]);
        }
    }

    /// <summary>
    /// SHow the cylinder access list report
    /// </summary>
    public void ShowMechanicalKeyAccessCylinderListReport(DataModel.MechanicalKey mechanicalKey)
    {
        // The key is queued for the options dialog; a missing ReportOptionsParameter afterwards
        // ends the method without a report.
        ParameterManager.AddParameter(new ElvoTor.Parameters.Reports.SetupReportOptionsParameter(mechanicalKey));

        ViewManager.ShowViewDialog<ElvoTor.Views.Reports.ViewSelectReportOptions>(LibSys.StringTable.ShowCylinders);

        if (ParameterManager.ExistsParameter<ElvoTor.Parameters.Reports.ReportOptionsParameter>() == false)
            return;

        // The A side and B side choices are handed to GetCylinderAccessesForReports, which passes
        // them on when asking whether the key opens each cylinder.
        var parameter = ParameterManager.GetParameter<ElvoTor.Parameters.Reports.ReportOptionsParameter>();

        // Generate Report
        ReportManager.GenerateMechanicalKeyAccessCylinderListReport(GetCylinderAccessesForReports(mechanicalKey, parameter.ASideChecked, parameter.BSideChecked), mechanicalKey);
    }

    /// <summary>
    /// Same filter as GetCylinderAccesses, except that the open check also receives the aSide and
    /// bSide flags; the side mapping, the skipping of empty cells and the partial result on failure
    /// are identical.
    /// </summary>
    public ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports(ElvoTor.DataModel.MechanicalKey mechanicalKey, bool aSide, bool bSide)
    {
        var cylindersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>();
        var accessesService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IAccessesService>();
        var cylinderUtils = new Utils.Cylinders.CylinderUtils();
        var lockchartAccessesUtils = new Utils.LockchartAccesses.LockchartAccessesUtils();
        ObservableCollection<CylinderAccessItem> cylinderAccesses = new ObservableCollection<CylinderAccessItem>();

        try
        {
            ElvoTor.DataModel.Accesses accesses = accessesService.GetAccessesByID(mechanicalKey.IDSystem, AccessesKeyType.KeyLine, mechanicalKey.IDKeyLine);

            // Only show cylinders with access being given
            ObservableCollection<DataModel.Cylinder> cylinders = cylindersService.GetCylindersBySystem(mechanicalKey.IDSystem);
            int cylindersCount = cylinders.Count;
            for (int i = 0; i < cylindersCount; i++)
            {
                DataModel.Cylinder cylinder = cylinders[i];

                int cylinderAccessesIndex = cylinder.AccessesIndex;

                DataModel.SubModel.Accesses.AccessTypes accessType = accesses.GetAccess(cylinderAccessesIndex);

                // Add the item if it has an any access assigned
                if (accessType.IsEmpty() == false)
                {

                    // This call is the only step that differs from GetCylinderAccesses, in passing
                    // aSide and bSide to the check.
                    CanKeyOpenCylinderType openCylinderType = lockchartAccessesUtils.CanMechanicalKeyOpenCylinderForReports(cylinder, accessType, aSide, bSide);
                    CylinderSide sideCylinder = CylinderSide.None;

                    switch (openCylinderType)
                    {
                        case CanKeyOpenCylinderType.Yes:
                            sideCylinder = CylinderSide.None;
                            break;
                        case CanKeyOpenCylinderType.Both:
                            sideCylinder = CylinderSide.Both;
                            break;
                        case CanKeyOpenCylinderType.ASide:
                            sideCylinder = CylinderSide.ASide;
                            break;
                        case CanKeyOpenCylinderType.BSide:
                            sideCylinder = CylinderSide.BSide;
                            break;
                    }

                    if (openCylinderType != CanKeyOpenCylinderType.No)
                    {
                        cylinderAccesses.Add(new CylinderAccessItem(cylinder, sideCylinder));
                    }
                }
            }

            return cylinderAccesses;
        }
        catch (Exception e)
        {
            MessageDialogManager.ShowError(LanguageManager[LibSys.StringTable.Error_GenericMessage_Key]);

            LogManager.LogException(e);

            return cylinderAccesses;
        }
    }

    #endregion


    #region Private Members

    /// <summary>
    /// Worker run by the progress view: creates qtyMechanicalKeys keys on one key line in one
    /// scope, updating the progress bar per key and checking for cancel before each one. The key
    /// line's count is raised once at the end, and the keys built so far are gathered in the
    /// outgoing message so they can be dropped from memory on cancel or failure.
    /// </summary>
    private void CreateMultipleMechanicalKeysProgress(int qtyMechanicalKeys, int idKeyLine, string name, int initialPoint, int interval)
    {
        var progressActions = ServiceLocator.Current.GetService<IProgressViewActions>();
        var mechanicalKeysService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>();

        var createMultipleMechanicalKeysMessage = new ElvoTor.Messages.KeyLines.MultipleMechanicalKeyCreatedMessage();

        var keyLinesService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IKeyLinesService>();
        DataModel.KeyLine keyLine = keyLinesService.GetKeyLineByID(ProgramContext.Current.System.CurrentSystem.ID, idKeyLine);

        // Snapshot of the count so the cancel and failure paths can put the in-memory key line
        // back to its starting value.
        int oldKeyLineMechanicalKeyQty = keyLine.MechanicalKeyQty;

        var eventActions = ServiceLocator.Current.GetService<IEventActions>();

        try
        {
            var systemCountersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ISystemCountersService>();

            using (var transactionscope = DatabaseManager.GenerateTransactionScope())
            {
                progressActions.SetProgressViewBarMode(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys, true, false);
                // The bar runs from 0 to qtyMechanicalKeys and starts at 0; each loop pass then
                // sets it to i + 1.
                progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys, 0, qtyMechanicalKeys, 0);

                string keyCreateMessage = LanguageManager[LibSys.StringTable.Message_CreateMultipleMechanicalKey];
                // Name suffixes start at initialPoint and grow by interval per key: name Key,
                // initialPoint 10, interval 5 and three keys give Key_10, Key_15 and Key_20.
                int currentInterval= initialPoint;
                // A name of only spaces counts as empty, and then no key gets a Name, though
                // currentInterval still advances.
                bool nameNotEmpty = !string.IsNullOrEmpty(name.Trim());

                for (int i = 0; i < qtyMechanicalKeys; i++)
                {

                    // On a cancel request the keys created so far are dropped from memory, the
                    // count snapshot is restored and the list is cleared before CancelIfNeeded
                    // runs.
                    if (progressActions.IsCancelRequested(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys))
                    {
                        // Remove any mechanical key from memory
                        RemoveMechanicalKeysFromMemory(createMultipleMechanicalKeysMessage.MechanicalKeys);

                        keyLine.MechanicalKeyQty = oldKeyLineMechanicalKeyQty;
                        createMultipleMechanicalKeysMessage.MechanicalKeys.Clear();
                    }

                    // Because the list was already cleared, the catch below has nothing more to
                    // remove if this call ends the loop by throwing.
                    progressActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys);

                    // The format receives a 1-based position and the total, so with three keys the
                    // first pass passes 1 and 3.
                    string keyCreateText = string.Format(keyCreateMessage, i + 1, qtyMechanicalKeys);
                    progressActions.SetProgressViewTextAndProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys, keyCreateText, 0, qtyMechanicalKeys, i + 1);

                    DataModel.MechanicalKey mechanicalKey = new DataModel.MechanicalKey();

                    mechanicalKey.CreationMode = KeyCreationMode.Manually;
                    mechanicalKey.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                    // Each key draws its own ID from the counter as it is built; the counters are
                    // saved once after the loop.
                    mechanicalKey.ID = systemCountersService.GetNextIDMechanicalKey(mechanicalKey.IDSystem);

                    mechanicalKey.IDKeyLine = idKeyLine;
                    mechanicalKey.Status = KeyStatus.InStock;

                    if (nameNotEmpty)
                    {
                        mechanicalKey.Name = name + "_" + currentInterval.ToString();
                    }

                    // Advanced on every pass, named or not, so each suffix stays tied to the key's
                    // position in the batch.
                    currentInterval += interval;

                    mechanicalKeysService.CreateMechanicalKey(mechanicalKey);

                    // Added only after the service created the key, so the list holds exactly the
                    // created keys that the cleanup paths remove.
                    createMultipleMechanicalKeysMessage.MechanicalKeys.Add(mechanicalKey);

                    // Generate LogManager log
                    LogManager.LogBusiness(new ElvoTor.Managers.Logs.LogBusinessMessages.Keys.LogBusinessCreateManuallyKeyMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, "Mechanischer Schlüssel erstellen", ElvoTor.Managers.Logs.Types.LogBusinessEntityType.MechanicalKey, new ElvoTor.Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber, mechanicalKey.Name, mechanicalKey.Marking)));

                    // Add an event log entry
                    eventActions.GenerateMechanicalKeyImportCreationEvent(mechanicalKey, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey);
                }

                // Update system
                keyLine.MechanicalKeyQty += qtyMechanicalKeys;
                // The count is raised by the full quantity in one step after all keys exist, for
                // example 7 plus 3 gives 10.
                keyLinesService.UpdateKeyLine(keyLine);
                systemCountersService.UpdateSystemCounters();

                transactionscope.Complete();

                // The message with all new keys is sent after Complete, and on success the worker
                // closes the progress view itself.
                MessageManager.Send(createMultipleMechanicalKeysMessage);

                progressActions.CloseViewProgress(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys);
            }
        }
        catch (Exception e)
        {
            // On any failure the in-memory count and the created keys are undone, then the
            // exception is passed to the progress view for the caller to handle.
            keyLine.MechanicalKeyQty = oldKeyLineMechanicalKeyQty;
            RemoveMechanicalKeysFromMemory(createMultipleMechanicalKeysMessage.MechanicalKeys);

            progressActions.ThrowProgressException(UIModel.ViewProgressTasks.ViewProgressTaskIDs.CreateMultipleMechanicalKeys, e);
        }
    }

    /// <summary>
    /// Removes each listed key through the service's in-memory removal; an empty list does nothing.
    /// The count is read once, so the list must not change during the loop.
    /// </summary>
    private void RemoveMechanicalKeysFromMemory(List<DataModel.MechanicalKey> mechanicalKeys)
    {
        var mechanicalKeysService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.IMechanicalKeysService>();
        int listCount = mechanicalKeys.Count;

        for (int i = 0; i < listCount; i++)
        {
            mechanicalKeysService.RemoveMechanicalKeyFromMemory(mechanicalKeys[i]);
        }
    }


    /// <summary>
    /// Builds an unsaved HandIn for a handed-out key, linked to its current IDHandOut, stamped with
    /// the current time and carrying the status update report text; MarkKeyAsBroken passes it to
    /// HandInMechanicalKey.
    /// </summary>
    private DataModel.HandIn GetMechanicalKeyHandIn(DataModel.MechanicalKey mechanicalKey)
    {
        DataModel.HandIn handIn = new DataModel.HandIn();

        handIn.IDSystem = mechanicalKey.IDSystem;
        handIn.CreationDateTime = DateTime.Now;
        handIn.IDHandOut = mechanicalKey.IDHandOut;
        handIn.HandInText = LanguageManager[LibSys.StringTable.UpdateStatusReport_Key];

        return handIn;
    }

    #endregion
}
