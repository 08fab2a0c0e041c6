/*
 * Reorders cylinder groups in the cylinder list, starts the position and external-ID repair jobs,
 * clears a cylinder out of every access record, and creates batches of cylinders. In the list
 * model these methods keep, a group sits at one position and its member cylinders fill the next
 * CylinderQty positions, so moving or inserting items means shifting whole blocks of positions.
 * Services are fetched from ServiceLocator inside each method. Position changes run inside a
 * TransactionScope that is completed only after every update has been issued. CreateCylinders
 * sends its messages only after its transaction completes.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Transactions;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : ActionsBase, ICylinderActions
    {
        #region Public Methods

        /// <summary>
        /// Moves a group and its member cylinders below the item that follows it in the list. When
        /// that item is a group, the two blocks swap places. Otherwise a single cylinder is
        /// swapped, and when showAll is false, a Lost or Broken cylinder makes the method call
        /// itself to step the group down again.
        /// </summary>
        public void MoveGroupDown(CylinderListItemAdapter cylinderGroupAdapter, bool showAll)
        {
            using (TransactionScope tran = DatabaseManager.GenerateTransactionScope())
            {
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                ObservableCollection<Cylinder> currentCylinders = cylindersService.GetCylindersBySystem(cylinderGroupAdapter.IDSystem);
                List<CylinderListItemAdapter> currentCylinderList = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(cylinderGroupAdapter.IDSystem);
                ObservableCollection<CylinderGroup> currentCylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(cylinderGroupAdapter.IDSystem);

                CylinderGroup movingCylinderGroup = cylinderGroupsService.GetCylinderGroupByID(cylinderGroupAdapter.IDSystem, cylinderGroupAdapter.ID.ID);
                ObservableCollection<Cylinder> movingGroupCylinders = cylindersService.GetCylindersByCylinderGroup(movingCylinderGroup);
                // Members are handled in descending position order, so each one moves onto a slot
                // its neighbour has already left.
                List<Cylinder> movingGroupCylindersReverse = movingGroupCylinders.OrderByDescending(c => c.Position).ToList();
                CylinderGroup cylinderGroupBellow = null;

                foreach (CylinderListItemAdapter item in currentCylinderList)
                {
                    if (item.Type == CylinderListItemTypeType.G)
                    {
                        // The group's own block ends at Position + CylinderQty, so a group header
                        // at the next slot is the group directly below. For example, a group at 5
                        // with 2 members (6, 7) looks for a group at 8.
                        if (movingCylinderGroup.Position + (cylinderGroupAdapter as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup.CylinderQty + 1 == item.Position)
                        {
                            cylinderGroupBellow = (item as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
                            break;
                        }
                    }
                }

                if (cylinderGroupBellow != null)
                {
                    // The lower group and its cylinders are first pushed 10000000 below their real
                    // positions, which takes them out of the range the moving block passes through
                    // while it shifts.
                    cylinderGroupBellow.Position -= 10000000;
                    cylinderGroupsService.UpdateCylinderGroup(cylinderGroupBellow);

                    foreach (Cylinder cylinderBellow in currentCylinders)
                    {
                        if (cylinderBellow.IDCylinderGroup == cylinderGroupBellow.ID)
                        {
                            cylinderBellow.Position -= 10000000;
                            cylindersService.UpdateCylinder(cylinderBellow);
                        }
                    }

                    // The moving block jumps over the lower block. Example: the group at 5 with 2
                    // members, below a group at 8 with 3 members, moves to 9, and its members go
                    // from 6 and 7 to 10 and 11.
                    movingCylinderGroup.Position += cylinderGroupBellow.CylinderQty + 1;
                    cylinderGroupsService.UpdateCylinderGroup(movingCylinderGroup);

                    foreach (Cylinder positionMoveCylinder in movingGroupCylindersReverse)
                    {
                        if (positionMoveCylinder.IDCylinderGroup == movingCylinderGroup.ID)
                        {
                            positionMoveCylinder.Position += cylinderGroupBellow.CylinderQty + 1;
                            cylindersService.UpdateCylinder(positionMoveCylinder);
                        }
                    }

                    // The lower group's offset is undone and it moves up by the size of the moving
                    // block, 8 + 10000000 - 10000000 - 3 = 5 in the example, so the two blocks end
                    // up swapped with no gap.
                    cylinderGroupBellow.Position += 10000000;
                    cylinderGroupBellow.Position -= movingCylinderGroup.CylinderQty + 1;
                    cylinderGroupsService.UpdateCylinderGroup(cylinderGroupBellow);

                    foreach (Cylinder movedCylinder in currentCylinders)
                    {
                        if (movedCylinder.IDCylinderGroup == cylinderGroupBellow.ID)
                        {
                            // The lower group's members move back the same way, going from 9, 10
                            // and 11 to 6, 7 and 8 in the example.
                            movedCylinder.Position += 10000000;
                            movedCylinder.Position -= movingCylinderGroup.CylinderQty + 1;
                            cylindersService.UpdateCylinder(movedCylinder);
                        }
                    }
                }
                else
                {
                    Cylinder cylinderBellow = null;
                    // Takes the non-group item whose position is one past the group header's
                    // position. Find returns null when there is none, and the cast and property
                    // access then fail.
                    cylinderBellow = (currentCylinderList.Find(i => i.Type != CylinderListItemTypeType.G && i.Position == movingCylinderGroup.Position + 1) as CylinderListItemCylinderAdapter).UnderlyingCylinder;

                    // Parks the found cylinder far below the list while the group block moves up
                    // by one.
                    cylinderBellow.Position -= 10000000;
                    cylindersService.UpdateCylinder(cylinderBellow);

                    movingCylinderGroup.Position = ++movingCylinderGroup.Position;
                    cylinderGroupsService.UpdateCylinderGroup(movingCylinderGroup);

                    foreach (Cylinder cylinder in movingGroupCylindersReverse)
                    {
                        if (cylinder.IDCylinderGroup == movingCylinderGroup.ID)
                        {
                            cylinder.Position = ++cylinder.Position;
                            cylindersService.UpdateCylinder(cylinder);
                        }
                    }

                    // The parked cylinder gets the slot just before the group's new position,
                    // which was the group header's old position.
                    cylinderBellow.Position = movingCylinderGroup.Position - 1;
                    cylindersService.UpdateCylinder(cylinderBellow);

                    // The recursion runs only when hidden items are not being shown, the group has
                    // not reached the end of the list, and the cylinder just passed is Lost or
                    // Broken. Each level opens its own transaction scope inside this one.
                    if (!showAll)
                    {
                        if (movingCylinderGroup.Position < currentCylinderList.Count)
                        {
                            if (cylinderBellow.Status == CylinderStatus.Lost || cylinderBellow.Status == CylinderStatus.Broken)
                                MoveGroupDown(cylinderGroupAdapter, showAll);
                        }
                    }
                }

                // The scope is completed only after the recursive call returns, so an exception at
                // any level leaves this scope incomplete.
                tran.Complete();
            }
        }

        /// <summary>
        /// With auto set, the position rebuild runs directly on the calling thread. Otherwise it is
        /// handed to the progress view as its task. Any failure is logged and reported to the user
        /// with the same error dialog, and no exception leaves this method.
        /// </summary>
        public void RemakeCylinderListPositions(bool auto = false, int idsystem = 0)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                if (auto)
                {
                    MakeCylinderPositions(auto, idsystem);
                }
                else
                {
                    progressViewActions.ShowProgressView(ViewProgressTaskIDs.RemakingCylinderPositions, LanguageManager[nameof(Resources.View_Text_DefaultProgressViewTitle)], false, LanguageManager[nameof(Resources.View_Text_EmptyProgressViewMessage)], new Action(() => MakeCylinderPositions(auto, idsystem)), true);
                }
            }
            catch (System.Reflection.TargetInvocationException rte)
            {
                LogManager.LogException(rte.InnerException);
                MessageDialogManager.ShowError(LanguageManager[nameof(Resources.View_MessageDialog_UnhandledRemakingCylindersOrderFailedError)]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[nameof(Resources.View_MessageDialog_UnhandledRemakingCylindersOrderFailedError)]);
            }
        }

        /// <summary>
        /// Uses the same split as RemakeCylinderListPositions: with auto set,
        /// ReplaceExternalIDsCross runs directly, and otherwise it runs as a progress-view task,
        /// with failures logged and shown in a dialog.
        /// </summary>
        public void FixCylinderExternalIDs(bool auto = false)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                if (auto)
                {
                    ReplaceExternalIDsCross(auto);
                }
                else
                {
                    progressViewActions.ShowProgressView(ViewProgressTaskIDs.FixingCylinderExternalIDs, LanguageManager[nameof(Resources.View_Text_DefaultProgressViewTitle)], false, LanguageManager[nameof(Resources.View_Text_FixingCylinderExternalIDs)], new Action(() => ReplaceExternalIDsCross(auto)), true);
                }
            }
            catch (System.Reflection.TargetInvocationException rte)
            {
                LogManager.LogException(rte.InnerException);
                MessageDialogManager.ShowError(LanguageManager[nameof(Resources.View_MessageDialog_UnhandledFixCylinderExternalIDError)]);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[nameof(Resources.View_MessageDialog_UnhandledFixCylinderExternalIDError)]);
            }
        }

        #endregion Public Methods

        #region Privates Methods

        /// <summary>
        /// Maps the cylinder type to a lockchart side. EM, EE and E_ map to A, ME and _E map to B,
        /// and any other type maps to None.
        /// </summary>
        private LockchartAccessSide DetermineLockchartAccessSideByCylinderType(Cylinder cylinder)
        {
            switch (cylinder.Type)
            {
                case CylinderType.EM:
                case CylinderType.EE:
                case CylinderType.E_:
                    return LockchartAccessSide.A;

                case CylinderType.ME:
                case CylinderType._E:
                    return LockchartAccessSide.B;

                default:
                    return LockchartAccessSide.None;
            }
        }

        /// <summary>
        /// Builds the audit trail filter from the options, checked in a fixed order: Complete wins
        /// over SpecificLines, and SpecificLines wins over SpecificDates. The method returns null
        /// when none of the three flags is set, so callers must handle a missing filter.
        /// </summary>
        private JobExtraDataAuditTrailFilter GetAuditTrailDataFilter(AuditTrailOptionsParameter data)
        {
            if (data.Complete)
            {
                return new JobExtraDataAuditTrailFilter();
            }
            else if (data.SpecificLines)
            {
                return new JobExtraDataAuditTrailFilter(data.AuditEventNumber);
            }
            else if (data.SpecificDates)
            {
                return new JobExtraDataAuditTrailFilter(data.StartDate, data.EndDate);
            }

            return null;
        }

        private JobExtraDataSwitchAuditTrail DetermineAuditTrailParameters(bool state)
        {
            return new JobExtraDataSwitchAuditTrail(state);
        }

        /// <summary>
        /// Runs RemoveFromAccess and turns any failure into a false result, after logging the error
        /// and showing the deleted-cylinder error dialog. It returns true only when every access
        /// record was processed without an exception.
        /// </summary>
        private bool RemoveFromAccessIfExist(Cylinder cylinder)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                RemoveFromAccess(cylinder);
                return true;
            }
            catch (System.Reflection.TargetInvocationException rte)
            {
                LogManager.LogException(rte.InnerException);
                MessageDialogManager.ShowError(LanguageManager[nameof(Resources.View_MessageDialog_UnhandledDeletedCylinderError)]);
                return false;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[nameof(Resources.View_MessageDialog_UnhandledDeletedCylinderError)]);
                return false;
            }
        }

        /// <summary>
        /// Walks every access record in the cylinder's system and clears the slot at the cylinder's
        /// AccessesIndex. Only records whose slot was not already empty are written back, so
        /// records that are already clear cost no update. Exceptions are logged here and then
        /// rethrown to the caller.
        /// </summary>
        private void RemoveFromAccess(Cylinder cylinder)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            try
            {
                ObservableCollection<Accesses> accesses = accessesService.GetAccessesBySystem(cylinder.IDSystem);
                // The count is read once before the loop, so the loop covers the records present
                // when the collection was fetched.
                int accessesCount = accesses.Count;

                for (int i = 0; i < accessesCount; i++)
                {
                    Accesses currentAccess = accesses[i];

                    if (!currentAccess.GetAccess(cylinder.AccessesIndex).IsEmpty())
                    {
                        currentAccess.SetAccess(cylinder.AccessesIndex, AccessTypes.GetEmpty());

                        accessesService.UpdateAccesses(currentAccess);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Creates quantityCylinders cylinders of the given type inside one transaction and reports
        /// progress per item. When group has a nonzero ID, the new cylinders are appended to the
        /// end of that group's block. Otherwise they are placed at the end of the list. On any
        /// exception, the cylinders already created are removed from memory and the error is passed
        /// to the progress view.
        /// </summary>
        private void CreateCylinders(int quantityCylinders, CylinderType type, string namePrefix, int numberingStartAt, int numberingGrowAt, CylinderGroup group)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            IEventActions eventActions = ServiceLocator.Current.GetService<IEventActions>();
            MultipleCylinderCreatedMessage message = new MultipleCylinderCreatedMessage();
            // Starting position for the first CreateCylinder call. It is set past the ungrouped
            // count plus 10000 and raised by one per cylinder, and every branch below later
            // replaces it with the real position.
            int position = ServiceLocator.Current.GetService<ICylindersService>().GetUngroupedCylinders(ProgramContext.Current.System.CurrentSystem.ID).Count + 10000;

            try
            {
                ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                using (TransactionScope tran = DatabaseManager.GenerateAsyncTransactionScope())
                {
                    progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.CreateMultipleCylinders, true, false);

                    progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CreateMultipleCylinders, 0, quantityCylinders, 0);
                    string titleTemplate = LanguageManager[nameof(Resources.View_Text_ProgressBarGenericTextAndProgress)];

                    int numbering = numberingStartAt;
                    // A prefix made only of spaces counts as empty, and cylinders are then created
                    // without a name.
                    bool nameIsNotEmpty = !String.IsNullOrEmpty(namePrefix.Trim());
                    List<Cylinder> internalCylinderGroupCylinders = new List<Cylinder>();

                    if (group != null)
                    {
                        if (group.ID != 0)
                        {
                            // Shifts the positions of items from the slot after the group's last
                            // member onward by quantityCylinders, in both the database and memory,
                            // which opens a gap where the new members will go.
                            cylindersService.MoveCylinderPositionsInDB(ProgramContext.Current.System.CurrentSystem.ID, group.Position + group.CylinderQty + 1, quantityCylinders);
                            cylindersService.MoveCylinderPositionsInMemory(ProgramContext.Current.System.CurrentSystem.ID, group.Position + group.CylinderQty + 1, quantityCylinders);
                        }
                    }

                    for (int i = 0; i < quantityCylinders; i++)
                    {
                        // When the user cancels, the cylinders made so far are dropped from memory
                        // and the message list is cleared, so the catch block has nothing left to
                        // remove.
                        if (progressViewActions.IsCancelRequested(ViewProgressTaskIDs.CreateMultipleCylinders))
                        {
                            ReturnCreatedUninsertedCylinders(message.Cylinders);
                            message.Cylinders.Clear();
                        }

                        progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.CreateMultipleCylinders);

                        string viewMessage = string.Format(titleTemplate, i + 1, quantityCylinders);
                        progressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateMultipleCylinders, viewMessage, 0, quantityCylinders, i + 1);

                        Cylinder currentCylinder = new Cylinder();
                        currentCylinder.CreationMode = CylinderCreationMode.Manually;
                        currentCylinder.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                        // The ID and AccessesIndex come from the system counters, which are saved
                        // by UpdateSystemCounters only after the loop ends.
                        currentCylinder.ID = systemCountersService.GetNextIDCylinder(currentCylinder.IDSystem);
                        currentCylinder.Type = type;
                        currentCylinder.Status = CylinderStatus.InStock;
                        currentCylinder.AccessesIndex = systemCountersService.GetNextCylinderAccessesIndex(currentCylinder.IDSystem);
                        currentCylinder.Position = position;

                        if (nameIsNotEmpty)
                        {
                            // Names follow prefix, space, number. With start 1 and step 2, the
                            // names are "Door 1", "Door 3", "Door 5".
                            currentCylinder.Name = namePrefix + " " + numbering.ToString();
                        }

                        // The numbering advances even when no name is set, so later numbers do not
                        // depend on the prefix.
                        numbering += numberingGrowAt;
                        position++;

                        cylindersService.CreateCylinder(currentCylinder);
                        message.Cylinders.Add(currentCylinder);

                        if (group != null)
                        {
                            if (group.ID != 0)
                            {
                                // Each new member takes the slot right after the current last
                                // member, and CylinderQty grows by one each time. A group at 10
                                // with 3 members places new ones at 14, 15 and so on. These
                                // positions are saved after the loop.
                                currentCylinder.Position = group.Position + group.CylinderQty + 1;
                                currentCylinder.IDCylinderGroup = group.ID;
                                internalCylinderGroupCylinders.Add(currentCylinder);

                                group.CylinderQty++;
                            }
                            else
                            {
                                // A group with ID 0 is treated like no group. The cylinder goes to
                                // the count of cylinders in the system plus the count of groups,
                                // and with 8 cylinders and 2 groups that is position 10.
                                currentCylinder.Position = cylindersService.GetCylindersBySystem(currentCylinder.IDSystem).Count + cylinderGroupsService.CountCylinderGroups(currentCylinder.IDSystem);
                                cylindersService.UpdateCylinder(currentCylinder);
                            }
                        }
                        else
                        {
                            currentCylinder.Position = cylindersService.GetCylindersBySystem(currentCylinder.IDSystem).Count + cylinderGroupsService.CountCylinderGroups(currentCylinder.IDSystem);
                            cylindersService.UpdateCylinder(currentCylinder);
                        }

                        eventActions.GenerateCylinderImportCreationEvent(currentCylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey);

                        LogManager.LogBusiness(new LogBusinessCreateManuallyCylinderMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, nameof(Resources.Log_CreateMultipleCylinders), LogBusinessEntityType.Cylinder, new LogBusinessMechanicalEntityIDInformation(ProgramContext.Current.System.CurrentSystem.SystemNumber, currentCylinder.Name, currentCylinder.Marking)));
                    }

                    if (group != null)
                    {
                        if (group.ID != 0)
                        {
                            // Saves the group with its increased CylinderQty once, after all new
                            // members have been counted.
                            cylinderGroupsService.UpdateCylinderGroup(group);
                        }
                    }

                    foreach (Cylinder internalCylinder in internalCylinderGroupCylinders)
                    {
                        // Each grouped cylinder's position is saved. Group positions from that
                        // slot on are then moved down by one in the database and in memory, and
                        // the cylinder is reparented from no group (0) to its group.
                        cylindersService.UpdateCylinder(internalCylinder);

                        cylinderGroupsService.MoveCylinderGroupPositionsInDB(internalCylinder.IDSystem, internalCylinder.Position, 1);
                        cylinderGroupsService.MoveCylinderGroupPositionsInMemory(internalCylinder.IDSystem, internalCylinder.Position, 1);

                        cylindersService.ChangeParentCylinderGroup(internalCylinder.IDSystem, internalCylinder, 0, internalCylinder.IDCylinderGroup);
                    }

                    systemCountersService.UpdateSystemCounters();

                    // The transaction is completed before the update messages and the creation
                    // message are sent, so listeners only hear about committed cylinders.
                    tran.Complete();

                    foreach (Cylinder cyl in internalCylinderGroupCylinders)
                    {
                        // For each new group member, a parameter records the change of parent
                        // group from 0 to its group just before the update message is processed.
                        ParameterManager.AddParameter(new CylinderChangedFromCylinderGroupParameter(0, cyl.IDCylinderGroup));
                        MessageManager.Process<CylinderUpdatedMessage>(new CylinderUpdatedMessage(cyl));
                    }

                    MessageManager.Send(message);
                    progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CreateMultipleCylinders);
                }
            }
            catch (Exception ex)
            {
                // Cylinders created before the failure are removed from memory.
                ReturnCreatedUninsertedCylinders(message.Cylinders);
                progressViewActions.ThrowProgressException(ViewProgressTaskIDs.CreateMultipleCylinders, ex);
            }
        }

        /// <summary>
        /// Removes each listed cylinder from the service's in-memory store. The count is read once
        /// before the loop, and the list itself is left unchanged.
        /// </summary>
        private void ReturnCreatedUninsertedCylinders(List<Cylinder> systemCylinders)
        {
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            int cylindersCount = systemCylinders.Count;

            for (int i = 0; i < cylindersCount; i++)
            {
                cylindersService.RemoveCylinderFromMemory(systemCylinders[i]);
            }
        }

        #endregion Privates Methods
    }
}
