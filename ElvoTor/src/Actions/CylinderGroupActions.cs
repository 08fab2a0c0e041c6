/*
 * Drives creation, editing and deletion of cylinder groups, and builds the cylinder lists used to
 * choose group members. Create and update first check for a duplicate name, then pass a private
 * worker to a progress view. Each worker runs in one database transaction: it renumbers cylinders
 * and groups in a shared position sequence, writes the group's slot in each accesses record, and
 * then sends a message and a business log entry. Deletion refuses groups that still have
 * cylinders, clears the group's accesses through a nested progress view, and shifts later
 * positions by -1, first in the database and then in memory. Services are resolved lazily through
 * the service locator.
 */
using ElvoTor.Types.Cylinders;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Logs.LogBusinessMessages.CylinderGroups;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ElvoTor.Context;
using ElvoTor.Types.CKeys;
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers;
using System.Linq;
using System.Transactions;
using ElvoTor.Messages.CylinderGroups;
using System.Reflection;
using ElvoTor.Types.Accesses;
using ElvoTor.DataModel.Lists.CylinderList;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Clase CylinderGroupActions
    /// </summary>
    public class CylinderGroupActions : ActionsBase, ICylinderGroupActions
    {

        #region Fields

        /// <summary>
        /// Cache behind _CylinderGroupsService; it stays null until that property is first read.
        /// </summary>
        private ICylinderGroupsService _cylinderGroupsService;

        /// <summary>
        /// Cache behind _CylindersService, filled on first read of that property.
        /// </summary>
        private ICylindersService _cylindersService;

        /// <summary>
        /// Cache behind _ProgressViewActions, filled on first read of that property.
        /// </summary>
        private IProgressViewActions _progressViewActions;

        #endregion Fields

        #region Services

        /// <summary>
        /// Resolves the service from the locator on first access and stores it in the field. If the
        /// locator returns null, the lookup is repeated on the next access.
        /// </summary>
        private ICylinderGroupsService _CylinderGroupsService => this._cylinderGroupsService ?? (this._cylinderGroupsService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylinderGroupsService>());

        /// <summary>
        /// Same lazy pattern as above for the cylinders service.
        /// </summary>
        private ICylindersService _CylindersService => this._cylindersService ?? (this._cylindersService = ServiceLocator.Current.GetService<ElvoTor.Services.Interfaces.ICylindersService>());

        /// <summary>
        /// Same lazy pattern for the progress view actions that run and report the create and
        /// update workers.
        /// </summary>
        private IProgressViewActions _ProgressViewActions => this._progressViewActions ?? (this._progressViewActions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>());

        #endregion Services
      
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CylinderGroupActions() : base()
        {
        }

        #endregion Constructors

        #region Methods - ICylinderGroupActions

        /// <summary>
        /// Método ShowCard
        /// </summary>
        public void ShowCard()
        {
            // Shows the cylinder group card as a dialog through the shared view manager.
            Views.Cylinders.ViewCylinderGroupCard viewCylinderGroupCard = ViewManager.ShowViewDialog<Views.Cylinders.ViewCylinderGroupCard>(
                "CylinderGroupCard");
        }

        /// <summary>
        /// Método ShowContextMenu
        /// </summary>
        public void ShowContextMenu()
        {
            // Shows the cylinder group context menu as a dialog, passing the CylinderGroup
            // resource key itself rather than a translated string.
            Views.Cylinders.ViewContextMenuCylinderGroup viewContextMenuCylinderGroup = ViewManager.ShowViewDialog<Views.Cylinders.ViewContextMenuCylinderGroup>(LangResources.CylinderGroup);
        }

        /// <summary>
        /// Método GetUngroupedCylinders
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<CylinderInCylinderGroupItem> GetUngroupedCylinders(int idSystem)
        {
            // The cylinders service decides which of the system's cylinders count as ungrouped.
            ObservableCollection<Cylinder> cylindersObsColl = this._CylindersService.GetUngroupedCylinders(idSystem);
            // Sorting by Position ascending makes the list follow the system's position order. An
            // empty result yields an empty collection.
            List<Cylinder> cylinders = cylindersObsColl.OrderBy(c => c.Position).ToList();

            ObservableCollection<CylinderInCylinderGroupItem> cylindersInGroup = new ObservableCollection<CylinderInCylinderGroupItem>();

            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                // Each cylinder is wrapped as it is; this method never sets Checked, so items keep
                // the wrapper's default.
                CylinderInCylinderGroupItem item = new CylinderInCylinderGroupItem(cylinders[i]);
                cylindersInGroup.Add(item);
            }

            return cylindersInGroup;
        }

        /// <summary>
        /// Método GetGroupedAndUngroupedCylinders
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<CylinderInCylinderGroupItem> GetGroupedAndUngroupedCylinders(CylinderGroup cylinderGroup)
        {
            // Loads every cylinder of the group's system. The list is scanned twice below, once
            // for members of this group and once for ungrouped cylinders.
            ObservableCollection<Cylinder> cylindersObsColl = this._CylindersService.GetCylindersBySystem(cylinderGroup.IDSystem);
            // mappedCylinders is a scratch buffer refilled for each pass. unmappedCylinders is the
            // collection returned, and it holds the results of both passes.
            ObservableCollection<CylinderInCylinderGroupItem> mappedCylinders = new ObservableCollection<CylinderInCylinderGroupItem>();
            ObservableCollection<CylinderInCylinderGroupItem> unmappedCylinders = new ObservableCollection<CylinderInCylinderGroupItem>();
            List<CylinderInCylinderGroupItem> toBeOrdered = new List<CylinderInCylinderGroupItem>();

            int count = cylindersObsColl.Count;
            for (int i = 0; i < count; i++)
            {
                Cylinder cylinder = cylindersObsColl[i];

                // First pass: members of this group are marked Checked so the picker shows them
                // selected. Cylinders belonging to some other group match neither pass and are
                // left out.
                if (cylinder.IDCylinderGroup == cylinderGroup.ID)
                {
                    CylinderInCylinderGroupItem item = new CylinderInCylinderGroupItem(cylinder);
                    item.Checked = true;
                    mappedCylinders.Add(item);
                }
            }

            // Members are appended first, in Position order. Example: members at positions 5 and 2
            // plus an ungrouped cylinder at 3 give [2 checked, 5 checked, 3 unchecked].
            toBeOrdered = mappedCylinders.OrderBy(c => c.Cylinder.Position).ToList();

            foreach (var item in toBeOrdered)
            {
                unmappedCylinders.Add(item);
            }

            // Both buffers are emptied so the second pass does not append the members a second
            // time.
            mappedCylinders.Clear();
            toBeOrdered.Clear();

            for (int i = 0; i < count; i++)
            {
                Cylinder cylinder = cylindersObsColl[i];

                // Second pass: cylinders with IDCylinderGroup 0 stay unchecked and are appended
                // after the members, in their own Position order.
                if (cylinder.IDCylinderGroup == 0)
                {
                    CylinderInCylinderGroupItem item = new CylinderInCylinderGroupItem(cylinder);
                    mappedCylinders.Add(item);
                }
            }

            toBeOrdered = mappedCylinders.OrderBy(c => c.Cylinder.Position).ToList();

            foreach (var item in toBeOrdered)
            {
                unmappedCylinders.Add(item);
            }

            return unmappedCylinders;
        }

        /// <summary>
        /// Método CreateCylinderGroup
        /// </summary>
        /// <param name="cylinderGroup"></param>
        /// <param name="MappedAndUnmappedCylinders"></param>
        /// <returns></returns>
        public bool CreateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            // Es necsario comprobar si existe otro grupo de cilindros con el mismo nombre
            if (this._CylinderGroupsService.ExistsCylinderGroupName(cylinderGroup.IDSystem, cylinderGroup.Name))
            {
                // A name already used in the system stops creation before any worker runs. The
                // user sees an information dialog and false is returned.
                MessageDialogManager.ShowInformation((LanguageManager[LangResources.CylinderGroupAlreadyExists]));
                // Closes the progress view registered under the create task ID before returning.
                this._ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.CreateCylinderGroup);
                return false;
            }

            try
            {
                // ShowProgressView runs _CreateCylinderGroup as its action. True is returned once
                // this call comes back, because failures inside the worker are handed to
                // ThrowProgressException there.
                this._ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager[LangResources.ProcessInProgress], false, LanguageManager[LangResources.CylinderGroupCreation], () => this._CreateCylinderGroup(cylinderGroup, MappedAndUnmappedCylinders), true);
                return true;
            }
            catch (Exception e)
            {
                // Any exception that escapes ShowProgressView is logged, reported with a creation
                // error dialog, and turned into a false result.
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LangResources.ErrorWhenCreatingCylinderGroup]);
                return false;
            }
        }

        /// <summary>
        /// Método UpdateCylinderGroup
        /// </summary>
        /// <param name="cylinderGroup"></param>
        /// <param name="MappedAndUnmappedCylinders"></param>
        /// <returns></returns>
        public bool UpdateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            // Es necsario comprobar si existe otro grupo de cilindros con el mismo nombre
            if (this._CylinderGroupsService.ExistsCylinderGroupName(cylinderGroup, cylinderGroup.Name))
            {
                // The duplicate check uses the overload that takes the group object instead of the
                // system ID. On a match nothing is changed and false is returned.
                MessageDialogManager.ShowInformation((LanguageManager[LangResources.CylinderGroupAlreadyExists]));
                // Closes the progress view registered under the update task ID before returning.
                this._ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateCylinderGroup);
                return false;
            }

            try
            {
                // Same pattern as creation: _UpdateCylinderGroup runs as the progress view action,
                // and true is returned once the call comes back.
                this._ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.UpdateCylinderGroup, LanguageManager[LangResources.ProcessInProgress], false, LanguageManager[LangResources.CylinderGroupEdition], () => this._UpdateCylinderGroup(cylinderGroup, MappedAndUnmappedCylinders), true);
                return true;
            }
            catch (Exception e)
            {
                // An exception escaping the progress view is logged and shown as an edit error,
                // and false is returned.
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LangResources.ErrorWhenEditingCylinderGroup]);
                return false;
            }
        }

        /// <summary>
        /// Método DeleteCylinderGroup
        /// </summary>
        public void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroup, bool showMessage = true)
        {
            // A group that still has cylinders cannot be deleted. The cylinders service is asked
            // for members of the underlying group, and any count above zero ends the method with
            // an information dialog.
            if (this._CylindersService.GetCylindersByCylinderGroup(cylinderGroup.UnderlyingCylinderGroup).Count > 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager[LangResources.GroupCannotBeRemoved]);
                return;
            }

            // With showMessage false, both the confirmation and the final success dialog are
            // skipped. The membership check above still applies.
            if (showMessage)
            {
                // Se solicita confirmación
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[LangResources.DoYouWantToRemoveCylinderGroup]) != MessageDialogButtonType.Yes)
                {
                    return; // El usuario ha dicho que no quiere eliminar el grupo de cilindros
                }
            }

            try
            {
                // Deleting the row, clearing accesses and shifting positions share one
                // TransactionScope. If any step throws, or the method returns early, Complete is
                // never called and disposing the scope rolls the work back.
                using (TransactionScope transaction = DatabaseManager.GenerateTransactionScope())
                {
                    // The group row is removed first. The next statement clears its accesses and
                    // leaves the method when that cleanup reports failure; in that case no shift,
                    // message or log entry follows.
                    this._CylinderGroupsService.DeleteCylinderGroup(cylinderGroup.UnderlyingCylinderGroup);

                    // Necesitamos eliminar los accesos basados en el tipo CylindersAccess, referidos a este grupo de cilindros
                    if (this._DeleteCylinderGroupAccesses(cylinderGroup.UnderlyingCylinderGroup) is false) return;

                    (int idSystem, int position) = (cylinderGroup.UnderlyingCylinderGroup.IDSystem, cylinderGroup.UnderlyingCylinderGroup.Position);

                    // Cylinders and groups share one position sequence, so both services are asked
                    // to shift relative to the deleted group's position by -1. Example: removing a
                    // group at position 4 calls both with 4 and -1.
                    this._CylindersService.MoveCylinderPositionsInDB(idSystem, position, -1);
                    this._CylinderGroupsService.MoveCylinderGroupPositionsInDB(idSystem, position, -1);

                    // Complete comes before the in-memory shifts, so cached objects change only
                    // after every database step has succeeded. An earlier exception leaves memory
                    // untouched while the scope rolls back.
                    transaction.Complete();

                    this._CylindersService.MoveCylinderPositionsInMemory(idSystem, position, -1);
                    this._CylinderGroupsService.MoveCylinderGroupPositionsInMemory(idSystem, position, -1);
                }

                // Subscribers receive the list adapter, not just the underlying group.
                MessageManager.Send(new CylinderGroupDeletedMessage(cylinderGroup));

                // The business log identifies the group through a custom identity generated from
                // the deleted group object, which is still held in memory.
                LogManager.LogBusiness(new LogBusinessDeleteCylinderGroupMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, LangResources.DeleteCylinderGroup, 
                    LogBusinessEntityType.CylinderGroup, new LogBusinessCustomEntityIDInformation(new CylinderGroupCustomIDGenerator().GenerateCustomIdentity(cylinderGroup.UnderlyingCylinderGroup))));

                // The success dialog appears only when the caller asked for messages.
                if (showMessage)
                    MessageDialogManager.ShowInformation((LanguageManager[LangResources.CylinderGroupRemoved]));
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported with a removal error dialog. One thrown
                // inside the transaction block also prevents the message and the business log
                // above.
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LangResources.ErrorWhenRemovingCylinderGroup]);
            }
        }

        #endregion Methods - ICylinderGroupActions

        #region Methods - External Actions

        /// <summary>
        /// Método _FilterSelectedCylinders
        /// </summary>
        /// <param name="MappedAndUnmappedCylinders"></param>
        private List<Cylinder> _FilterSelectedCylinders(ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            // Collects the Cylinder of every Checked item, keeping the order of the incoming
            // collection. An empty or all-unchecked collection yields an empty list.
            List<Cylinder> cylinders = new List<Cylinder>();

            int count = MappedAndUnmappedCylinders.Count;
            for (int i = 0; i < count; i++)
            {
                if (MappedAndUnmappedCylinders[i].Checked)
                {
                    cylinders.Add(MappedAndUnmappedCylinders[i].Cylinder);
                }
            }

            return cylinders;
        }

        /// <summary>
        /// Method _DeleteCylinderGroupAccesses
        /// </summary>
        /// <param name="cylinderGroup"></param>
        private bool _DeleteCylinderGroupAccesses(CylinderGroup cylinderGroup)
        {
            // Resolves the progress view actions directly from the locator instead of going
            // through the cached property.
            IProgressViewActions _ProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                // Runs the clearing worker under its own task ID. True is returned once
                // ShowProgressView comes back.
                _ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.DeleteCylinderGroupAccesses, LanguageManager[LangResources.ProcessInProgress], false, LanguageManager[LangResources.DeleteCylinderGroupAccessesProcessDescription], () => this._DeleteCylinderGroupAccesses_ProgressViewAction(cylinderGroup), true);
                return true;
            }
            catch (TargetInvocationException t)
            {
                // For a TargetInvocationException the inner exception is logged, so the log shows
                // the underlying error rather than the wrapper.
                LogManager.LogException(t.InnerException);
                MessageDialogManager.ShowError(LanguageManager[LangResources.ErrorWhileSynchronizingCylinderGroupsWhenDeletingCylinderGroup]);
                return false;
            }
            catch (Exception e)
            {
                // Any other exception is logged as it is. Both branches show the same error and
                // return false, which makes DeleteCylinderGroup leave its transaction without
                // completing it.
                LogManager.LogException(e);
                MessageDialogManager.ShowError(LanguageManager[LangResources.ErrorWhileSynchronizingCylinderGroupsWhenDeletingCylinderGroup]);
                return false;
            }
        }

        #endregion Methods - External Actions

        #region ProgressView Actions

        /// <summary>
        /// Método _CreateCylinderGroup
        /// </summary>
        /// <param name="cylinderGroup"></param>
        /// <param name="MappedAndUnmappedCylinders"></param>
        private void _CreateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            try
            {
                // Local service instances used by the worker, alongside the cached properties used
                // for some of the saves.
                IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                ICylinderGroupsService cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                // First status text shown while the counts and selection are prepared.
                this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager[LangResources.SynchronizingObjects], string.Empty);

                // The counts are taken before the transaction, for the system ID carried by the
                // incoming group. Together they set the new group's position.
                int cylindersCount = ServiceLocator.Current.GetService<ICylindersService>().CountCylinders(cylinderGroup.IDSystem);
                int cylinderGroupsCount = ServiceLocator.Current.GetService<ICylinderGroupsService>().CountCylinderGroups(cylinderGroup.IDSystem);

                // Only Checked items become members of the new group.
                List<Cylinder> selectedCylinders = this._FilterSelectedCylinders(MappedAndUnmappedCylinders);
                // The old position of each selected cylinder is kept, because existing groups are
                // later shifted by how many of these positions lay below them.
                List<int> cylindersPositionsBefore = new List<int>();

                foreach (var cylinder in selectedCylinders)
                    cylindersPositionsBefore.Add(cylinder.Position);

                // pos holds the next position to give a member cylinder. It is set once the
                // group's own position is known.
                int pos = 0;

                using (var transaction = DatabaseManager.GenerateTransactionScope())
                {
                    // The group's system is overwritten with the current system's ID, and every
                    // later query in the transaction uses this value.
                    cylinderGroup.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;

                    ISystemCountersService _systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

                    // Obtenemos el ID y el índice de accesos del grupo de cilindros
                    int id = _systemCountersService.GetNextIDCylinderGroup(cylinderGroup.IDSystem);
                    // ID and AccessesIndex both come from the per-system counters. AccessesIndex
                    // is the slot this group uses in every accesses record.
                    cylinderGroup.ID = id;
                    cylinderGroup.AccessesIndex = _systemCountersService.GetNextCylinderAccessesIndex(cylinderGroup.IDSystem);

                    // Hay que hacer coincidir la posición del grupo de cilindros con las de los cilindros que se han agregado a él 
                    cylinderGroup.Position = (cylindersCount + cylinderGroupsCount) - selectedCylinders.Count + 1;
                    // The group takes the slot after every entry that stays outside it, and its
                    // members follow from the next position. Example: 6 cylinders, 0 groups and 2
                    // selected give the group 6 - 2 + 1 = 5, so pos starts at 6 and the members
                    // get 6 and 7.
                    pos = cylinderGroup.Position + 1;

                    // Fijar la cantidad de cilindros del grupo de cilindros
                    cylinderGroup.CylinderQty = selectedCylinders.Count;

                    // The counters are updated only after both the ID and the accesses index have
                    // been taken from them.
                    _systemCountersService.UpdateSystemCounters();

                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager[LangResources.DefaultAccessesSynchronization], string.Empty);

                    // Every accesses record of the system is checked. Only records with an entry
                    // for at least one selected cylinder receive a value in the group's slot.
                    ObservableCollection<Accesses> accessesObsColl = accessesService.GetAccessesBySystem(cylinderGroup.IDSystem); // Correspondiente a los cilindros del sistema.
                    int accessesCount = accessesObsColl.Count;
                    // From here on, cylindersCount holds the number of selected cylinders, not the
                    // system total.
                    cylindersCount = selectedCylinders.Count; // Representa los cilindros del sistema pero solo los que se agregaron al grupo de cilindros.

                    for (int i = 0; i < accessesCount; i++)
                    {
                        Accesses accesses = accessesObsColl[i];

                        bool containsAnySelectedCylinder = false;
                        for (int j = 0; j < cylindersCount; j++)
                        {
                            Cylinder cylinder = selectedCylinders[j];
                            // The scan stops at the first selected cylinder with a non-empty
                            // entry, because one is enough.
                            if (!accesses.GetAccess(cylinder.AccessesIndex).IsEmpty())
                            {
                                containsAnySelectedCylinder = true;
                                break;
                            }
                        }

                        if (containsAnySelectedCylinder)
                        {
                            (int idSystem, int accessesIndex) = (cylinderGroup.IDSystem, cylinderGroup.AccessesIndex);

                            // For CKey records, the value depends on the key's type: Master,
                            // SubMaster and Normal each get their matching ON pair, and any other
                            // type gets CKeyOFF. Records of every other key type get CKeyOFF.
                            if (accesses.ID.KeyType == AccessesKeyType.CKey)
                            {
                                // The key is looked up per record, by the record's IDKey, within
                                // the group's system.
                                CKey cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(idSystem, accesses.ID.IDKey);

                                if (cKey.Type == CKeyType.Master)
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.MasterCKeyON, AccessType.MasterCKeyON));
                                }
                                else if (cKey.Type == CKeyType.SubMaster)
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.SubMasterCKeyON, AccessType.SubMasterCKeyON));
                                }
                                else if (cKey.Type == CKeyType.Normal)
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.NormalCKeyON, AccessType.NormalCKeyON));
                                }
                                else
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.CKeyOFF));
                                }
                            }
                            else
                            {
                                accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.CKeyOFF));
                            }

                            // Only records that received a value are saved; the others are left as
                            // loaded.
                            accessesService.UpdateAccesses(accesses);
                        }
                    }

                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.CreateCylinderGroup, LanguageManager[LangResources.MappingCylinders], string.Empty);

                    // All cylinders of the system in Position order. The loop below walks them
                    // from lowest to highest to decide where each one moves.
                    List<Cylinder> cylinders = cylindersService.GetCylindersBySystem(cylinderGroup.IDSystem).OrderBy(c => c.Position).ToList();
                    List<Cylinder> cylindersShouldGoDown = new List<Cylinder>();
                    List<Cylinder> cylindersShouldGoUp = new List<Cylinder>();

                    cylindersCount = cylinders.Count;
                    // count tracks how many selected cylinders have been passed so far in the
                    // walk.
                    int count = 0;

                    // Changes the bar mode before per-cylinder progress is reported.
                    this._ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.CreateCylinderGroup, true, false);

                    string progressFormat = LanguageManager[LangResources.ProcessingCylinders];
                    string progressText = string.Format(progressFormat, 0, cylindersCount);

                    this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateCylinderGroup, progressText, 0, cylindersCount, 0);

                    for (int i = 0; i < cylindersCount; i++)
                    {
                        progressText = string.Format(progressFormat, i + 1, cylindersCount);
                        this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateCylinderGroup, progressText, 1, cylindersCount, i + 1);

                        Cylinder cylinder = cylinders[i];

                        // Selected cylinders are matched with List.Contains. Each one takes the
                        // group's ID, receives the next consecutive position from pos, and is
                        // queued for the second write pass.
                        if (selectedCylinders.Contains(cylinder))
                        {
                            cylinder.IDCylinderGroup = cylinderGroup.ID;
                            cylindersService.ChangeParentCylinderGroup(cylinderGroup.IDSystem, cylinder, 0, cylinderGroup.ID);
                            cylinder.Position = pos;
                            pos++;

                            cylindersShouldGoDown.Add(cylinder);
                            count++;
                        }
                        else if (count > 0)
                        {
                            // A non-selected cylinder that comes after at least one selected one
                            // moves up by the number of selected cylinders passed, and is also
                            // parked 1000000 lower; the third pass adds that offset back.
                            // Cylinders before the first selected one are untouched. Example: with
                            // A..F at 1..6 and B and D selected, C nets 2, E and F net 3 and 4,
                            // and B and D get 6 and 7.
                            cylinder.Position -= (count + 1000000);
                            cylindersShouldGoUp.Add(cylinder);
                        }
                    }

                    // The bar total counts three passes: the parked cylinders, the members, and
                    // the parked cylinders again when their offset is removed.
                    int totalCountProcess = (cylindersShouldGoUp.Count + cylindersShouldGoDown.Count) + cylindersShouldGoUp.Count; // (1, ..., n, n+1...) ... n es el número de los que se van hacia abajo. los restantes se van hacia arriba.
                    int actualCounter = 0;

                    // The same MovingCylindersDown text is used for all three passes.
                    progressFormat = LanguageManager[LangResources.MovingCylindersDown];
                    progressText = string.Format(progressFormat, actualCounter, totalCountProcess);

                    this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateCylinderGroup, progressText, 0, totalCountProcess, actualCounter);

                    cylindersCount = cylindersShouldGoUp.Count;
                    // First pass: parked cylinders are written from the last index down, while
                    // still holding their offset positions, which lie far below the range being
                    // rewritten.
                    for (int i = cylindersCount - 1; i >= 0; i--)
                    {
                        actualCounter++;
                        progressText = string.Format(progressFormat, actualCounter, totalCountProcess);
                        this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateCylinderGroup, progressText, 0, totalCountProcess, actualCounter);

                        _CylindersService.UpdateCylinder(cylindersShouldGoUp[i]); // Se envían los q hay q mover hacia arriba
                    }

                    cylindersCount = cylindersShouldGoDown.Count;
                    // Second pass: members are written at their final positions, also from the
                    // last index down, after the parked cylinders have been stored at their offset
                    // positions.
                    for (int i = cylindersCount - 1; i >= 0; i--)
                    {
                        actualCounter++;
                        progressText = string.Format(progressFormat, actualCounter, totalCountProcess);
                        this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateCylinderGroup, progressText, 0, totalCountProcess, actualCounter);

                        _CylindersService.UpdateCylinder(cylindersShouldGoDown[i]); // Se envían los q hay q mover hacia abajo
                    }

                    cylindersCount = cylindersShouldGoUp.Count;
                    for (int i = cylindersCount - 1; i >= 0; i--)
                    {
                        actualCounter++;
                        progressText = string.Format(progressFormat, actualCounter, totalCountProcess);
                        this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateCylinderGroup, progressText, 0, totalCountProcess, actualCounter);

                        // Third pass: the offset is removed, leaving each parked cylinder at its
                        // final position. In the example, C, E and F end at 2, 3 and 4.
                        cylindersShouldGoUp[i].Position += 1000000;
                        _CylindersService.UpdateCylinder(cylindersShouldGoUp[i]);
                    }

                    // Existing groups are read before the new group is created, so the new group
                    // is not among them and keeps the position computed above.
                    ObservableCollection<CylinderGroup> cylinderGroupsObsColl = this._CylinderGroupsService.GetCylinderGroupsBySystem(cylinderGroup.IDSystem);
                    List<CylinderGroup> cylinderGroups = cylinderGroupsObsColl.ToList();

                    count = cylinderGroupsObsColl.Count;

                    progressFormat = LanguageManager[LangResources.SynchronizingCylinderGroups];
                    progressText = string.Format(progressFormat, 0, count);

                    // Every existing group is saved in this loop, whether or not its position
                    // changed.
                    for (int i = 0; i < count; i++)
                    {
                        progressText = string.Format(progressFormat, i + 1, count);
                        this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.CreateCylinderGroup, progressText, 0, count, i + 1);

                        CylinderGroup cg = cylinderGroups[i];
                        int countOfPreviousExistingCylinders = 0;

                        foreach (int positionBefore in cylindersPositionsBefore)
                        {
                            // Cualquier grupo de cilindros que tenga una posición mayor que cualquiera de las previas posiciones de los cilindros asignados a este nuevo grupo, se desplaza
                            if (positionBefore < cg.Position) countOfPreviousExistingCylinders++;
                        }

                        // A group moves down by the number of selected cylinders whose old
                        // position was below it. Example: a group at 5, with members taken from
                        // positions 2 and 7, counts one and moves to 4.
                        if (countOfPreviousExistingCylinders > 0)
                        {
                            // Decrementa la posición del grupo de cilindros existente en tantas posiciones como cilindros asignados al nuevo grupo estaban por encima de él.
                            cg.Position -= countOfPreviousExistingCylinders;
                        }

                        this._CylinderGroupsService.UpdateCylinderGroup(cg);
                    }

                    // The new group row is written last, after every cylinder and existing group
                    // already has its new position.
                    cylinderGroupsService.CreateCylinderGroup(cylinderGroup);

                    transaction.Complete();
                }

                // The created message, business log entry and success dialog follow only after the
                // transaction block has finished. The message carries the selected cylinders.
                MessageManager.Send(new CylinderGroupCreatedMessage(cylinderGroup, selectedCylinders)); // Mensaje que ha sido agregado un grupo de cilindros

                LogManager.LogBusiness(new LogBusinessCreateCylinderGroupMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, LangResources.CreateCylinderGroup, 
                    LogBusinessEntityType.CylinderGroup, new LogBusinessCustomEntityIDInformation(new CylinderGroupCustomIDGenerator().GenerateCustomIdentity(cylinderGroup))));

                MessageDialogManager.ShowInformation(LanguageManager[LangResources.CylinderGroupCreated]);
                // On success the worker closes its own progress view.
                this._ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.CreateCylinderGroup);

            }
            catch (Exception ex)
            {
                // Any failure inside the worker, including one that rolls back the transaction, is
                // passed to the progress view under the create task ID.
                this._ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.CreateCylinderGroup, ex);
            }
        }

        /// <summary>
        /// Método _UpdateCylinderGroup
        /// </summary>
        /// <param name="cylinderGroup"></param>
        /// <param name="MappedAndUnmappedCylinders"></param>
        private void _UpdateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders)
        {
            try
            {
                // Local accesses service used for the accesses updates at the end of the worker.
                IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
                ObservableCollection<Cylinder> cylindersObservableCollection;

                this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateCylinderGroup, LanguageManager[LangResources.SynchronizingObjects], string.Empty);

                // Current members are read before any change and serve as the baseline for the
                // diff below.
                cylindersObservableCollection = this._CylindersService.GetCylindersByCylinderGroup(cylinderGroup);

                List<Cylinder> selectedCylinders = this._FilterSelectedCylinders(MappedAndUnmappedCylinders);
                List<Cylinder> cylindersToUnmap = new List<Cylinder>();
                List<Cylinder> cylindersToMap = new List<Cylinder>();
                // The member count is kept from the incoming object, because cylinderGroup is
                // replaced further down.
                int lastCylinderQty = cylinderGroup.CylinderQty;

                using (var transaction = DatabaseManager.GenerateTransactionScope())
                {
                    // The transaction covers the position rewrite, the group rows and the accesses
                    // updates.
                    int count = selectedCylinders.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Algún cilindro seleccionado para el grupo no está en la lista de los q estaban previamente asignados a este grupo
                        if (!this._ExistsCylinderIn(cylindersObservableCollection, selectedCylinders[i]))
                        {
                            // Selected cylinders that are not among the current members are to be
                            // added; matching is by ID.
                            cylindersToMap.Add(selectedCylinders[i]);
                        }
                    }

                    count = cylindersObservableCollection.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Algún cilindro que previamente se había asignado a este grupo no corresponde a ninguno de los q ahora están seleccionados
                        if (this._NotExistsCylinderIn(selectedCylinders, cylindersObservableCollection[i]))
                        {
                            // Current members that are no longer selected are to be removed. A
                            // cylinder that is both selected and already a member lands in neither
                            // list.
                            cylindersToUnmap.Add(cylindersObservableCollection[i]);
                        }
                    }

                    ObservableCollection<CylinderGroup> cylinderGroupsObsColl = this._CylinderGroupsService.GetCylinderGroupsBySystem(cylinderGroup.IDSystem);
                    IEnumerable <CylinderGroup> cylinderGroupsObsCollFiltered = cylinderGroupsObsColl.Where(c => c.ID == cylinderGroup.ID);
                    string name = cylinderGroup.Name; // Nombre previo a la edición
                    // The incoming object is replaced by the stored group with the same ID, and
                    // only the edited Name is carried over. ToList()[0] throws if the system has
                    // no group with that ID.
                    cylinderGroup = cylinderGroupsObsCollFiltered.ToList()[0]; // No es necesario usar la lista modificada, ya q es un cylindergroup modificado pero con el mismo ID q el que teniamos inicialmente
                    cylinderGroup.Name = name;

                    // Every cylinder and group whose position changes is collected here once, by
                    // ID, and saved later.
                    List<Cylinder> listToGoDown = new List<Cylinder>();
                    List<CylinderGroup> cylinderGroupToGoDown = new List<CylinderGroup>();

                    // Position-ordered snapshots of all cylinders and groups. Positions are
                    // adjusted on these objects before anything is written.
                    List<Cylinder> cylindersByPosition = this._CylindersService.GetCylindersBySystem(cylinderGroup.IDSystem).OrderBy(c => c.Position).ToList();
                    List<CylinderGroup> cylinderGroupsByPosition = cylinderGroupsObsColl.OrderBy(c => c.Position).ToList();

                    // Es necesario actualizar las posiciones de los cilindros, ya sea que se agreguen o eliminen cilindros del grupo. 

                    count = cylindersToUnmap.Count;
                    // Removing a member: every entry above its current position moves down by one,
                    // then the cylinder goes to the very end. Example: with 7 cylinders and 2
                    // groups, removing the cylinder at 4 moves entries 5..9 to 4..8 and the
                    // removed cylinder to 9.
                    for (int i = 0; i < count; i++)
                    {
                        Cylinder cylinderToUnmap = cylindersToUnmap[i];
                        cylinderToUnmap.IDCylinderGroup = 0; // Sin grupo de cilindros

                        int byPositionCount = cylindersByPosition.Count;
                        for (int j = 0; j < byPositionCount; j++)
                        {
                            // The cylinder itself is excluded so that it is not shifted along with
                            // the entries above it.
                            if (cylindersByPosition[j].ID != cylinderToUnmap.ID)
                            {
                                if (cylindersByPosition[j].Position > cylinderToUnmap.Position)
                                {
                                    Cylinder cyl = cylindersByPosition[j];
                                    cyl.Position -= 1;

                                    if (!listToGoDown.Any(c => c.ID == cyl.ID)) listToGoDown.Add(cylindersByPosition[j]);
                                }
                            }
                        }

                        byPositionCount = cylinderGroupsByPosition.Count;
                        for (int j = 0; j < byPositionCount; j++)
                        {
                            // Groups share the same sequence, so groups above the removed cylinder
                            // also move down by one.
                            if (cylinderGroupsByPosition[j].Position > cylinderToUnmap.Position)
                            {
                                CylinderGroup cg = cylinderGroupsByPosition[j];
                                cg.Position -= 1;

                                if (!cylinderGroupToGoDown.Any(c => c.ID == cg.ID)) cylinderGroupToGoDown.Add(cylinderGroupsByPosition[j]);
                            }
                        }

                        // Se mueve la posición de este cilindro hacia el final
                        cylinderToUnmap.Position = cylindersByPosition.Count + cylinderGroupsByPosition.Count;

                        // The instance from cylindersByPosition with the same ID is queued for
                        // saving. ToList()[0] requires that instance to exist there.
                        if (!listToGoDown.Any(c => c.ID == cylinderToUnmap.ID)) listToGoDown.Add(cylindersByPosition.Where(c => c.ID == cylinderToUnmap.ID).ToList()[0]);
                    }

                    // Cilindros que se mapean al grupo, ordenados por posición
                    cylindersToMap = cylindersToMap.OrderBy(c => c.Position).ToList();

                    // Members are added lowest position first, so each new one lands right after
                    // the one added before it.
                    count = cylindersToMap.Count;
                    for (int i = 0; i < count; i++)
                    {
                        Cylinder cylinderToMap = cylindersToMap[i];
                        // The cylinder takes the group's ID before its position is reworked.
                        cylinderToMap.IDCylinderGroup = cylinderGroup.ID;

                        // Se desplazan hacia arriba
                        // 1. Cilindros
                        int byPositionCount = cylindersByPosition.Count;
                        // Step one takes the cylinder out of its current slot by moving every
                        // other cylinder, and every group, above it down by one.
                        for (int j = 0; j < byPositionCount; j++)
                        {
                            if (cylindersByPosition[j].ID != cylinderToMap.ID)
                            {
                                if (cylindersByPosition[j].Position > cylinderToMap.Position)
                                {
                                    Cylinder cyl = cylindersByPosition[j];
                                    cyl.Position -= 1;

                                    if (!listToGoDown.Any(c => c.ID == cyl.ID)) listToGoDown.Add(cylindersByPosition[j]);
                                }
                            }
                        }

                        // 2. Grupos
                        byPositionCount = cylinderGroupsByPosition.Count;

                        for (int j = 0; j < byPositionCount; j++)
                        {
                            if (cylinderGroupsByPosition[j].Position > cylinderToMap.Position)
                            {
                                CylinderGroup cg = cylinderGroupsByPosition[j];
                                cg.Position -= 1;

                                if (!cylinderGroupToGoDown.Any(c => c.ID == cg.ID)) cylinderGroupToGoDown.Add(cylinderGroupsByPosition[j]);
                            }
                        }

                        // Cuando se mapean cilindros a este grupo de cilindros, su posición queda a continuación de los cilindros del grupo.
                        cylinderToMap.Position = cylinderGroup.Position + cylinderGroup.CylinderQty - cylindersToUnmap.Count + (i + 1);

                        // Se desplazan hacia abajo los que ocupan la nueva posición
                        // 1. Cilindros
                        byPositionCount = cylindersByPosition.Count;
                        // The target is the group position plus the remaining members plus (i +
                        // 1), computed on the previous statement. Here the cylinder's entry takes
                        // the target and every other cylinder at or above it moves up. Example: a
                        // group at 3 with 2 members, none removed, and a first new member gives
                        // target 3 + 2 - 0 + 1 = 6.
                        for (int j = 0; j < byPositionCount; j++)
                        {
                            if (cylindersByPosition[j].ID == cylinderToMap.ID)
                            {
                                cylindersByPosition[j].Position = cylinderToMap.Position;

                                if (!listToGoDown.Any(c => c.ID == cylinderToMap.ID)) listToGoDown.Add(cylindersByPosition[j]);
                            }
                            else if (cylindersByPosition[j].Position >= cylinderToMap.Position)
                            {
                                Cylinder cyl = cylindersByPosition[j];
                                cyl.Position += 1;

                                if (!listToGoDown.Any(c => c.ID == cyl.ID)) listToGoDown.Add(cylindersByPosition[j]);
                            }
                        }

                        // 2. Grupos
                        byPositionCount = cylinderGroupsByPosition.Count;
                        // Groups at or above the target move up one as well, so they shift
                        // together with the cylinders.
                        for (int j = 0; j < byPositionCount; j++)
                        {
                            if (cylinderGroupsByPosition[j].Position >= cylinderToMap.Position)
                            {
                                CylinderGroup cg = cylinderGroupsByPosition[j];
                                cg.Position += 1;

                                if (!cylinderGroupToGoDown.Any(c => c.ID == cg.ID)) cylinderGroupToGoDown.Add(cylinderGroupsByPosition[j]);
                            }
                        }
                    }

                    // Changed cylinders are saved in ascending final position.
                    listToGoDown.Sort((c1, c2) => c1.Position.CompareTo(c2.Position));

                    int changedCylinderCount = listToGoDown.Count;
                    int actual_progress_count = 0;

                    string progressFormat = LanguageManager[LangResources.ProcessingCylinders];
                    string progressText = string.Format(progressFormat, actual_progress_count, changedCylinderCount);

                    this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.UpdateCylinderGroup, progressText, 0, changedCylinderCount, actual_progress_count);

                    // Before any row is rewritten, stored cylinder positions from the lowest
                    // changed one are moved by 15000, and then each changed cylinder is written
                    // with its final value. Nothing is moved when no cylinder changed.
                    if (listToGoDown.Count > 0) this._CylindersService.MoveCylinderPositionsInDB(listToGoDown[0].IDSystem, listToGoDown[0].Position, 15000);

                    for (int i = 0; i < listToGoDown.Count; i++)
                    {
                        actual_progress_count++;
                        progressText = string.Format(progressFormat, actual_progress_count, changedCylinderCount);
                        this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.UpdateCylinderGroup, progressText, 0, changedCylinderCount, actual_progress_count);

                        _CylindersService.UpdateCylinder(listToGoDown[i]);
                    }

                    // New member count is the old count plus added minus removed. Example: 3
                    // members, 2 added and 1 removed give 4.
                    cylinderGroup.CylinderQty = lastCylinderQty + cylindersToMap.Count - cylindersToUnmap.Count;

                    // The group itself must be saved even if its position did not change, so it is
                    // added when absent. When it is already present as a shifted group, that
                    // instance gets the new count instead.
                    if (!cylinderGroupToGoDown.Any(c => c.ID == cylinderGroup.ID))
                    {
                        cylinderGroupToGoDown.Add(cylinderGroup);
                    }
                    else
                    {
                        cylinderGroupToGoDown.Where(c => c.ID == cylinderGroup.ID).ToList()[0].CylinderQty = lastCylinderQty + cylindersToMap.Count - cylindersToUnmap.Count; // El más actualizado
                    }

                    // Groups are saved in ascending position.
                    cylinderGroupToGoDown.Sort((c1, c2) => c1.Position.CompareTo(c2.Position));

                    if (cylinderGroupToGoDown.Count > 0)
                    {
                        // Stored group positions are moved by 15000 from the lowest changed group
                        // only when membership actually changed. A name-only edit goes straight to
                        // the saves.
                        if (cylindersToMap.Count > 0 || cylindersToUnmap.Count > 0)
                        {
                            ServiceLocator.Current.GetService<ICylinderGroupsService>().MoveCylinderGroupPositionsInDB(cylinderGroup.IDSystem, cylinderGroupToGoDown[0].Position, 15000);
                        }
                    }

                    int changedGroupCount = cylinderGroupToGoDown.Count;

                    for (int i = 0; i < changedGroupCount; i++)
                    {
                        this._CylinderGroupsService.UpdateCylinderGroup(cylinderGroupToGoDown[i]);
                    }

                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateCylinderGroup, LanguageManager[LangResources.CylindersMapping], string.Empty);
                    // Accesses are read only after all positions have been written.
                    ObservableCollection<ElvoTor.DataModel.Accesses> accessesObsColl = accessesService.GetAccessesBySystem(cylinderGroup.IDSystem);

                    // Actualizar accesos. Cuando ya son los definitivos

                    int accessesCount = accessesObsColl.Count;
                    // Only newly added members are checked. A record with an entry for one of them
                    // gets the group slot set by key type, as in creation. Records without such an
                    // entry are changed only when the group ends with zero members, in which case
                    // their group slot is emptied.
                    for (int i = 0; i < accessesCount; i++)
                    {
                        Accesses accesses = accessesObsColl[i];
                        bool containsASelectedCylinder = false;
                        int mappedCylinderCount = cylindersToMap.Count;

                        for (int j = 0; j < mappedCylinderCount; j++)
                        {
                            Cylinder cylinder = cylindersToMap[j];

                            if (!accesses.GetAccess(cylinder.AccessesIndex).IsEmpty())
                            {
                                containsASelectedCylinder = true;
                                break;
                            }
                        }

                        if (containsASelectedCylinder)
                        {
                            (int idSystem, int accessesIndex) = (cylinderGroup.IDSystem, cylinderGroup.AccessesIndex);

                            if (accesses.ID.KeyType == AccessesKeyType.CKey)
                            {
                                CKey cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(idSystem, accesses.ID.IDKey);

                                if (cKey.Type == CKeyType.Master)
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.MasterCKeyON, AccessType.MasterCKeyON));
                                }
                                else if (cKey.Type == CKeyType.SubMaster)
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.SubMasterCKeyON, AccessType.SubMasterCKeyON));
                                }
                                else if (cKey.Type == CKeyType.Normal)
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.NormalCKeyON, AccessType.NormalCKeyON));
                                }
                                else
                                {
                                    accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.CKeyOFF));
                                }
                            }
                            else
                            {
                                accesses.SetAccess(accessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.Get(AccessType.CKeyOFF));
                            }

                            // Only records given a value are saved in this branch.
                            accessesService.UpdateAccesses(accesses);
                        }
                        else
                        {
                            if (cylinderGroup.CylinderQty == 0)
                            {
                                accesses.SetAccess(cylinderGroup.AccessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.GetEmpty()); // Si no quedan cilindros, la qty en 0, se elimina todo del acceso
                                accessesService.UpdateAccesses(accesses);
                            }
                        }
                    }

                    transaction.Complete();
                }

                this._CylindersService.Reset(cylinderGroup.IDSystem, false); // Los cilindros en memoria están desactualizados, por lo tanto la mejor estrategia es recargarlos

                LogManager.LogBusiness(new LogBusinessUpdateCylinderGroupMessage(LogManager.GetCurrentUserInformation(), ProgramContext.Current.System.CurrentSystem.SystemNumber, LangResources.DeleteCylinderGroup, 
                        LogBusinessEntityType.CylinderGroup, new LogBusinessCustomEntityIDInformation(new CylinderGroupCustomIDGenerator().GenerateCustomIdentity(cylinderGroup))));

                MessageDialogManager.ShowInformation(LanguageManager[LangResources.CylintderGroupUpdated]);

                // The updated message carries the full selection, not only the added cylinders.
                MessageManager.Send(new CylinderGroupUpdatedMessage(cylinderGroup, selectedCylinders));

                // On success the worker closes its own progress view, after the dialog and
                // message.
                this._ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateCylinderGroup);
            }
            catch (Exception ex)
            {
                // Failures, including ones that roll back the transaction, go to the progress view
                // under the update task ID.
                this._ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.UpdateCylinderGroup, ex);
            }

        }

        /// <summary>
        /// Método _DeleteCylinderGroupAccesses_ProgressViewAction
        /// </summary>
        private void _DeleteCylinderGroupAccesses_ProgressViewAction(CylinderGroup cylinderGroup)
        {
            // The worker resolves its own service instances rather than using the cached
            // properties.
            IProgressViewActions _ProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            try
            {
                // Every accesses record of the system is scanned. Records with a non-empty entry
                // in the group's slot have it emptied and are saved; the others are not written.
                ObservableCollection<Accesses> AccessesObsColl = accessesService.GetAccessesBySystem(cylinderGroup.IDSystem);
                int accessesCount = AccessesObsColl.Count;

                for (int i = 0; i < accessesCount; i++)
                {
                    Accesses accesses = AccessesObsColl[i];

                    if (!accesses.GetAccess(cylinderGroup.AccessesIndex).IsEmpty())
                    {
                        accesses.SetAccess(cylinderGroup.AccessesIndex, ElvoTor.DataModel.SubModel.Accesses.AccessTypes.GetEmpty());
                        accessesService.UpdateAccesses(accesses);
                    }
                }

                // The progress view is closed only after all records are processed. On failure,
                // the exception goes to ThrowProgressException under the same task ID instead.
                _ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderGroupAccesses);
            }
            catch (Exception ex)
            {
                _ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.DeleteCylinderGroupAccesses, ex);
            }
        }

        #endregion ProgressView Actions

        #region Checkings

        /// <summary>
        /// Método ExistsCylinderIn
        /// </summary>
        /// <param name="cylinders"></param>
        /// <param name="cylinder"></param>
        /// <returns></returns>
        private bool _ExistsCylinderIn(ObservableCollection<Cylinder> cylinders, Cylinder cylinder)
        {
            // Linear search by ID; an empty collection returns false.
            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                if (cylinders[i].ID == cylinder.ID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Método NotExistsCylinderIn
        /// </summary>
        /// <param name="cylinders"></param>
        /// <param name="cylinder"></param>
        /// <returns></returns>
        private bool _NotExistsCylinderIn(List<Cylinder> cylinders, Cylinder cylinder)
        {
            // Inverse of the ID search above, over a List. It returns true for an empty list, so
            // with no selection every current member is queued for removal.
            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                if (cylinders[i].ID == cylinder.ID)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Checkings
    }
}
