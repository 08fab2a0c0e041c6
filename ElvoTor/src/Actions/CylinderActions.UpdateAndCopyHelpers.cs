/*
 * Holds helpers of the cylinder actions for positioning, updating and copying cylinders and for
 * listing the keys that can open one. Updating a cylinder always sends a CylinderUpdatedMessage.
 * When WasCylinderAssignedToCylinderGroup reports false, it also opens a progress view, stores a
 * parameter and processes a lockchart message that carries the old and new group IDs. Copying
 * authorizations walks the current system's access rows and moves differing entries from the
 * source cylinder to the target through a lockchart transition. It reloads the accesses after each
 * change and may queue reprogram jobs for the target's electronic sides. The data grid helper
 * gathers electronic and mechanical keys whose access entry lets them open a cylinder, and it tags
 * each with the side it opens.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using KeyList = ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Languages;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.LockchartAccesses;
using ElvoTor.Utils.Persons;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Actions.Base;

namespace ElvoTor.Actions
{
    public partial class CylinderActions :ActionsBase, ICylinderActions
    {
        #region Utils

        /// <summary>
        /// Scans the system's cylinders in the order the service returns them and counts only those
        /// with IDCylinderGroup 0. The first ungrouped cylinder whose ID is greater than the given
        /// cylinder's ID supplies its Position as the result. If there is none, the number of
        /// ungrouped cylinders is returned. Example: ungrouped cylinders with IDs 2, 4 and 7 at
        /// positions 0, 1 and 2 give 2 (the position of ID 7) when asked for ID 5, and give the
        /// count 3 when asked for ID 9. Grouped cylinders never affect either result.
        /// </summary>
        private int GetNewPosition(Cylinder cylinder)
        {
            var cylinders = ServiceLocator.Current.GetService<ICylindersService>().GetCylindersBySystem(cylinder.IDSystem);
            var cylindersCount = cylinders.Count;
            var currentCylinders = 0;
            for (var i = 0; i < cylindersCount; i++)
            {
                var cylind = cylinders[i];
                if (cylind.IDCylinderGroup == 0)
                {
                    currentCylinders++;
                    if (cylind.ID > cylinder.ID)
                    {
                        return cylind.Position;
                    }
                }
            }
            return currentCylinders;
        }


        /// <summary>
        /// Takes a fast path when WasCylinderAssignedToCylinderGroup reports true: the cylinder is
        /// saved and an update message is sent. Otherwise the old group is looked up and a progress
        /// view is opened. A parameter and a lockchart message carry both the old and new group
        /// IDs, and the update message is sent last. On any exception the UpdateCylinder progress
        /// view is closed and the exception is rethrown to the caller.
        /// </summary>
        private void updateCylinder(Cylinder cylinder, bool refreshDeviceIfKeyIsInside = false, bool generateEvent = false)
        {
            // Both paths send CylinderUpdatedMessage, but only the group-change path below opens
            // the UpdateCylinder progress view.
            try
            {
                var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

                if (cylindersService.WasCylinderAssignedToCylinderGroup(cylinder.IDSystem, cylinder.ID, cylinder.IDCylinderGroup))
                {
                    // The group-change path below makes no UpdateCylinder call of its own, so this
                    // is the method's only direct save.
                    cylindersService.UpdateCylinder(cylinder);

                    // The status-change event is stamped with the current local time and the
                    // authenticated CKey, with an empty text. The same call is made on the
                    // group-change path, before its progress view opens.
                    if (generateEvent)
                    {
                        ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");
                    }

                    MessageManager.Send(new CylinderUpdatedMessage(cylinder));
                    return;
                }

                var cylinderGroupsSerice = ServiceLocator.Current.GetService<ICylinderGroupsService>();
                var databaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();

                // The previous group ID comes from the service because cylinder.IDCylinderGroup
                // already holds the new group ID that is used in the parameter and messages below.
                var oldCylinderGroupID = cylindersService.GetPreviousAssignedCylinderGroup(cylinder);

                var oldCylinderGroup = cylinderGroupsSerice.GetCylinderGroupByID(cylinder.IDSystem, oldCylinderGroupID);
                var newCylinderGroup = cylinderGroupsSerice.GetCylinderGroupByID(cylinder.IDSystem, cylinder.IDCylinderGroup);

                if (generateEvent)
                {
                    ServiceLocator.Current.GetService<IEventActions>().GenerateCylinderStatusChangeEvent(cylinder, DateTime.Now, ProgramContext.Current.Authentication.AuthenticatedCKey, "");
                }

                // The progress view is opened before the parameter is stored and the lockchart
                // message is processed, so it is on screen while they run.
                ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.UpdateCylinder, Language.CurrentLanguage.Locks_Updating_Title,
                    false, Language.CurrentLanguage.Locks_UpdatingMessage, delegate
                    {
                    }, true);

                // The parameter is registered before the lockchart message is processed, so both
                // group IDs are already held by the ParameterManager when that processing starts.
                ParameterManager.AddParameter(new CylinderChangedFromCylinderGroupParameter(oldCylinderGroupID, cylinder.IDCylinderGroup));

                MessageManager.Process(new CylinderUpdatedForLockchartMessage(cylinder, oldCylinderGroupID, cylinder.IDCylinderGroup));
                // The general update message goes out only after the lockchart message has been
                // processed.
                MessageManager.Send(new CylinderUpdatedMessage(cylinder));
            }
            catch (Exception ex)
            {
                // Closing the task's view before the bare throw leaves no progress view open after
                // a failure, and the bare throw keeps the original exception and its stack trace
                // for the caller.
                ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateCylinder);
                throw;
            }
        }
        #endregion

        
        /// <summary>
        /// Copies the source cylinder's authorizations for electronic keys and key groups onto the
        /// target cylinder, one access row at a time. Both cylinders must be programmed first. Each
        /// change goes through LockchartAccessesTransitionForCopyCylinderAuthorizations, after
        /// which reprogram jobs may be created for the target and a lockchart refresh is requested.
        /// The CopyCylinderAuthorizations progress view is closed on the early return and on
        /// success; on an exception it is passed to ThrowProgressException instead.
        /// </summary>
        private void CopyCylinderAuthorizations(Cylinder cylinderToCopy, Cylinder target)
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            try
            {
                // If either cylinder has an electronic side that is not functional with a positive
                // group and UID, the user is asked to program first and no access is touched.
                if (AreCylindersProgrammed(cylinderToCopy, target) == false)
                {
                    MessageDialogManager.ShowInformation(Language.CurrentLanguage.PleaseProgramCylinderFirst);
                    progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CopyCylinderAuthorizations);
                    return;
                }

                var copyCylinderAuthorizationTransition = new LockchartAccessesTransitionForCopyCylinderAuthorizations();

                var accessesService = ServiceLocator.Current.GetService<IAccessesService>();

                var accesses = accessesService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                var accessesCount = accesses.Count;
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.CopyCylinderAuthorizations, 0, accessesCount, 0);
                var progressViewString = "{0}: {1}/{2}";


                for (int i = 0; i < accessesCount; i++)
                {
                    // The counter shows the zero-based index. With 12 rows the text runs from
                    // "title: 0/12" to "title: 11/12", where the title is the localized
                    // authorizations text.
                    ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.CopyCylinderAuthorizations, string.Format(progressViewString, Language.CurrentLanguage.Locks_Authorizations_Title, i, accessesCount), "");

                    var access = accesses[i];
                    // Key lines, CKeys and mechanical keys are skipped. Of the remaining types,
                    // only key group and electronic key rows can be marked programmed below and
                    // reach the transition.
                    if (access.ID.KeyType == AccessesKeyType.KeyLine)
                        continue;
                    if (access.ID.KeyType == AccessesKeyType.CKey)
                        continue;
                    if (access.ID.KeyType == AccessesKeyType.MechanicalKey)
                        continue;

                    var firstAccessType = access.GetAccess(cylinderToCopy.AccessesIndex);
                    var secondAccessType = access.GetAccess(target.AccessesIndex); //We need to consider the description in AccessType
                    // Only an empty target entry stops the row here. The source entry is not
                    // checked for emptiness, so it can still differ from a non-empty target entry.
                    if (secondAccessType.IsEmpty())
                        continue;

                    var sideCount = 1;
                    if (cylinderToCopy.Type == CylinderType.EE) sideCount = 2;
                    // Only an EE source is walked twice. Pass 1 uses each cylinder's own side from
                    // DetermineLockchartAccessSideByCylinderType, and pass 2 forces side B on both cylinders. Any other type
                    // gets a single pass.
                    for (int j = 1; j <= sideCount; j++) //A-Side and B-Side
                    {
                        var cylinderSide = LockchartAccessSide.None;
                        var targetSide = LockchartAccessSide.None;
                        if (j == 1)
                        {
                            cylinderSide = DetermineLockchartAccessSideByCylinderType(cylinderToCopy);

                            targetSide = DetermineLockchartAccessSideByCylinderType(target);
                        }
                        else
                        {
                            cylinderSide = LockchartAccessSide.B;
                            targetSide = LockchartAccessSide.B;
                        }
                        // Each pass compares the source's access on cylinderSide with the target's
                        // access on targetSide. The transition runs only when the two differ.
                        var firstAccess = access.GetAccess(cylinderToCopy.AccessesIndex, cylinderSide);
                        var secondAccess = access.GetAccess(target.AccessesIndex, targetSide);
                        secondAccessType = access.GetAccess(target.AccessesIndex); //AccessTypeDescription is needed, see above
                        if (firstAccess != secondAccess)
                        {
                            object keyObject = null;
                            bool isProgrammedKey = false;
                            if (access.ID.KeyType == AccessesKeyType.KeyGroup)
                            {
                                // Key groups always count as programmed, so any differing key
                                // group row is copied.
                                keyObject = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(access.IDSystem, access.ID.IDKey);
                                isProgrammedKey = true;
                            }
                            if (access.ID.KeyType == AccessesKeyType.ElectronicKey)
                            {
                                keyObject = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByID(access.IDSystem, access.ID.IDKey);
                                // An electronic key counts only when it is in functional
                                // programming mode and its status is HandedOut or InStock. Any
                                // other status blocks the copy for that key.
                                isProgrammedKey = ((ElectronicKey)keyObject).ProgrammedMode == CLIQAPIProgrammingMode.Functional;
                                if (((ElectronicKey)keyObject).Status != KeyStatus.HandedOut && ((ElectronicKey)keyObject).Status != KeyStatus.InStock) //So that we dont change unlocked
                                    isProgrammedKey = false;
                            }
                            if (isProgrammedKey)
                            {

                                copyCylinderAuthorizationTransition.Transition(keyObject, access.ID.KeyType, access, target, secondAccessType, firstAccess, secondAccess, targetSide);

                                // After each transition the system's accesses are reset and read
                                // again, so later iterations index into the fresh list. The loop
                                // bound stays at the count read before the loop.
                                accessesService.Reset(ProgramContext.Current.System.CurrentSystem.ID, true);
                                accesses = accessesService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                            }
                        }
                    }
                }

                //Create job for target cylinder
                if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.Normal)
                {
                    // Jobs are considered only when the authenticated CKey is not of type Normal.
                    // The job list is read from the source cylinder's system.
                    var cylinderJobs = ServiceLocator.Current.GetService<IJobActions>().GetCylinderJobsBySystem(cylinderToCopy.IDSystem);
                    // Each electronic side of the target is checked on its own, so an EE target
                    // can receive two Reprogram jobs, one for side A and one for side B, while an
                    // EM target can receive only the side A job.
                    if (HasSide(target, LockchartAccessSide.A))
                    {
                        // A job is created for side A only if some cylinder job in the system has
                        // a job not yet sent to the controller. The same condition is evaluated again for
                        // side B.
                        var firstJob = cylinderJobs.FirstOrDefault(t => t.Status != JobStatus.SentToController);
                        if (firstJob != null)
                        {
                            ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(target, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.A);
                        }
                    }
                    if (HasSide(target, LockchartAccessSide.B))
                    {
                        var secondJob = cylinderJobs.FirstOrDefault(t => t.Status != JobStatus.SentToController);
                        if (secondJob != null)
                        {
                            ServiceLocator.Current.GetService<IJobActions>().CreateCylinderJob(target, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.B);
                        }
                    }
                }

                // The refresh request and success dialog come after all transitions and jobs, and
                // the progress view is closed only after the dialog call returns.
                MessageManager.Send(new RefreshLockchartRequestMessage());
                MessageDialogManager.ShowInformation(Language.CurrentLanguage.Cylinder_Copy_Authorizations_Success);
                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.CopyCylinderAuthorizations);
            }
            catch (Exception ex)
            {
                // The exception is logged first and then passed, together with the task ID, to
                // ThrowProgressException.
                LogManager.LogException(ex);
                progressViewActions.ThrowProgressException(ViewProgressTaskIDs.CopyCylinderAuthorizations, ex);
            }

        }

        /// <summary>
        /// Tells whether every electronic side of the cylinders is programmed: functional mode with
        /// positive group and UID.
        /// </summary>
        private bool AreCylindersProgrammed(params Cylinder[] cylinders)
        {
            // An empty argument list returns true. Example: an EM cylinder is checked only on side
            // A, an _E cylinder only on side B, and an EE cylinder must pass both sides. A type
            // with neither side passes unchecked.
            foreach (var cylinder in cylinders)
            {
                if (HasSide(cylinder, LockchartAccessSide.A) && !(cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional && cylinder.CLIQGroupA > 0 && cylinder.CLIQUIDA > 0)) { return false; }
                if (HasSide(cylinder, LockchartAccessSide.B) && !(cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional && cylinder.CLIQGroupB > 0 && cylinder.CLIQUIDB > 0)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Tells whether a cylinder type has an electronic side A or side B. EM, E_ and EE count as
        /// side A, and ME, EE and _E count as side B. Any other type, or side None, gives false.
        /// </summary>
        private bool HasSide(Cylinder cylinder, LockchartAccessSide side)
        {
            if (side == LockchartAccessSide.A)
            {
                switch (cylinder.Type)
                {
                    case CylinderType.EM: return true;
                    case CylinderType.E_: return true;
                    case CylinderType.EE: return true;
                    default:
                        break;
                };
            }
            if (side == LockchartAccessSide.B)
            {
                switch (cylinder.Type)
                {
                    case CylinderType.ME: return true;
                    case CylinderType.EE: return true;
                    case CylinderType._E: return true;
                    default:
                        break;
                };
            }
            return false;
        }

        /// <summary>
        /// Builds the rows that list which keys can open the cylinder: electronic keys first, then
        /// mechanical keys of the cylinder's system, each in service order. filterOnOrOffState,
        /// trueIsOn and the side flags go into the LockchartAccessesUtils checks, and mechanical
        /// results are also filtered by side here. On an exception inside the try block an error
        /// dialog is shown, the exception is logged and the rows gathered so far are returned. Both
        /// returns hand back the same collection instance.
        /// </summary>
        private ObservableCollection<KeyPersonAccessItem> GetCylinderDataGridItems(Cylinder cylinder, bool filterOnOrOffState, bool hasSideA, bool trueIsOn, bool hasSideB)
        {
            var accessService = ServiceLocator.Current.GetService<IAccessesService>();
            var lockchartAccesses = new LockchartAccessesUtils();
            var personUtils = new PersonUtils();

            var keyPersonAccesses = new ObservableCollection<KeyPersonAccessItem>();

            try
            {
                var electronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(cylinder.IDSystem);
                for (int i = 0; i < electronicKeys.Count; i++)
                {
                    var electronicKey = electronicKeys[i];
                    // Electronic key access rows are looked up by the key's own ID, and a key
                    // without a row is skipped.
                    var acceses = accessService.GetAccessesByID(electronicKey.IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                    if (acceses != null)
                    {
                        var accessType = acceses.GetAccess(cylinder.AccessesIndex);
                        if (!accessType.IsEmpty())
                        {
                            // Planned keys and unprogrammed keys are never listed, whatever their
                            // access entry says.
                            if (electronicKey.Status != KeyStatus.Planned)
                            {
                                if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Unprogrammed)
                                {
                                    // The side flags only go into this check. Electronic results
                                    // get no further side filtering here, unlike the mechanical
                                    // branch below.
                                    var result = lockchartAccesses.CanElectronicKeyOpenCylinderForReports(cylinder, accessType, filterOnOrOffState, hasSideA, trueIsOn, hasSideB);
                                    var existSide = CylinderSide.None;
                                    // A plain Yes maps to CylinderSide.None, the same value a No
                                    // result leaves. Only No results are dropped below.
                                    switch (result)
                                    {
                                        case CanKeyOpenCylinderType.Yes:
                                            existSide = CylinderSide.None;
                                            break;
                                        case CanKeyOpenCylinderType.Both:
                                            existSide = CylinderSide.Both;
                                            break;
                                        case CanKeyOpenCylinderType.ASide:
                                            existSide = CylinderSide.ASide;
                                            break;
                                        case CanKeyOpenCylinderType.BSide:
                                            existSide = CylinderSide.BSide;
                                            break;
                                        default:
                                            break;
                                    }

                                    if (result != CanKeyOpenCylinderType.No)
                                    {
                                        var keyPersonAccessItem = new KeyPersonAccessItem();
                                        keyPersonAccessItem.IDKey = electronicKey.ID;
                                        keyPersonAccessItem.KeyMark = electronicKey.Marking;
                                        keyPersonAccessItem.KeyName = electronicKey.Name;
                                        keyPersonAccessItem.Status = electronicKey.Status;
                                        keyPersonAccessItem.ItemType = KeyList.KeyListItemType.ElectronicKey;

                                        // A holder who is not Active is shown with the localized
                                        // status-changed text instead of the name. A key without a
                                        // holder gets no KeyHolderName assigned.
                                        if (electronicKey.KeyHolder != null)
                                        {
                                            keyPersonAccessItem.KeyHolderName = personUtils.GetPersonCompleteName(electronicKey.KeyHolder);
                                            if (electronicKey.KeyHolder.Status != DataModel.SubModel.Person.PersonStatus.Active)
                                            {
                                                keyPersonAccessItem.KeyHolderName = Language.CurrentLanguage.Person_StatusChanged;
                                            }
                                        }

                                        keyPersonAccessItem.Side = existSide;

                                        keyPersonAccesses.Add(keyPersonAccessItem);
                                    }
                                }
                            }
                        }
                    }
                }


                var mechanicalKeys = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysBySystem(cylinder.IDSystem);
                for (int i = 0; i < mechanicalKeys.Count; i++)
                {
                    var mechanicalKey = mechanicalKeys[i];
                    // Mechanical access is stored per key line, so the row is looked up by
                    // IDKeyLine. Every key of the same line gets the same result for this
                    // cylinder.
                    var accesses = accessService.GetAccessesByID(mechanicalKey.IDSystem, AccessesKeyType.KeyLine, mechanicalKey.IDKeyLine);
                    if (accesses != null)
                    {
                        var accessType = accesses.GetAccess(cylinder.AccessesIndex);
                        if (!accessType.IsEmpty())
                        {
                            var result = lockchartAccesses.CanMechanicalKeyOpenCylinderForReports(cylinder, accessType, filterOnOrOffState, trueIsOn);
                            var existSide = CylinderSide.None;
                            switch (result)
                            {
                                case CanKeyOpenCylinderType.Yes:
                                    existSide = CylinderSide.None;
                                    break;
                                case CanKeyOpenCylinderType.Both:
                                    existSide = CylinderSide.Both;
                                    break;
                                case CanKeyOpenCylinderType.ASide:
                                    existSide = CylinderSide.ASide;
                                    break;
                                case CanKeyOpenCylinderType.BSide:
                                    existSide = CylinderSide.BSide;
                                    break;
                                default:
                                    break;
                            }

                            // Side filter: an ASide result needs hasSideA, a BSide result needs
                            // hasSideB, and a Both result needs both flags, while None results
                            // pass. Example: with hasSideA true and hasSideB false, ASide and None
                            // rows are kept and BSide and Both rows are dropped.
                            if ((existSide == CylinderSide.ASide && hasSideA == false) == false)
                            {
                                if ((existSide == CylinderSide.BSide && hasSideB == false) == false)
                                {
                                    if ((existSide == CylinderSide.Both && (hasSideB == false || hasSideA == false)) == false)
                                    {
                                        if (result != CanKeyOpenCylinderType.No)
                                        {
                                            var keyPersonAccessItem = new KeyPersonAccessItem();
                                            keyPersonAccessItem.IDKey = mechanicalKey.ID;
                                            keyPersonAccessItem.KeyMark = mechanicalKey.Marking;
                                            keyPersonAccessItem.KeyName = mechanicalKey.Name;
                                            keyPersonAccessItem.Status = mechanicalKey.Status;
                                            keyPersonAccessItem.ItemType = KeyList.KeyListItemType.MechanicalKey;

                                            if (mechanicalKey.KeyHolder != null)
                                            {
                                                keyPersonAccessItem.KeyHolderName = personUtils.GetPersonCompleteName(mechanicalKey.KeyHolder);
                                                if (mechanicalKey.KeyHolder.Status != ElvoTor.DataModel.SubModel.Person.PersonStatus.Active)
                                                {
                                                    keyPersonAccessItem.KeyHolderName = Language.CurrentLanguage.Person_StatusChanged;
                                                }
                                            }

                                            keyPersonAccessItem.Side = existSide;

                                            keyPersonAccesses.Add(keyPersonAccessItem);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                return keyPersonAccesses;
            }
            catch (Exception ex)
            {
                // The error dialog is shown before logging, and the method then falls through to
                // return whatever rows were added before the failure.
                MessageDialogManager.ShowError(Language.CurrentLanguage.ErrorMessage_CanNotLoadData);
                LogManager.LogException(ex);
            }

            return keyPersonAccesses;
        }
    }
}
