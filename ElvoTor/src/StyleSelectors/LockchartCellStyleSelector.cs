/*
 * Picks a style for each cell of the lockchart key and cylinder grids. It also sizes the cell,
 * sets its margin and sometimes sets the column widths. SelectStyle reads the Columns value in the
 * column's Tag and the adapter type of the row. A first pass sets width and margin for cells
 * outside the two Type columns. A switch then sets widths for the Type and UnType columns and
 * returns one of three application resource styles. The styles are looked up lazily and cached in
 * static fields that every instance shares, and width choices use the ColumnsInformation passed to
 * the constructor.
 */
using ElvoTor.Context;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes.Utils;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Lockchart;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.StyleSelectors
{
    public class LockchartCellStyleSelector : StyleSelector
    {
        /// <summary>
        /// Static caches that all selector instances share; each one is filled the first time its
        /// property below is read.
        /// </summary>
        private static Style _keygroupType;
        private static Style _keygroupUnType;
        private static Style _nullStyle;
        /// <summary>
        /// Holds the width used for most non-Type cells; a cell gets this Width instead of the
        /// column's rendered width.
        /// </summary>
        private ColumnsInformation _pickedFieldInfo;
        public LockchartCellStyleSelector(ColumnsInformation pickedFieldInfo)
        {
            _pickedFieldInfo = pickedFieldInfo;
        }

        private static Style KeygroupType
        {
            get
            {
                // The lookup runs only while the cache is null. Application.FindResource throws if
                // the key is missing, so the first styled cell fails when the resource dictionary
                // lacks this key.
                _keygroupType ??= Application.Current.FindResource("KeygroupTypeCellStyle") as Style;
                return _keygroupType;
            }
        }
        private static Style KeygroupUnType
        {
            get
            {
                _keygroupUnType ??= Application.Current.FindResource("KeygroupUnTypeCellStyle") as Style;
                return _keygroupUnType;
            }
        }
        private static Style NullStyle
        {
            get
            {
                _nullStyle ??= Application.Current.FindResource("NullStyleCellStyle") as Style;
                return _nullStyle;
            }
        }
        #region Public Methods

        /// <summary>
        /// The grid calls this for each cell. The casts below throw InvalidCastException if the
        /// container is not a GridViewCell or its column is not a GridViewDataColumn.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var cell = (GridViewCell)container;

            var column = (GridViewDataColumn)cell.Column;

            // Columns without a Tag get no size changes and fall through to KeygroupType at the
            // end.
            if (column.Tag != null)
            {
                // The Tag must hold a boxed Columns value, or this cast throws.
                Columns field = (Columns)column.Tag;

                // KEYLIST
                if (field != Columns.KeyList_Type)
                {
                    // This key pass runs for every tagged column except KeyList_Type, cylinder
                    // columns included. It acts only when the row is one of the key adapters
                    // checked below.
                    if (cell.DataContext is KeyListItemMechanicalKeyAdapter)
                    {
                        // Either branch leaves the cell at the picked width. A column 120 wide
                        // with picked width 100 gives 100. A column 100 wide with picked width 100
                        // also gives 100.
                        if (column.ActualWidth != _pickedFieldInfo.Width)
                        {
                            cell.Width = _pickedFieldInfo.Width;
                        }
                        else
                        {
                            cell.Width = column.ActualWidth;
                        }

                        // Each call asks the columns service for the user's LockchartKeys column
                        // set in the current system. If KeyList_Type is not among its fields, the
                        // margin is zero. Otherwise the cell moves 20 units left with 20 of right
                        // margin (Thickness is left, top, right, bottom).
                        if (Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID).Fields.ToList().Find(x => x.Field == Columns.KeyList_Type) == null)
                        {
                            cell.Margin = new Thickness(0, 0, 0, 0);
                        }
                        else
                        {
                            cell.Margin = new Thickness(-20, 0, 20, 0);
                        }
                    }

                    if (cell.DataContext is KeyListItemKeyGroupAdapter)
                    {
                        if (column.ActualWidth != _pickedFieldInfo.Width)
                        {
                            cell.Width = _pickedFieldInfo.Width;
                        }
                        else
                        {
                            cell.Width = column.ActualWidth;
                        }

                        if (Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID).Fields.ToList().Find(x => x.Field == Columns.KeyList_Type) == null)
                        {
                            cell.Margin = new Thickness(0, 0, 0, 0);
                        }
                        else
                        {
                            cell.Margin = new Thickness(-20, 0, 20, 0);
                        }
                    }

                    // Electronic key cells change only while the current fragment in the "Main"
                    // slot is not HandOut. In HandOut their width and margin are left as they are.
                    if (cell.DataContext is KeyListItemElectronicKeyAdapter)
                    {
                        if (Utils.DependencyInjection.ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType != FragmentType.HandOut)
                        {
                            if (column.ActualWidth != _pickedFieldInfo.Width)
                            {
                                cell.Width = _pickedFieldInfo.Width;
                            }
                            else
                            {
                                cell.Width = column.ActualWidth;
                            }

                            if (column.DataContext is ViewModelFragmentLockchart)
                            {
                                var vm = (ViewModelFragmentLockchart)column.DataContext;
                                SelectionStructure structure = SelectionStructure.CLIQStructure;
                                // For keys, LockchartShowStructure values 1, 2 and 7 mean
                                // PhysicalElements, and 3, 5 and 8 mean ElectronicElements. Any
                                // other value keeps CLIQStructure. For example, 5 gives
                                // ElectronicElements.
                                int listType = Utils.DependencyInjection.ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
                                if (listType == 1 || listType == 2 || listType == 7)
                                {
                                    structure = SelectionStructure.PhysicalElements;
                                }
                                if (listType == 3 || listType == 5 || listType == 8)
                                {
                                    structure = SelectionStructure.ElectronicElements;
                                }

                                // The -40/40 shift applies only under CLIQStructure while the
                                // user's column set includes KeyList_Type. Physical or electronic
                                // views get no margin.
                                if (Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID).Fields.ToList().Find(x => x.Field == Columns.KeyList_Type) == null)
                                {
                                    cell.Margin = new Thickness(0, 0, 0, 0);
                                }
                                else if (structure == SelectionStructure.ElectronicElements || structure == SelectionStructure.PhysicalElements)
                                {
                                    cell.Margin = new Thickness(0, 0, 0, 0);
                                }
                                else
                                {
                                    cell.Margin = new Thickness(-40, 0, 40, 0);
                                }
                            }
                            else
                            {
                                // When the column's DataContext is not the lockchart view model,
                                // the shift is applied without checking the column configuration.
                                cell.Margin = new Thickness(-40, 0, 40, 0);
                            }
                        }
                    }

                    // Key line rows take the picked width, and both margin branches give zero.
                    if (cell.DataContext is KeyListItemKeyLineAdapter)
                    {
                        if (column.ActualWidth != _pickedFieldInfo.Width)
                        {
                            cell.Width = _pickedFieldInfo.Width;
                        }
                        else
                        {
                            cell.Width = column.ActualWidth;
                        }

                        if (Utils.DependencyInjection.ServiceLocator.Current.GetService<IColumnsService>().GetColumnsByUser(ColumnsSection.LockchartKeys, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID).Fields.ToList().Find(x => x.Field == Columns.KeyList_Type) == null)
                        {
                            cell.Margin = new Thickness(0, 0, 0, 0);
                        }
                        else
                        {
                            cell.Margin = new Thickness(0);
                        }
                    }
                }

                //CYLINDERLIST
                if (field != Columns.CylinderList_Type)
                {
                    // Cylinder rows in any column other than CylinderList_Type take the picked
                    // width; no margin is set here.
                    if (cell.DataContext is CylinderListItemAdapter)
                    {
                        if (column.ActualWidth != _pickedFieldInfo.Width)
                        {
                            cell.Width = _pickedFieldInfo.Width;
                        }
                        else
                        {
                            cell.Width = column.ActualWidth;
                        }
                    }
                }

                // The switch chooses the returned style and handles the Type and UnType columns.
                // These columns set column sizes as a side effect each time one of their cells is
                // styled.
                switch (field)
                {
                    // CYLINDERLIST
                    case Columns.CylinderList_Type:
                        // Column MinWidth is set again for every cell styled in this column.
                        column.MinWidth = ColumnsMinWidth.LockchartCylinderTypeMinWidth;
                        if (column.ActualWidth != _pickedFieldInfo.Width)
                        {
                            // Same rule as above: the cell ends up at the picked width in both
                            // branches.
                            cell.Width =_pickedFieldInfo.Width;
                        }
                        else
                        {
                            cell.Width = column.ActualWidth;
                        }

                        return KeygroupUnType;

                    // The cylinder mapping differs from the key mapping: 4, 5 and 7 mean
                    // PhysicalElements, and 2, 6 and 8 mean ElectronicElements. So value 2 means
                    // physical for keys but electronic for cylinders. These columns return
                    // KeygroupType even when the DataContext check fails.
                    case Columns.CylinderList_Name:
                    case Columns.CylinderList_SecondName:
                    case Columns.CylinderList_Marking:
                    case Columns.CylinderList_AltMarking:
                    case Columns.CylinderList_Status:
                    case Columns.CylinderList_Color:
                    case Columns.CylinderList_LengthA:
                    case Columns.CylinderList_LengthB:
                        if (column.DataContext is ViewModelFragmentLockchart)
                        {
                            var vm = (ViewModelFragmentLockchart)column.DataContext;
                            SelectionStructure structure = SelectionStructure.CLIQStructure;
                            int listType = Utils.DependencyInjection.ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
                            if (listType == 4 || listType == 5 || listType == 7)
                            {
                                structure = SelectionStructure.PhysicalElements;
                            }
                            if (listType == 2 || listType == 6 || listType == 8)
                            {
                                structure = SelectionStructure.ElectronicElements;
                            }

                            if (structure == SelectionStructure.ElectronicElements || structure == SelectionStructure.PhysicalElements)
                            {
                                cell.Margin = new Thickness(0, 0, 0, 0);
                            }
                            else if (cell.DataContext is CylinderListItemCylinderGroupedAdapter)
                            {
                                cell.Margin = new Thickness(-20, 0, 0, 0);
                            }
                        }
                
                        return KeygroupType;

                    // KEYLIST
                    case Columns.KeyList_Type:
                        // The Type cell is made narrower than its column by the amount the other
                        // key columns shift left. A 100-wide column gives 80 for mechanical and
                        // group rows and 60 for electronic rows. Its own margin is reset to zero.
                        column.MinWidth = ColumnsMinWidth.LockchartKeyTypeMinWidth;
                        if (cell.DataContext is KeyListItemMechanicalKeyAdapter)
                        {
                            cell.Width = column.ActualWidth - 20;
                            // The margin is written only when it is not already zero.
                            if (cell.Margin != new Thickness(0))
                            {
                                cell.Margin = new Thickness(0);
                            }
                        }

                        if (cell.DataContext is KeyListItemKeyGroupAdapter)
                        {
                            cell.Width = column.ActualWidth - 20;
                            if (cell.Margin != new Thickness(0))
                            {
                                cell.Margin = new Thickness(0);
                            }
                        }

                        // As in the first pass, electronic rows are resized only outside the
                        // HandOut fragment.
                        if (cell.DataContext is KeyListItemElectronicKeyAdapter)
                        {
                            if (Utils.DependencyInjection.ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType != FragmentType.HandOut)
                            {
                                cell.Width = column.ActualWidth - 40;
                                if (cell.Margin != new Thickness(0))
                                {
                                    cell.Margin = new Thickness(0);
                                }
                            }
                        }

                        // Key line rows in the Type column get the picked width and keep their
                        // margin.
                        if (cell.DataContext is KeyListItemKeyLineAdapter)
                        {
                            if (column.ActualWidth != _pickedFieldInfo.Width)
                            {
                                cell.Width = _pickedFieldInfo.Width;
                            }
                            else
                            {
                                cell.Width = column.ActualWidth;
                            }
                        }

                        // Every row in the KeyList_Type column gets NullStyle, whatever its
                        // adapter.
                        return NullStyle;

                    // Margins reset to zero for mechanical, group and non-HandOut electronic rows.
                    // Key line rows keep their margin.
                    case Columns.KeyList_UnType:
                        if (cell.DataContext is KeyListItemMechanicalKeyAdapter)
                        {
                            if (cell.Margin != new Thickness(0))
                            {
                                cell.Margin = new Thickness(0);
                            }
                        }

                        if (cell.DataContext is KeyListItemKeyGroupAdapter)
                        {
                            if (cell.Margin != new Thickness(0))
                            {
                                cell.Margin = new Thickness(0);
                            }
                        }

                        if (cell.DataContext is KeyListItemElectronicKeyAdapter)
                        {
                            if (Utils.DependencyInjection.ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main").CurrentFragment.FragmentType != FragmentType.HandOut)
                            {
                                if (cell.Margin != new Thickness(0))
                                {
                                    cell.Margin = new Thickness(0);
                                }
                            }
                        }

                        // Min, Width and Max are all set to 50 on both the column and the cell, so
                        // the UnType column stays exactly 50 wide.
                        column.MinWidth = 50;
                        column.Width = 50;
                        column.MaxWidth = 50;
                        cell.MinWidth = 50;
                        cell.Width = 50;
                        cell.MaxWidth = 50;

                        return NullStyle;

                    default:
                        // Tagged columns not named above get KeygroupType, after any width and
                        // margin changes from the first pass.
                        return KeygroupType;
                }
            }

            return KeygroupType;
        }


        #endregion
    }
}
