/*
 * Handles an edit on one lockchart cell by deciding whether the access between its cylinder and
 * key may change, then hands the change to the matching transition class. EditAccess first checks
 * read-only mode and edit-mode authentication. It then maps the 1-based cell to a cylinder item
 * and a key item, honouring the flipped layout, classifies both, and rejects cylinder groups,
 * mechanical keys and unrecognised items. After checking cylinder status and pending jobs, it
 * picks a transition by key type and the current LockchartEditMode, and any combination without a
 * transition returns false. Services are resolved lazily from the service locator and cached in
 * fields.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Cylinders;
using System.Collections.ObjectModel;
using CLIQApiTypes = ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CLIQApi.Interfaces;

namespace ElvoTor.Utils.Lockchart
{
    public class LockchartAccessesDataEditor : ILockchartDataEditor
    {
        private IAuthenticationActions authenticationActions;
        private IMessageDialogManager messageDialogManager;
        private ILanguageManager languageManager;
        private CylinderUtils cylinderUtils;
        private ICLIQAPI cliqApi;

        public LockchartAccessesDataEditor()
        {
        }

        /// <summary>
        /// Resolved from the service locator on first access and cached in the field; the other
        /// service properties below follow the same pattern.
        /// </summary>
        private IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (messageDialogManager is null)
                {
                    messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }

                return messageDialogManager;
            }
        }

        private ILanguageManager LanguageManager
        {
            get
            {
                if (languageManager is null)
                {
                    languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return languageManager;
            }
        }

        private IAuthenticationActions AuthenticationActions
        {
            get
            {
                if (authenticationActions is null)
                {
                    authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();
                }

                return authenticationActions;
            }
        }

        private ICLIQAPI CLIQApi
        {
            get
            {
                if (cliqApi is null)
                {
                    cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
                }

                return cliqApi;
            }
        }

        /// <summary>
        /// Unlike the service properties, the utility is created directly rather than resolved from
        /// the locator.
        /// </summary>
        private CylinderUtils CylinderUtils
        {
            get
            {
                if (cylinderUtils is null)
                {
                    cylinderUtils = new CylinderUtils();
                }

                return cylinderUtils;
            }
        }

        public bool EditAccess(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int column, int row, LockchartAccessSide accessSide, bool flipped)
        {
            // In read-only mode only Support logins go on; every other login sees the read-only
            // dialog and the edit is refused.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                if (ProgramContext.Current.LoginMode != Types.Login.LoginMode.Support)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return false;
                }
            }

            // Runs after the read-only check, so a Support login in read-only mode still reaches
            // the authentication step, where Support passes at once.
            if (!AuthenticateForLockchartInEditMode())
            {
                return false;
            }

            // Column and row are 1-based; the helpers use the flipped flag to choose which list
            // holds cylinders and which holds keys.
            CylinderListItemAdapter horizontalItem = GetCylinderListItem(horizontalItems, verticalItems, column, row, flipped);
            KeyListItemAdapter verticalItem = GetKeyListItem(horizontalItems, verticalItems, column, row, flipped);

            AccessesCylinderType cylinderType = GetCylinderType(horizontalItem);
            AccessesKeyType keyType = GetKeyType(verticalItem);

            // Plain and grouped cylinders can be edited here, but a cylinder group cell or an
            // unrecognised item ends the edit.
            if (cylinderType == AccessesCylinderType.None || cylinderType == AccessesCylinderType.CylinderGroup)
            {
                return false;
            }

            if (keyType == AccessesKeyType.None || keyType == AccessesKeyType.MechanicalKey)
            {
                return false;
            }

            KeyLine keyLine = null;

            // Retrieve Cylinder
            Cylinder cylinder = null;
            // Passing null makes the helper always read the cylinder from the list item.
            cylinder = RetriveCylinder(cylinder, horizontalItem, cylinderType);

            // Outside Support logins, only cylinders that are in stock or installed may be edited.
            if (cylinder.Status != CylinderStatus.InStock
                && cylinder.Status != CylinderStatus.Installed)
            {
                if (ProgramContext.Current.LoginMode != Types.Login.LoginMode.Support)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["Information_Lockchart_EditMode_AllowedElementsForEdit"]);
                    return false;
                }
            }

            // Check Job Status
            if (ProgramContext.Current.Lockchart.LockchartEditMode == LockchartEditMode.Cylinders)
            {
                // In cylinder edit mode, a cylinder whose job status is CylinderPending is refused
                // with an information dialog.
                if (cylinder.JobElementStatus == Types.Jobs.JobElementStatus.CylinderPending)
                {
                    MessageDialogManager.ShowInformation(LanguageManager["Information_Lockchart_EditMode_JobActive"]);
                    return false;
                }
            }

            // When CylinderUtils.IsSingle reports the cylinder as single, the requested side is
            // replaced by Both for every transition below.
            if (CylinderUtils.IsSingle(cylinder))
            {
                accessSide = LockchartAccessSide.Both;
            }

            // Check Key
            if (keyType == AccessesKeyType.KeyLine)
            {
                // Key lines are handled only when both the cylinder and the key line were created
                // manually; any other key line falls through the later branches and returns false.
                keyLine = GetKeyLine(keyLine, verticalItem);

                if (cylinder.CreationMode == CylinderCreationMode.Manually)
                {
                    if (keyLine.CreationMode == KeyCreationMode.Manually)
                    {
                        return new LockchartAccessesTransitionManagerManuallyElements()
                            .Transition(cylinder, keyLine);
                    }
                }
            }

            ElectronicKey electronicKey = null;

            if (keyType == AccessesKeyType.ElectronicKey)
            {
                // The cast inside GetElectronicKey holds because keyType was derived from the same
                // adapter.
                electronicKey = GetElectronicKey(electronicKey, verticalItem);

                // In dynamic-key mode, only electronic keys that are handed out or in stock may be
                // edited.
                if (ProgramContext.Current.Lockchart.LockchartEditMode == LockchartEditMode.DynamicKeys)
                {
                    if (electronicKey.Status != Types.Keys.KeyStatus.HandedOut
                        && electronicKey.Status != Types.Keys.KeyStatus.InStock)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["Information_Lockchart_EditMode_AllowedElectronicKeysForEdit"]);
                        return false;
                    }
                }

                // Cylinders mode and DynamicKeys mode use different transition classes; in any
                // other mode an electronic key reaches the final return false.
                if (ProgramContext.Current.Lockchart.LockchartEditMode == LockchartEditMode.Cylinders)
                {
                    return new LockchartAccessesElectronicKeyForCylinderEditModeTransition()
                        .Transition(cylinder, electronicKey, accessSide, false);
                }
                else if (ProgramContext.Current.Lockchart.LockchartEditMode == LockchartEditMode.DynamicKeys)
                {
                    // Dynamic-key mode accepts only keys whose device type is DynamicKey.
                    if (electronicKey.DeviceType != Types.Keys.KeyDeviceType.DynamicKey)
                    {
                        return false;
                    }

                    return new LockchartAccessesDynamicKeyForKeyJobModeTransition()
                        .Transition(cylinder, electronicKey, accessSide, false);
                }
            }

            // Check Key Group
            KeyGroup keyGroup = null;

            if (keyType == AccessesKeyType.KeyGroup)
            {
                // Key groups have a transition only in cylinder edit mode.
                keyGroup = GetKeyGroup(keyGroup, verticalItem);

                if (ProgramContext.Current.Lockchart.LockchartEditMode == LockchartEditMode.Cylinders)
                {
                    return new LockchartAccessesKeyGroupForCylinderEditModeTransition()
                        .Transition(cylinder, keyGroup, accessSide, false);
                }
            }

            // Reached by every key line, electronic key or key group combination that no branch
            // above handled.
            return false;
        }

        /// <summary>
        /// Unflipped, cylinders lie along the columns, so column 3 reads horizontalItems[2];
        /// flipped, they lie along the rows, so row 5 reads verticalItems[4].
        /// </summary>
        private CylinderListItemAdapter GetCylinderListItem(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int column, int row, bool flipped)
        {
            if (!flipped)
            {
                return(CylinderListItemAdapter)
                           horizontalItems[column - 1];
            }
            else
            {
                return (CylinderListItemAdapter)
                           verticalItems[row - 1];
            }
        }

        /// <summary>
        /// Mirror of GetCylinderListItem: keys come from the rows unless the chart is flipped.
        /// </summary>
        private KeyListItemAdapter GetKeyListItem(ObservableCollection<object> horizontalItems, ObservableCollection<object> verticalItems, int column, int row, bool flipped)
        {
            if (!flipped)
            {
                return (KeyListItemAdapter)
                           verticalItems[row - 1];
            }
            else
            {
                return (KeyListItemAdapter)
                           horizontalItems[column - 1];
            }
        }

        /// <summary>
        /// Plain and grouped cylinder adapters both count as a single cylinder, only the group
        /// adapter maps to CylinderGroup, and any other adapter maps to None.
        /// </summary>
        private AccessesCylinderType GetCylinderType(CylinderListItemAdapter cylinderListItem)
        {
            if (cylinderListItem is CylinderListItemCylinderAdapter)
            {
                return AccessesCylinderType.Cylinder;
            }
            else if (cylinderListItem is CylinderListItemCylinderGroupedAdapter)
            {
                return AccessesCylinderType.Cylinder;
            }
            else if (cylinderListItem is CylinderListItemCylinderGroupAdapter)
            {
                return AccessesCylinderType.CylinderGroup;
            }

            return AccessesCylinderType.None;
        }

        /// <summary>
        /// Maps each key adapter type to its AccessesKeyType; unrecognised adapters give None,
        /// which EditAccess rejects.
        /// </summary>
        private AccessesKeyType GetKeyType(KeyListItemAdapter verticalItem)
        {
            if (verticalItem is KeyListItemElectronicKeyAdapter)
            {
                return AccessesKeyType.ElectronicKey;
            }
            else if (verticalItem is KeyListItemKeyGroupAdapter)
            {
                return AccessesKeyType.KeyGroup;
            }
            else if (verticalItem is KeyListItemKeyLineAdapter)
            {
                return AccessesKeyType.KeyLine;
            }
            else if (verticalItem is KeyListItemMechanicalKeyAdapter)
            {
                return AccessesKeyType.MechanicalKey;
            }

            return AccessesKeyType.None;
        }

        /// <summary>
        /// Returns the cylinder argument when it is set. Otherwise any item that is not a plain
        /// cylinder adapter is cast to the grouped adapter, which holds because EditAccess has
        /// already returned for groups and None.
        /// </summary>
        private Cylinder RetriveCylinder(Cylinder cylinder, CylinderListItemAdapter cylinderListItem, AccessesCylinderType cylinderType)
        {
            if (cylinder != null)
            {
                return cylinder;
            }

            if (cylinderListItem is CylinderListItemCylinderAdapter cylinderListItemCylinderAdapter)
            {
                return ((CylinderListItemCylinderAdapter)cylinderListItem)
                           .UnderlyingCylinder;
            }
            else
            {
                return ((CylinderListItemCylinderGroupedAdapter)cylinderListItem)
                           .UnderlyingCylinder;
            }
        }

        /// <summary>
        /// Returns the passed key line when it is non-null, else casts the adapter and takes its
        /// underlying object; an adapter of another type throws InvalidCastException.
        /// </summary>
        private KeyLine GetKeyLine(KeyLine keyLine, KeyListItemAdapter keyListItem)
        {
            if (keyLine != null)
            {
                return keyLine;
            }

            return ((KeyListItemKeyLineAdapter)keyListItem)
                .UnderlyingKeyLine;
        }

        private ElectronicKey GetElectronicKey(ElectronicKey electronicKey, KeyListItemAdapter keyListItem)
        {
            if (electronicKey != null)
            {
                return electronicKey;
            }

            return ((KeyListItemElectronicKeyAdapter)keyListItem)
                .UnderlyingElectronicKey;
        }

        private KeyGroup GetKeyGroup(KeyGroup keyGroup, KeyListItemAdapter keyListItem)
        {
            if (keyGroup != null)
            {
                return keyGroup;
            }

            return ((KeyListItemKeyGroupAdapter)keyListItem)
                .UnderlyingKeyGroup;
        }

        /// <summary>
        /// Order matters: Support logins pass even in read-only mode, read-only mode then blocks
        /// everyone else, and an edit session that is already open skips the key check.
        /// </summary>
        private bool AuthenticateForLockchartInEditMode()
        {
            if (ProgramContext.Current.LoginMode == Types.Login.LoginMode.Support)
            {
                return true;
            }

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                return false;
            }

            if (ProgramContext.Current.Lockchart.LockchartInEditMode)
            {
                return true;
            }

            // Asks the current CKey on the system-key port to authenticate; any result other than
            // Authenticated refuses the edit.
            if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQApiTypes.CLIQAPIPDPort.SystemKey, true) != CLIQApiTypes.CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return false;
            }

            // Recording edit mode in the shared lockchart context lets later edits return at the
            // check above without authenticating again.
            ProgramContext.Current.Lockchart.LockchartInEditMode = true;

            return true;
        }
    }
}
