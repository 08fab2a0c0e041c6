/*
 * Picks a WPF row Style for each grid item by testing the item's runtime type in a fixed order and
 * then, for some types, its type, status or item-kind field. The style is looked up by key in the
 * application resources. Cylinder list rows also check the currently authenticated CKey:
 * GetAccessSide turns the cylinder's type into a lock side, and CKeyHasAccess tests that side
 * against the authentication's access table, so a row the key cannot open gets a "not possible"
 * style. Key list rows switch to grouped styles when they sit inside a CustomRadGridView whose
 * DataContext is the lockchart view model.
 */
using System.Windows;
using System.Windows.Controls;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel;
using ElvoTor.ViewModels.Fragments.Lockchart;
using ElvoTor.Types.Lockchart;
using ElvoTor.DataModel.SubModel.Cylinders;

namespace ElvoTor.StyleSelectors
{
    /// <summary>
    /// The selector has no fields, so the result depends only on the item, the container's visual
    /// tree and the current authentication state at the moment WPF asks.
    /// </summary>
    public class RowStyleSelector : StyleSelector
    {
        public RowStyleSelector()
        {
        }

        /// <summary>
        /// The branches are tested top to bottom and the first matching type wins, so moving a
        /// branch above a base or related type changes which style a row gets. FindResource throws
        /// if a key is not in the application resources. Null is returned only for cylinder or key
        /// list adapters whose ItemType matches none of the listed kinds.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is CKey)
            {
                // Only the Replacement CKey type gets its own style. Every other CKey type, Master
                // included, uses CKeyRowStyle.
                if (((CKey)item).Type == Types.CKeys.CKeyType.Replacement)
                {
                    return (Style)Application.Current.FindResource("ReplacementCKeyRowStyle");
                }
                else
                {
                    return (Style)Application.Current.FindResource("CKeyRowStyle");
                }
            }
            else if (item is SystemData)
            {
                return (Style)Application.Current.FindResource("SystemDataRowStyle");
            }
            else if (item is User)
            {
                return (Style)Application.Current.FindResource("UserRowStyle");
            }
            else if (item is Person)
            {
                // Visitors are styled apart from every other person type.
                if (((Person)item).Type == DataModel.SubModel.Person.PersonType.Visitor)
                {
                    return (Style)Application.Current.FindResource("VisitorRowStyle");
                }
                else
                {
                    return (Style)Application.Current.FindResource("PersonRowStyle");
                }
            }
            else if (item is CylinderAccessItem)
            {
                // Access items always get the default style, whatever their contents.
                return (Style)Application.Current.FindResource("DefaultRowStyle");
            }
            else if (item is CylinderInCylinderGroupItem)
            {
                CylinderInCylinderGroupItem c = (CylinderInCylinderGroupItem)item;
                // In a group listing, Broken or Lost cylinders are flagged. Every other status,
                // including an active one, is drawn with the inactive style.
                if (c.Status == Types.Cylinders.CylinderStatus.Broken || c.Status == Types.Cylinders.CylinderStatus.Lost)
                {
                    return (Style)Application.Current.FindResource("BrokenLostRowStyle");
                }
                else
                {
                    return (Style)Application.Current.FindResource("InactiveRowStyle");
                }
            }
            else if (item is CylinderListItemAdapter)
            {
                CylinderListItemAdapter cylinder = (CylinderListItemAdapter)item;
                // ItemType separates a standalone cylinder, a cylinder shown under a group, and a
                // group header row. Each has its own family of style keys.
                if (cylinder.ID.ItemType == CylinderListItemType.Cylinder)
                {
                    // The status check comes before the access check, so a broken or lost cylinder
                    // always shows BrokenLostRowStyle, even when the logged-in key could not open
                    // it.
                    if (cylinder.Status == Types.Cylinders.CylinderStatus.Broken || cylinder.Status == Types.Cylinders.CylinderStatus.Lost)
                    {
                        return (Style)Application.Current.FindResource("BrokenLostRowStyle");
                    }
                    else
                    {
                        // With no authenticated CKey the access checks are skipped and the row
                        // falls through to the default style.
                        if (Context.ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                        {
                            CylinderListItemAdapter c = (CylinderListItemAdapter)item;
                            // One-sided cylinder types test only their own side. For example, a
                            // type that maps to A whose entry for side A at this cylinder's
                            // AccessesIndex is CKeyOFF makes the row not possible.
                            if (GetAccessSide(c) == LockchartAccessSide.A)
                            {
                                if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.A))
                                {
                                    return (Style)Application.Current.FindResource("NotPossibleRowStyle");
                                }
                            }
                            if (GetAccessSide(c) == LockchartAccessSide.B)
                            {
                                if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.B))
                                {
                                    return (Style)Application.Current.FindResource("NotPossibleRowStyle");
                                }
                            }
                            // A two-sided cylinder is marked only when both sides are denied. If
                            // side A is CKeyOFF but side B has any other value, the row keeps the
                            // default style. A side of None matches none of the three tests.
                            if (GetAccessSide(c) == LockchartAccessSide.Both)
                            {
                                if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.A))
                                {
                                    if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.B))
                                    {
                                        return (Style)Application.Current.FindResource("NotPossibleRowStyle");
                                    }
                                }
                            }
                        }
                        // Reached when no key is authenticated, the side is None, or at least one
                        // checked side allows access.
                        return (Style)Application.Current.FindResource("DefaultRowStyle");
                    }
                }
                else if (cylinder.ID.ItemType == CylinderListItemType.CylinderGrouped)
                {
                    // Grouped cylinder rows follow the same status and access rules as standalone
                    // rows but use the grouped style keys.
                    if (cylinder.Status == Types.Cylinders.CylinderStatus.Broken || cylinder.Status == Types.Cylinders.CylinderStatus.Lost)
                    {
                        return (Style)Application.Current.FindResource("GroupedBrokenLostRowStyle");
                    }
                    else
                    {
                        if (Context.ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                        {
                            CylinderListItemAdapter c = (CylinderListItemAdapter)item;
                            // The side is computed again for each comparison. The three tests are
                            // exclusive, so at most one of them runs an access check.
                            if (GetAccessSide(c) == LockchartAccessSide.A)
                            {
                                if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.A))
                                {
                                    return (Style)Application.Current.FindResource("GoupedNotPossibleRowStyle");
                                }
                            }
                            if (GetAccessSide(c) == LockchartAccessSide.B)
                            {
                                if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.B))
                                {
                                    return (Style)Application.Current.FindResource("GoupedNotPossibleRowStyle");
                                }
                            }
                            if (GetAccessSide(c) == LockchartAccessSide.Both)
                            {
                                if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.A))
                                {
                                    if (!CKeyHasAccess(Context.ProgramContext.Current.Authentication.AuthenticatedCKey, (CylinderListItemAdapter)item, LockchartAccessSide.B))
                                    {
                                        return (Style)Application.Current.FindResource("GoupedNotPossibleRowStyle");
                                    }
                                }
                            }
                        }
                        // Reached when no key is authenticated, the side is None, or access was
                        // found.
                        return (Style)Application.Current.FindResource("GroupedRowStyle");
                    }
                }
                else if (cylinder.ID.ItemType == CylinderListItemType.CylinderGroup)
                {
                    // Group header rows skip both the status check and the access check.
                    return (Style)Application.Current.FindResource("CylinderGroupRowStyle");
                }
                // A cylinder adapter with any other ItemType gets no style from this selector.
                return null;
            }
            else if (item is DataModel.Lists.KeyList.KeyListItemAdapter)
            {
                DataModel.Lists.KeyList.KeyListItemAdapter key = (DataModel.Lists.KeyList.KeyListItemAdapter)item;
                // Key list adapters are styled by ItemType: key line, mechanical key, key group or
                // electronic key.
                if (key.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.KeyLine)
                {
                    return (Style)Application.Current.FindResource("KeyLineRowStyle");
                }
                else if (key.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                {
                    if (key.Status == Types.Keys.KeyStatus.Lost || key.Status == Types.Keys.KeyStatus.Broken)
                    {
                        // TryFindParent walks up the visual tree from the row container. A grouped
                        // variant is chosen only when a CustomRadGridView ancestor exists and its
                        // DataContext is ViewModelFragmentLockchart. Otherwise the plain style is
                        // used.
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModelFragmentLockchart)
                            {
                                return (Style)Application.Current.FindResource("GroupedBrokenLostRowStyle");
                            }
                        }
                        return (Style)Application.Current.FindResource("BrokenLostRowStyle");
                    }
                    else
                    {
                        // Same parent test as above: a lockchart grid gets GroupedRowStyle, any
                        // other grid gets DefaultRowStyle.
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModelFragmentLockchart)
                            {   
                                return (Style)Application.Current.FindResource("GroupedRowStyle");
                            }
                        }
                        return (Style)Application.Current.FindResource("DefaultRowStyle");
                    }
                }
                else if (key.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.KeyGroup)
                {
                    // Key group headers follow the same lockchart test as keys, choosing between
                    // the grouped and plain group style.
                    if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                    {
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModelFragmentLockchart)
                        {
                            return (Style)Application.Current.FindResource("KeyGroupGroupedRowStyle");
                        }
                    }
                     return (Style)Application.Current.FindResource("KeyGroupRowStyle");
                }
                else if (key.ID.ItemType == DataModel.Lists.KeyList.KeyListItemType.ElectronicKey)
                {
                    // Lost or broken electronic keys share the broken/lost styles with mechanical
                    // keys. Only intact electronic keys get electronic-specific styles.
                    if (key.Status == Types.Keys.KeyStatus.Lost || key.Status == Types.Keys.KeyStatus.Broken)
                    {
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModelFragmentLockchart)
                            {
                                return (Style)Application.Current.FindResource("GroupedBrokenLostRowStyle");
                            }
                        }
                        return (Style)Application.Current.FindResource("BrokenLostRowStyle");
                    }
                    else
                    {
                        if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container) != null)
                        {
                            if (CustomControls.VisualTreeHelperExt.TryFindParent<CustomControls.CustomRadGridView>(container).DataContext is ViewModelFragmentLockchart)
                            {
                                return (Style)Application.Current.FindResource("GroupedElectronicRowStyle");
                            }
                        }
                        return (Style)Application.Current.FindResource("ElectronicRowStyle");
                    }
                }
                // A key adapter with any other ItemType gets no style from this selector.
                return null;
            }
            else if (item is DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemAdapter)
            {
                DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemAdapter key = (DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemAdapter)item;
                // In the keys-in-possession list, electronic keys get the electronic style and
                // mechanical keys reuse the key group style. Any other kind falls back to the
                // default style rather than null.
                if (key.ID.ItemType == DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.ElectronicKey)
                {
                    return (Style)Application.Current.FindResource("ElectronicRowStyle");
                }
                else if (key.ID.ItemType == DataModel.Lists.KeysInPossessionList.KeysInPossessionListItemType.MechanicalKey)
                {
                    return (Style)Application.Current.FindResource("KeyGroupRowStyle");
                }
                return (Style)Application.Current.FindResource("DefaultRowStyle");
            }
            else if (item is MechanicalKey)
            {
                // Bare model objects get the same keys as list-adapter rows of the matching kind:
                // mechanical keys reuse the key group style.
                return (Style)Application.Current.FindResource("KeyGroupRowStyle");
            }
            else if (item is ElectronicKey)
            {
                return (Style)Application.Current.FindResource("ElectronicRowStyle");
            }
            else if (item is Cylinder)
            {
                return (Style)Application.Current.FindResource("DefaultRowStyle");
            }
            else if (item is CylinderGroup)
            {
                return (Style)Application.Current.FindResource("CylinderGroupRowStyle");
            }
            else if (item is HandOutInTextTemplate)
            {
                return (Style)Application.Current.FindResource("HandOutInTextTemplateRowStyle"); 
            }
            else if (item is Job)
            {
                // Jobs and key-lost affected cylinder items share KeyLostRowStyle.
                return (Style)Application.Current.FindResource("KeyLostRowStyle");
            }
            else if (item is DataModel.SubModel.Cylinders.KeyLostAffectedCylinderItem)
            {
                return (Style)Application.Current.FindResource("KeyLostRowStyle");
            }
            else if (item is UIModel.KeyPersonAccesses.KeyPersonAccessItem)
            {
                UIModel.KeyPersonAccesses.KeyPersonAccessItem key = (UIModel.KeyPersonAccesses.KeyPersonAccessItem)item;
                // This item's ItemType is compared against KeyListItemType values, the same enum
                // the key list uses. Kinds other than electronic or mechanical get the default
                // style.
                if (key.ItemType == DataModel.Lists.KeyList.KeyListItemType.ElectronicKey)
                {
                    return (Style)Application.Current.FindResource("ElectronicRowStyle");
                }
                else if (key.ItemType == DataModel.Lists.KeyList.KeyListItemType.MechanicalKey)
                {
                    return (Style)Application.Current.FindResource("KeyGroupRowStyle");
                }
                return (Style)Application.Current.FindResource("DefaultRowStyle");
            }
            else if (item is DataModel.Lists.RemoteList.RemoteListItemAdapter)
            {
                DataModel.Lists.RemoteList.RemoteListItemAdapter remote = (DataModel.Lists.RemoteList.RemoteListItemAdapter)item;
                // Only RemotePD gets its own style. Every other remote item type is styled as a
                // door.
                if (remote.ID.ItemType == DataModel.Lists.RemoteList.RemoteListItemType.RemotePD)
                {
                    return (Style)Application.Current.FindResource("RemotePDRowStyle");
                }
                return (Style)Application.Current.FindResource("RemoteDoorRowStyle");
            }
            else if (item is HandOutKey)
            {
                return (Style)Application.Current.FindResource("HandOutKeyRowStyle");
            }
            // Fallback for any item that matches no type test. This includes null, since every
            // "is" test is false for null.
            return (Style)Application.Current.FindResource("NoHandOutInKeyRow");
        }

        #region Private Methods

        /// <summary>
        /// Master CKeys are granted access without any lookup. For other keys, the access for the
        /// cylinder's AccessesIndex and the given side is read from the authentication's
        /// CKeyAccesses table. Only CKeyOFF denies access; every other access type counts as
        /// access. Callers pass a key already checked for null.
        /// </summary>
        private bool CKeyHasAccess(CKey c, DataModel.Lists.CylinderList.CylinderListItemAdapter cylinder, Types.Lockchart.LockchartAccessSide side)
        {
            if (c.Type == Types.CKeys.CKeyType.Master)
            {
                return true;
            }

            if (Context.ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, side) == Types.Accesses.AccessType.CKeyOFF)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Maps the cylinder's Type to a lock side in pairs: EM and E_ to A, ME and _E to B, MM and
        /// EE to Both. Any other type gives None, which matches none of the callers' side tests, so
        /// such cylinders keep their normal style.
        /// </summary>
        private LockchartAccessSide GetAccessSide(DataModel.Lists.CylinderList.CylinderListItemAdapter c)
        {
            switch (c.Type)
            {
                case CylinderListItemTypeType.EM:
                    return LockchartAccessSide.A;
                case CylinderListItemTypeType.E_:
                    return LockchartAccessSide.A;
                case CylinderListItemTypeType.ME:
                    return LockchartAccessSide.B;
                case CylinderListItemTypeType._E:
                    return LockchartAccessSide.B;
                case CylinderListItemTypeType.MM:
                    return LockchartAccessSide.Both;
                case CylinderListItemTypeType.EE:
                    return LockchartAccessSide.Both;
                default:
                    return LockchartAccessSide.None;
            }
        }

        #endregion
    }
}
