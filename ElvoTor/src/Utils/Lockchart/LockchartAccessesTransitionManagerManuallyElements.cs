/*
 * Toggles one key line's access to one cylinder and keeps the key line's access on the cylinder's
 * group consistent with it. Transition reads the key line's accesses, flips the cylinder entry
 * between empty and OFF_ON, and saves. It then adjusts the group entry on the same accesses object
 * and raises an access-change event. The services, IDSystem, logging, dialogs and language strings
 * are inherited from LockchartAccessesTransitionBase, while the event actions are resolved once
 * and shared by every instance.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.Lockchart.Base;
using System;
using System.Collections.ObjectModel;

using ElvoTor.Types.Accesses;
using ElvoTor.Types.Events;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Context;

namespace ElvoTor.Utils.Lockchart
{
    public class LockchartAccessesTransitionManagerManuallyElements : LockchartAccessesTransitionBase
    {
        private static IEventActions _eventActions;
        /// <summary>
        /// Static, so the service is resolved on first use and then shared by every instance of
        /// this class.
        /// </summary>
        private static IEventActions EventActions
        {
            get
            {
                if (_eventActions == null)
                {
                    _eventActions = ServiceLocator.Current.GetService<IEventActions>();
                }
                return _eventActions;
            }
        }

        public LockchartAccessesTransitionManagerManuallyElements()
        {

        }

        /// <summary>
        /// Returns true when the toggle, the saves and the event all complete; any exception is
        /// logged, an error message is shown and false is returned.
        /// </summary>
        public bool Transition(Cylinder cylinder, KeyLine keyLine)
        {
            try
            {

                Accesses accesses = AccessesService.GetAccessesByID(IDSystem, Types.Accesses.AccessesKeyType.KeyLine, keyLine.ID);

                AccessTypes newAccess = accesses.GetAccess(cylinder.AccessesIndex);
                EventAccessChangeType eventAccessChangeType = EventAccessChangeType.None;

                // Any existing access is cleared, whatever its value; only an empty cell is
                // granted access.
                if(!newAccess.IsEmpty())
                {
                    eventAccessChangeType = EventAccessChangeType.RemoveAccessRequired;
                    newAccess = AccessTypes.GetEmpty();
                }
                else
                {
                    // A single cylinder gets OFF_ON on one side only; otherwise both sides get
                    // OFF_ON.
                    if (new CylinderUtils().IsSingle(cylinder))
                    {
                        newAccess = AccessTypes.Get(AccessType.OFF_ON);
                    }
                    else
                    {
                        newAccess = AccessTypes.Get(AccessType.OFF_ON, AccessType.OFF_ON);
                    }

                    eventAccessChangeType = EventAccessChangeType.SettingAccessRequired;
                }

                // The change is written into the same accesses object that CylinderGroupObsolete
                // then inspects, so the group check already sees the cylinder's new value.
                accesses.SetAccess(cylinder.AccessesIndex, newAccess);

                AccessesService.UpdateAccesses(accesses);

                CylinderGroupObsolete(cylinder, accesses, newAccess);

                // The event covers both sides, is stamped with local time and the authenticated
                // key, and records the key line ID and whether access was set or removed.
                EventActions.GenerateCylinderAccessChangeEvent(cylinder,
                    Types.Lockchart.LockchartAccessSide.Both,
                    DateTime.Now,
                    ProgramContext.Current.Authentication.AuthenticatedCKey,
                    Types.Events.EventAccessChangedElementType.KeyLine,
                    keyLine.ID,
                    eventAccessChangeType);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager["24200"]);
                return false;
            }
        }

        /// <summary>
        /// Keeps the key line's entry at the group's AccessesIndex in step with its cylinders.
        /// Granting a cylinder while the group entry is empty marks the group Obsolete, and
        /// removing one clears the group entry only when no cylinder of the group still has access.
        /// Granting when the group is already set, or removing when it is already empty, changes
        /// nothing.
        /// </summary>
        private void CylinderGroupObsolete(Cylinder cylinder, Accesses keyLineAccesses, AccessTypes newAccess)
        {
            // An IDCylinderGroup of 0 means the cylinder belongs to no group.
            if (cylinder.IDCylinderGroup == 0) return;

            CylinderGroup cylinderGroup = CylinderGroupsService.GetCylinderGroupByID(cylinder.IDSystem, cylinder.IDCylinderGroup);

            bool hasAccesses = !keyLineAccesses.GetAccess(cylinderGroup.AccessesIndex).IsEmpty();

            if(!newAccess.IsEmpty() && !hasAccesses)
            {
                // Setting access on a cylinder while the keyline is missing access to the group
                keyLineAccesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.Obsolete));
                AccessesService.UpdateAccesses(keyLineAccesses);
                return;
            }

            if(newAccess.IsEmpty() && hasAccesses)
            {
                // The toggled cylinder was cleared before this call, so it counts as empty here;
                // any other group cylinder still holding access keeps the group entry.
                ObservableCollection<Cylinder> groupCylinders = CylindersService.GetCylindersByCylinderGroup(cylinderGroup);

                for (int i = 0; i < groupCylinders.Count; i++)
                {
                    if(!keyLineAccesses.GetAccess(groupCylinders[i].AccessesIndex).IsEmpty())
                    {
                        // Another cylinder with access (Do nothing)
                        return;
                    }
                }

                // No group cylinders with access
                keyLineAccesses.SetAccess(cylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                AccessesService.UpdateAccesses(keyLineAccesses);
            }
        }

    }
}
