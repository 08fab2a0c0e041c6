/*
 * Implements the create, update, delete and return-to-stock operations of the partial
 * CylinderActions class. Most operations follow the same shape. An optional confirmation dialog
 * comes first, then the database work runs inside a transaction scope whose Complete is reached
 * only if every step succeeds. Messages, events and business logs follow once the scope closes,
 * and an information dialog comes last. Cylinders and groups share one sequence of positions, so
 * inserting or deleting a cylinder shifts the later cylinders and groups by one, both in the
 * database and in memory. Each public method wraps its main work in a catch-all that logs the
 * exception and shows a dialog instead of rethrowing.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        #region Methods

        /// <summary>
        /// Puts a cylinder back to InStock after a yes/no question and a notes dialog, and records
        /// the status change with those notes. It then raises an event and writes a business log
        /// whose identity fields depend on whether the cylinder is electronic.
        /// </summary>
        public void ReturnToSystem(DataModel.Cylinder cylinder)
        {
            try
            {
                // Any answer other than Yes leaves the cylinder untouched and shows nothing
                // further.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LanguageTags.Tag_ReturnToSystem_Question]) is not MessageDialogButtonType.Yes)
                {
                    return;
                }

                BrokenLostNotesParameter statusChangeParameter = null;
                var view = ViewManager.ShowViewDialog<Views.KeyBrokenLost.ViewBrokenLostNotes>(LanguageTags.Tag_StatusChange_Notes);

                // The notes are read from ParameterManager after the view closes, not from the
                // view itself. If no BrokenLostNotesParameter exists at that point, the method
                // returns with nothing changed.
                if (!ParameterManager.ExistsParameter<BrokenLostNotesParameter>())
                {
                    return;
                }

                // The status-change record and the cylinder's new InStock status are written in
                // one scope, and Complete is reached only if both calls succeed.
                using (var databaseTransaction = DatabaseManager.GenerateTransactionScope())
                {
                    statusChangeParameter = ParameterManager.GetParameter<BrokenLostNotesParameter>();

                    ServiceLocator.Current.GetService<IStatusChangedActions>().AddStatusChange(cylinder, DateTime.Now, Types.Cylinders.CylinderStatus.InStock, statusChangeParameter.Notes);

                    cylinder.Status = Types.Cylinders.CylinderStatus.InStock;

                    ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>().UpdateCylinder(cylinder);

                    databaseTransaction.Complete();
                }

                // Runs after the scope, so the event is generated only once the database writes
                // have not thrown. It reuses the notes read inside the scope.
                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now, Context.ProgramContext.Current.Authentication.AuthenticatedCKey, statusChangeParameter.Notes);

                // Electronic cylinders are logged with the configured AA code, system number,
                // F-code, groups A and B, and UIDs A and B. All others are logged with system
                // number, name and marking.
                if (new Utils.Cylinders.CylinderUtils().IsElectronic(cylinder))
                {
                    LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Cylinders.LogBusinessReturnCylinderMessage(LogManager.GetCurrentUserInformation(), Context.ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        LanguageTags.Tag_Logs_ReturnCylinder_Description, Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                        new Managers.Logs.LogBusinessDataModel.LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<Services.Interfaces.IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                        Context.ProgramContext.Current.System.CurrentSystem.SystemNumber, CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(cylinder.CLIQFCode).ToLogBusiness(), cylinder.CLIQGroupA, cylinder.CLIQGroupB,
                        cylinder.CLIQUIDA, cylinder.CLIQUIDB)));
                }
                else
                {
                    LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Cylinders.LogBusinessReturnCylinderMessage(LogManager.GetCurrentUserInformation(), Context.ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        LanguageTags.Tag_Logs_ReturnCylinder_Description, Managers.Logs.Types.LogBusinessEntityType.Cylinder, new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(
                        Context.ProgramContext.Current.System.CurrentSystem.SystemNumber, cylinder.Name, cylinder.Marking)));
                }

                MessageDialogManager.ShowInformation(LanguageManager[LanguageTags.Tag_ReturnToSystem_Confirmation]);

                // The update message goes out last, after the confirmation dialog call.
                MessageManager.Send(new Messages.Cylinders.CylinderUpdatedMessage(cylinder));
            }
            catch (Exception e)
            {
                // Unlike the other methods here, ReturnToSystem reports failure with an
                // information dialog rather than ShowError.
                LogManager.LogException(e);
                MessageDialogManager.ShowInformation(LanguageManager[LanguageTags.Tag_ReturnToSystem_Error]);
            }
        }

        /// <summary>
        /// Inserts a manually created cylinder with fresh counter values. It then places the
        /// cylinder either right after the members of the given group or at the end of the combined
        /// list of cylinders and groups.
        /// </summary>
        public void CreateCylinder(DataModel.Cylinder cylinder, DataModel.CylinderGroup cylinderGroup)
        {
            try
            {
                // This method uses the async-capable scope, while the others use
                // GenerateTransactionScope. Complete is reached only if every step inside
                // succeeds.
                using (var databaseTransaction = DatabaseManager.GenerateAsyncTransactionScope())
                {
                    var cylindersService = ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>();
                    var cylinderGroupService = ServiceLocator.Current.GetService<Services.Interfaces.ICylinderGroupsService>();

                    cylinder.CreationMode = Types.Cylinders.CylinderCreationMode.Manually;
                    cylinder.IDSystem = Context.ProgramContext.Current.System.CurrentSystem.ID;

                    var countersService = ServiceLocator.Current.GetService<Services.Interfaces.ISystemCountersService>();
                    // Both the ID and the accesses index are drawn from the per-system counters.
                    // UpdateSystemCounters runs after both are drawn and after the insert, within
                    // the same scope.
                    var id = countersService.GetNextIDCylinder(cylinder.IDSystem);

                    cylinder.ID = id;
                    cylinder.Status = Types.Cylinders.CylinderStatus.InStock;
                    cylinder.AccessesIndex = countersService.GetNextCylinderAccessesIndex(cylinder.IDSystem);
                    // This is a provisional position stored with the insert. Both branches below
                    // overwrite it before updateCylinder runs.
                    cylinder.Position = cylindersService.GetUngroupedCylinders(cylinder.IDSystem).Count + 10000;

                    cylindersService.CreateCylinder(cylinder);

                    countersService.UpdateSystemCounters();

                    // A null group, or one with ID 0, is treated as no group, and the cylinder
                    // goes at the end.
                    if (cylinderGroup != null && cylinderGroup.ID != 0)
                    {
                        // Example: a group at position 5 with CylinderQty 3 gives 5 + 3 + 1 = 9,
                        // the slot after the group's block.
                        var newPosition = cylinderGroup.Position + cylinderGroup.CylinderQty + 1;
                        cylinder.IDCylinderGroup = cylinderGroup.ID;

                        // Everything from the new cylinder's slot onwards is shifted up by one.
                        // The new position is assigned only after the shift.
                        cylindersService.MoveCylinderPositionsInDB(cylinder.IDSystem, newPosition, 1);
                        cylindersService.MoveCylinderPositionsInMemory(cylinder.IDSystem, newPosition, 1);

                        // Groups share the position sequence with cylinders, so they are shifted
                        // too. Both the database and the in-memory copies move, so the cached
                        // lists stay in step with the stored ones.
                        cylinderGroupService.MoveCylinderGroupPositionsInDB(cylinder.IDSystem, newPosition, 1);
                        cylinderGroupService.MoveCylinderGroupPositionsInMemory(cylinder.IDSystem, newPosition, 1);

                        cylinder.Position = newPosition;

                        cylindersService.UpdateCylinder(cylinder);

                        // The grouped path passes isNewManually = true, while the ungrouped path
                        // below passes false.
                        updateCylinder(cylinder, true, false);
                    }
                    else
                    {
                        // Last slot in the combined list. Example: if 7 cylinders are returned
                        // after the insert and the system has 2 groups, the position is 9.
                        cylinder.Position = cylindersService.GetCylindersBySystem(cylinder.IDSystem).Count + cylinderGroupService.CountCylinderGroups(cylinder.IDSystem);

                        updateCylinder(cylinder, false, false);
                    }

                    databaseTransaction.Complete();
                }

                // The message, event and log run only when the scope finished without an
                // exception.
                MessageManager.Send(new Messages.Cylinders.CylinderCreatedMessage(cylinder));

                ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderImportCreationEvent(cylinder, DateTime.Now, Context.ProgramContext.Current.Authentication.AuthenticatedCKey);

                LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Cylinders.LogBusinessCreateManuallyCylinderMessage(
                    LogManager.GetCurrentUserInformation(), Context.ProgramContext.Current.System.CurrentSystem.SystemNumber,
                    LanguageTags.Tag_Logs_CreateManuallyCylinder_Description, Managers.Logs.Types.LogBusinessEntityType.Cylinder, new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(
                        Context.ProgramContext.Current.System.CurrentSystem.SystemNumber, cylinder.Name, cylinder.Marking)));

                MessageDialogManager.ShowInformation(LanguageManager[LanguageTags.Tag_Cylinders_Create_Confirmation]);
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LanguageTags.Tag_Cylinders_Create_Error]);
            }
        }

        /// <summary>
        /// Deletes a cylinder and rebuilds its group's own access entries from the remaining
        /// members. It then closes the gap in positions and removes the cylinder's events. With
        /// showMessage false, both the question and the success dialog are skipped, but errors are
        /// still shown.
        /// </summary>
        public void DeleteCylinder(DataModel.Lists.CylinderList.CylinderListItemCylinderAdapter cylinder, bool showMessage = true, bool updateGroup = true)
        {
            if (showMessage && (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LanguageTags.Tag_Cylinders_Delete_Question]) is not MessageDialogButtonType.Yes))
            {
                return;
            }

            try
            {
                using (var databaseTransaction = DatabaseManager.GenerateTransactionScope())
                {
                    // The cylinder row is deleted before RemoveFromAccessIfExist decides whether
                    // the rest of the deletion proceeds.
                    ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>().DeleteCylinder(cylinder.UnderlyingCylinder);

                    // A false result returns from inside the using block without calling Complete.
                    // No positions move, and no message, event deletion or log follows.
                    if (!RemoveFromAccessIfExist(cylinder.UnderlyingCylinder))
                    {
                        return;
                    }

                    // A default group ID means the cylinder is ungrouped, and all group handling
                    // is skipped.
                    if (cylinder.UnderlyingCylinder.IDCylinderGroup != default)
                    {
                        var cylinderGroup = ServiceLocator.Current.GetService<Services.Interfaces.ICylinderGroupsService>().GetCylinderGroupByID(cylinder.IDSystem, cylinder.UnderlyingCylinder.IDCylinderGroup);

                        // The group's member count drops by one and is saved before the access
                        // entries are recomputed.
                        cylinderGroup.CylinderQty -= 1;

                        ServiceLocator.Current.GetService<Services.Interfaces.ICylinderGroupsService>().UpdateCylinderGroup(cylinderGroup);

                        var accessesSrevice = ServiceLocator.Current.GetService<Services.Interfaces.IAccessesService>();
                        var accesses = accessesSrevice.GetAccessesBySystem(Context.ProgramContext.Current.System.CurrentSystem.ID);
                        var cylinders = ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>().GetCylindersByCylinderGroup(cylinderGroup);

                        int accessesQty = accesses.Count;
                        int cylindersQty = cylinders.Count;

                        // For each access in the system, the group's own entry at
                        // cylinderGroup.AccessesIndex is rebuilt. If any remaining member has an
                        // empty entry, the group entry is set from the key type. If none does, the
                        // group entry is cleared. With an empty member list, nothing is found
                        // empty, so every access gets an empty group entry.
                        for (var i = 0; i < accessesQty; i++)
                        {
                            var access = accesses[i];

                            var hasEmpty = false;

                            for (var j = 0; j < cylindersQty; j++)
                            {
                                var cylinderItem = cylinders[j];

                                if (access.GetAccess(cylinderItem.AccessesIndex).IsEmpty())
                                {
                                    hasEmpty = true;
                                    break;
                                }
                            }

                            if (hasEmpty)
                            {
                                // Master, SubMaster and Normal CKeys each get their matching ON
                                // pair. Any other key type, and any access whose key type is not
                                // CKey, gets CKeyOFF.
                                if (access.ID.KeyType == Types.Accesses.AccessesKeyType.CKey)
                                {
                                    var key = ServiceLocator.Current.GetService<Services.Interfaces.ICKeysService>().GetCKeyByID(cylinder.IDSystem, access.ID.IDKey);

                                    if (key.Type == Types.CKeys.CKeyType.Master)
                                    {
                                        access.SetAccess(cylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.Get(Types.Accesses.AccessType.MasterCKeyON, Types.Accesses.AccessType.MasterCKeyON));
                                    }
                                    else if (key.Type == Types.CKeys.CKeyType.SubMaster)
                                    {
                                        access.SetAccess(cylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.Get(Types.Accesses.AccessType.SubMasterCKeyON, Types.Accesses.AccessType.SubMasterCKeyON));
                                    }
                                    else if (key.Type == Types.CKeys.CKeyType.Normal)
                                    {
                                        access.SetAccess(cylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.Get(Types.Accesses.AccessType.NormalCKeyON, Types.Accesses.AccessType.NormalCKeyON));
                                    }
                                    else
                                    {
                                        access.SetAccess(cylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.Get(Types.Accesses.AccessType.CKeyOFF));
                                    }
                                }
                                else
                                {
                                    access.SetAccess(cylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.Get(Types.Accesses.AccessType.CKeyOFF));
                                }

                                // Each changed access is saved inside the same scope as the
                                // deletion.
                                accessesSrevice.UpdateAccesses(access);
                            }
                            else
                            {
                                access.SetAccess(cylinderGroup.AccessesIndex, DataModel.SubModel.Accesses.AccessTypes.GetEmpty());

                                accessesSrevice.UpdateAccesses(access);
                            }
                        }

                        // updateGroup only controls this message, which is sent before the scope
                        // completes. The group count and access changes above happen regardless.
                        if (updateGroup)
                        {
                            MessageManager.Send(new Messages.CylinderGroups.CylinderGroupUpdatedMessage(cylinderGroup, null));
                        }
                    }

                    // Cylinders and groups from the deleted cylinder's position onwards move down
                    // by one, in the database and in memory. The position comes from the deleted
                    // object, which still holds its old value.
                    ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>().MoveCylinderPositionsInDB(cylinder.UnderlyingCylinder.IDSystem, cylinder.UnderlyingCylinder.Position, -1);
                    ServiceLocator.Current.GetService<Services.Interfaces.ICylindersService>().MoveCylinderPositionsInMemory(cylinder.UnderlyingCylinder.IDSystem, cylinder.UnderlyingCylinder.Position, -1);

                    ServiceLocator.Current.GetService<Services.Interfaces.ICylinderGroupsService>().MoveCylinderGroupPositionsInDB(cylinder.IDSystem, cylinder.UnderlyingCylinder.Position, -1);
                    ServiceLocator.Current.GetService<Services.Interfaces.ICylinderGroupsService>().MoveCylinderGroupPositionsInMemory(cylinder.IDSystem, cylinder.UnderlyingCylinder.Position, -1);

                    databaseTransaction.Complete();
                }

                // After the scope closes, listeners are notified first. Then the creation,
                // status-change and access-change events of the cylinder are removed.
                MessageManager.Send(new Messages.Cylinders.CylinderDeletedMessage(cylinder));

                var eventActions = ServiceLocator.Current.GetService<IEventActions>();
                eventActions.DeleteCylinderImportCreationEvent(cylinder.UnderlyingCylinder);
                eventActions.DeleteCylinderStatusChanges(cylinder.UnderlyingCylinder);
                eventActions.DeleteCylinderAccessChanges(cylinder.UnderlyingCylinder);

                // Name and marking come from the list adapter, not from the underlying cylinder.
                LogManager.LogBusiness(new Managers.Logs.LogBusinessMessages.Cylinders.LogBusinessDeleteManuallyCylinderMessage(
                        LogManager.GetCurrentUserInformation(), Context.ProgramContext.Current.System.CurrentSystem.SystemNumber,
                        LanguageTags.Tag_Logs_DeleteManuallyCylinder_Description, Managers.Logs.Types.LogBusinessEntityType.Cylinder,
                        new Managers.Logs.LogBusinessDataModel.LogBusinessMechanicalEntityIDInformation(
                            Context.ProgramContext.Current.System.CurrentSystem.SystemNumber, cylinder.Name, cylinder.Marking)));

                // The confirmation is shown only when the question was asked at the start.
                if (showMessage)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageTags.Tag_Cylinders_Delete_Confirmation]);
                }
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LanguageTags.Tag_Cylinders_Delete_Error]);
            }
        }

        /// <summary>
        /// Runs updateCylinder inside its own transaction. Within the shown code, only
        /// CreateCylinder passes true for isNewManually, and that call runs inside its own scope
        /// rather than through this method. A failure rolls the transaction back and shows the
        /// update error.
        /// </summary>
        public void UpdateCylinder(DataModel.Cylinder cylinder, bool isNewManually, bool statusChanged)
        {
            try
            {
                using (var databaseTransaction = DatabaseManager.GenerateTransactionScope())
                {
                    updateCylinder(cylinder, isNewManually, statusChanged);

                    databaseTransaction.Complete();
                }
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so a caller learns of the failure only through
                // the dialog.
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LanguageTags.Tag_Cylinders_Update_Error]);
            }
        }

        /// <summary>
        /// Runs CreateCylinders as a progress-view task and reports confirmation, cancellation or
        /// failure in one dialog.
        /// </summary>
        public void CreateMultipleCylinders(int qtyCylinders, Types.Cylinders.CylinderType cylinderType, string name, int initialPoint, int interval, DataModel.CylinderGroup cylinderGroup)
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                // The confirmation below is shown only if ShowProgressView returns without
                // throwing.
                progressViewActions.ShowProgressView(ViewProgressTaskIDs.CreateMultipleCylinders, LanguageManager[LanguageTags.Tag_Action_Cancel], true, LanguageManager[LanguageTags.Tag_Cylinders_MultiCreate_Executing], () => CreateCylinders(qtyCylinders, cylinderType, name, initialPoint, interval, cylinderGroup), true);

                MessageDialogManager.ShowInformation(LanguageManager[LanguageTags.Tag_Cylinders_MultiCreate_Confirmation]);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Failures from the task are expected wrapped in TargetInvocationException. The
                // inner exception is logged, and an OperationCanceledException there is reported
                // as a cancellation rather than an error.
                LogManager.LogException(e.InnerException);

                if (e.InnerException is OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageTags.Tag_Cylinders_MultiCreate_Cancelled]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[LanguageTags.Tag_Cylinders_MultiCreate_Error]);
                }
            }
            catch (Exception e)
            {
                // Any exception not wrapped this way is treated as a plain failure.
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LanguageTags.Tag_Cylinders_MultiCreate_Error]);
            }
        }

        #endregion
    }
}
