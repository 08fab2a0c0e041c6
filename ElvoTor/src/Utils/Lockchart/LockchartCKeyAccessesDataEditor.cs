/*
 * Handles a click on one cell of the lockchart grid, where a CKey meets a cylinder or cylinder
 * group, by switching that key's access for the chosen side. EditAccess first checks read-only
 * mode, that the authenticated CKey is a Master and that edit mode is on, authenticating the
 * current CKey once if it is not. It then resolves the cell to a cylinder adapter and a CKey. A
 * group cell switches the access of each cylinder in the group and writes the group's own access.
 * A plain or grouped cylinder goes straight to LockchartAccessesCKeyForCylinderEditModeTransition.
 */
using System.Collections.ObjectModel;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Utils.Lockchart
{
    /// <summary>
    /// Implements ILockchartDataEditor for the grid whose cells hold CKey accesses.
    /// </summary>
    public class LockchartCKeyAccessesDataEditor : ILockchartDataEditor
    {
        /// <summary>
        /// Each of these expression-bodied properties asks ServiceLocator.Current again on every
        /// use rather than caching the service.
        /// </summary>
        private IMessageDialogManager messageDialogManager => ServiceLocator.Current.GetService<IMessageDialogManager>();
        private ILanguageManager languageManager => ServiceLocator.Current.GetService<ILanguageManager>();
        private IAuthenticationActions authenticationActions => ServiceLocator.Current.GetService<IAuthenticationActions>();
        private CylinderUtils cylinderUtils = new CylinderUtils();
        private ICLIQAPI cliqApi => ServiceLocator.Current.GetService<ICLIQAPI>();

        /// <summary>
        /// Column and row are 1-based grid positions. When flipped is false, cylinders run along
        /// the columns and CKeys along the rows; when true they swap. The method returns false when
        /// the edit is refused or the cell has no usable cylinder. For a group cell it returns true
        /// without checking the per-cylinder results. Otherwise it returns the result of the
        /// transition.
        /// </summary>
        public bool EditAccess(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int column, int row, LockchartAccessSide accessSide, bool flipped)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                messageDialogManager.ShowReadOnlyMode();
                return false;
            }

            // Only a Master key may edit accesses. The helper shows its own message, so nothing is
            // shown here.
            if (!IsCurrentCKeyMaster())
            {
                return false;
            }

            // This may prompt an authentication of the current CKey, so it runs only after the
            // cheaper checks have passed.
            if (!IsLockchartInEditMode())
            {
                return false;
            }

            CylinderListItemAdapter cylinderListAdapter = GetCylinderListAdapter(horizontalItems, verticalItems, column, row, flipped);

            CKey cKey = GetCKey(horizontalItems, verticalItems, column, row, flipped);

            // Both the single-cylinder and the grouped-cylinder adapter map to Cylinder, so a
            // cylinder listed inside a group is edited on its own. Only the group row itself takes
            // the group path.
            AccessesCylinderType accessesCylinderType = GetAccessesCylinderType(cylinderListAdapter);
            if (accessesCylinderType == AccessesCylinderType.CylinderGroup)
            {
                // Hier werden die Accesses der einzelnen Zylinder verändert
                GroupCylinderGroup(cylinderListAdapter, cKey, accessSide);
                return true;
            }
            else if (accessesCylinderType != AccessesCylinderType.CylinderGroup
                    && accessesCylinderType == AccessesCylinderType.None)
            {
                // None means the adapter is of no known cylinder kind, so the click is ignored.
                return false;
            }

            Cylinder cylinder = null;
            // Passing null skips GetCylinder's early return, so the cylinder always comes from the
            // adapter.
            cylinder = GetCylinder(cylinder, cylinderListAdapter, accessesCylinderType);

            // A cylinder IsSingle accepts is edited on both sides at once, whatever side was
            // clicked.
            if (cylinderUtils.IsSingle(cylinder))
            {
                accessSide = LockchartAccessSide.Both;
            }

            return new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, accessSide);
        }

        /// <summary>
        /// Toggles the group's access for the clicked side. If the group's current value is not
        /// CKeyOFF, the target is CKeyOFF. Otherwise the target is SubMasterCKeyON or NormalCKeyON,
        /// depending on the key type. Each member cylinder not already at the target is passed to
        /// the transition. The group's value is then set to the target and saved.
        /// </summary>
        private void GroupCylinderGroup(CylinderListItemAdapter verticalItem, CKey cKey, LockchartAccessSide lockchartAccessSide)
        {
            // Loads the access table of this CKey in the adapter's system; group and cylinders are
            // addressed in it by their AccessesIndex.
            var accesses = ServiceLocator.Current.GetService<IAccessesService>().GetAccessesByID(verticalItem.IDSystem, AccessesKeyType.CKey, cKey.ID);
            var newAccess = accesses.GetAccess(verticalItem.AccessesIndex);
            // Read from the same index as newAccess. newAccess decides the direction of the
            // toggle, while this value is changed in the loop and written back at the end.
            AccessTypes setAccessTypesCylinderGroup = accesses.GetAccess(verticalItem.AccessesIndex);

            var cylinderGroup = ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupByID(verticalItem.IDSystem, verticalItem.ID.ID);
            foreach (Cylinder cylinder in ServiceLocator.Current.GetService<ICylindersService>().GetCylindersByCylinderGroup(cylinderGroup))
            {
                AccessTypes setAccessTypesCylinder = accesses.GetAccess(cylinder.AccessesIndex);

                // Master returns from the whole method, so nothing is written or saved. Types
                // other than Master, SubMaster and Normal skip just this cylinder.
                switch (cKey.Type)
                {
                    case CKeyType.Master:
                        return;
                    case CKeyType.SubMaster:
                    case CKeyType.Normal:
                        break;
                    default:
                        continue;
                }

                if (lockchartAccessSide == LockchartAccessSide.A)
                {
                    // Example: the group shows NormalCKeyON on A, so the target is CKeyOFF. A
                    // member at NormalCKeyON is transitioned, while a member already at CKeyOFF is
                    // left alone.
                    if (newAccess.A != AccessType.CKeyOFF)
                    {
                        if (setAccessTypesCylinder.A != AccessType.CKeyOFF)
                        {
                            new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                        }
                        setAccessTypesCylinderGroup.A = AccessType.CKeyOFF;
                    }
                    else
                    {
                        if (cKey.Type == CKeyType.SubMaster)
                        {
                            if (setAccessTypesCylinder.A != AccessType.SubMasterCKeyON)
                            {
                                new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                            }
                            setAccessTypesCylinderGroup.A = AccessType.SubMasterCKeyON;
                        }

                        if (cKey.Type == CKeyType.Normal)
                        {
                            if (setAccessTypesCylinder.A != AccessType.NormalCKeyON)
                            {
                                new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                            }
                            setAccessTypesCylinderGroup.A = AccessType.NormalCKeyON;
                        }

                    }
                }

                // Side B follows the same pattern as side A. However, for cylinders of type E_ or
                // _E the comparison uses the cylinder's A value instead of B.
                if (lockchartAccessSide == LockchartAccessSide.B)
                {
                    if (newAccess.B != AccessType.CKeyOFF)
                    {
                        if (cylinder.Type == CylinderType.E_ || cylinder.Type == CylinderType._E)
                        {
                            if (setAccessTypesCylinder.A != AccessType.CKeyOFF)
                            {
                                new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                            }
                        }
                        else
                        {
                            if (setAccessTypesCylinder.B != AccessType.CKeyOFF)
                            {
                                new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                            }
                        }

                        setAccessTypesCylinderGroup.B = AccessType.CKeyOFF;

                    }
                    else
                    {
                        if (cKey.Type == CKeyType.SubMaster)
                        {
                            if (cylinder.Type == CylinderType.E_ || cylinder.Type == CylinderType._E)
                            {
                                if (setAccessTypesCylinder.A != AccessType.SubMasterCKeyON)
                                {
                                    new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                                }
                            }
                            else
                            if (setAccessTypesCylinder.B != AccessType.SubMasterCKeyON)
                            {
                                new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                            }

                            setAccessTypesCylinderGroup.B = AccessType.SubMasterCKeyON;
                        }

                        if (cKey.Type == CKeyType.Normal)
                        {
                            if (cylinder.Type == CylinderType.E_ || cylinder.Type == CylinderType._E)
                            {
                                if (setAccessTypesCylinder.A != AccessType.NormalCKeyON)
                                {
                                    new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                                }
                            }
                            else
                            if (setAccessTypesCylinder.B != AccessType.NormalCKeyON)
                            {
                                new LockchartAccessesCKeyForCylinderEditModeTransition().Transition(cylinder, cKey, lockchartAccessSide);
                            }

                            setAccessTypesCylinderGroup.B = AccessType.NormalCKeyON;
                        }
                    }
                }
            }

            // Written at the group's own AccessesIndex. If the loop never ran or skipped every
            // cylinder, the group value is written back unchanged.
            accesses.SetAccess(cylinderGroup.AccessesIndex, setAccessTypesCylinderGroup);
            // Persists the whole access table, including the group value just set.
            ServiceLocator.Current.GetService<IAccessesService>().UpdateAccesses(accesses);
        }

        /// <summary>
        /// Shows the localized InformationNoMasterDescription message when the authenticated CKey
        /// is not a Master.
        /// </summary>
        private bool IsCurrentCKeyMaster()
        {
            if (ProgramContext.Current.Authentication.AuthenticatedCKey.Type != CKeyType.Master)
            {
                messageDialogManager.ShowInformation(languageManager["InformationNoMasterDescription"]);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the 1-based position to a list index. For example, with flipped false and
        /// column 3, it returns horizontalItems[2]. The cast throws if that item is not a
        /// CylinderListItemAdapter.
        /// </summary>
        private CylinderListItemAdapter GetCylinderListAdapter(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int column, int row, bool flipped)
        {
            if (!flipped)
            {
                return (CylinderListItemAdapter)horizontalItems[column - 1];
            }
            else
            {
                return (CylinderListItemAdapter)verticalItems[row - 1];
            }
        }

        /// <summary>
        /// Mirror of GetCylinderListAdapter. With flipped false and row 1, it returns
        /// verticalItems[0] cast to CKey.
        /// </summary>
        private CKey GetCKey(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int column, int row, bool flipped)
        {
            if (!flipped)
            {
                return (CKey)verticalItems[row - 1];
            }
            else
            {
                return (CKey)horizontalItems[column - 1];
            }
        }

        private AccessesCylinderType GetAccessesCylinderType(CylinderListItemAdapter cylinderListAdapter)
        {
            if (cylinderListAdapter is CylinderListItemCylinderAdapter)
            {
                return AccessesCylinderType.Cylinder;
            }
            else if (cylinderListAdapter is CylinderListItemCylinderGroupedAdapter)
            {
                return AccessesCylinderType.Cylinder;
            }
            else if (cylinderListAdapter is CylinderListItemCylinderGroupAdapter)
            {
                return AccessesCylinderType.CylinderGroup;
            }
            else
            {
                return AccessesCylinderType.None;
            }
        }

        /// <summary>
        /// Reached only for the Cylinder kind, so an adapter that is not a
        /// CylinderListItemCylinderAdapter is taken to be the grouped adapter, and the cast in the
        /// else branch relies on that.
        /// </summary>
        private Cylinder GetCylinder(Cylinder cylinder, CylinderListItemAdapter cylinderListAdapter, AccessesCylinderType accessesCylinderType)
        {
            if (cylinder != null)
            {
                return cylinder;
            }

            if (cylinderListAdapter is CylinderListItemCylinderAdapter)
            {
                return ((CylinderListItemCylinderAdapter)cylinderListAdapter).UnderlyingCylinder;
            }
            else
            {
                return ((CylinderListItemCylinderGroupedAdapter)cylinderListAdapter).UnderlyingCylinder;
            }
        }

        /// <summary>
        /// Read-only mode returns false here without a dialog, since EditAccess has already
        /// reported it.
        /// </summary>
        private bool IsLockchartInEditMode()
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                return false;
            }

            if (ProgramContext.Current.Lockchart.LockchartInEditMode)
            {
                return true;
            }

            // Authenticates the current CKey on the SystemKey port. Any result other than
            // Authenticated leaves edit mode off and refuses the edit.
            if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return false;
            }

            // Setting the flag means later edits skip the authentication until something clears
            // it.
            ProgramContext.Current.Lockchart.LockchartInEditMode = true;
            return true;
        }
    }
}
