/*
 * Lets a view model drive a Telerik RadGridView's columns from a ColumnsDataModel. Setting Columns
 * hooks the grid's load, width and reorder events and rebuilds all columns through ConfigureGrid,
 * or waits for DataLoaded if there are no items yet. User resizes and reorders are written back
 * into the model and passed to the ColumnsChangedCommand. The grid is then fully rebuilt instead
 * of keeping its own change. Per-grid flags in a weak table decide when stored widths are applied
 * after loading, and GetColumnWidth measures cell text to size a column whose new width is not
 * positive.
 */
using ElvoTor.Commands.CommandsParameters;
using ElvoTor.Context;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.StyleSelectors;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.UI;
using ElvoTor.ViewModels.Fragments.Cylinders;
using ElvoTor.ViewModels.Fragments.Keys;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.CustomControls.AttachedProperties
{
    public class ColumnsAttachedProperty
    {
        /// <summary>
        /// The load flags of one grid. Each grid using this property keeps its own, so a second grid
        /// loading or reconfiguring leaves what the first grid's handlers see as it is.
        /// </summary>
        class GridFlags
        {
            public bool FirstTimeLoaded;
            public bool FirstTimeColumnsLoaded;
            public bool GeneratingColumns;
            public bool GridLoaded;
        }
        /// <summary>
        /// ConditionalWeakTable holds grids weakly, so a grid's flags go away when the grid is
        /// collected, and GetOrCreateValue gives a new all-false GridFlags on first use.
        /// </summary>
        static readonly ConditionalWeakTable<RadGridView, GridFlags> gridFlags = new ConditionalWeakTable<RadGridView, GridFlags>();

        /// <summary>
        /// ColumnsChanged runs each time a new value is assigned to the attached property.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.RegisterAttached("Columns", typeof(ColumnsDataModel), typeof(ColumnsAttachedProperty), new PropertyMetadata(ColumnsChanged));

        [Category("Attached"), AttachedPropertyBrowsableForType(typeof(RadGridView)), Description("Fields to show")]
        public static ColumnsDataModel GetColumns(DependencyObject dobj)
        {
            return dobj.GetValue(ColumnsProperty) as ColumnsDataModel;
        }

        public static void SetColumns(DependencyObject dobj, ColumnsDataModel value)
        {
            dobj.SetValue(ColumnsProperty, value);
        }

        public static readonly DependencyProperty ColumnsChangedCommandProperty =
            DependencyProperty.RegisterAttached("ColumnsChangedCommand", typeof(ICommand), typeof(ColumnsAttachedProperty));

        public static void SetColumnsChangedCommand(DependencyObject o, ColumnsDataModel value)
        {
            o.SetValue(ColumnsChangedCommandProperty, value);
        }

        [Category("Attached"), Description("Command to execute when picked fields changed"), AttachedPropertyBrowsableForType(typeof(RadGridView))]
        public static ICommand GetColumnsChangedCommand(DependencyObject o)
        {
            return o.GetValue(ColumnsChangedCommandProperty) as ICommand;
        }

        private static void ColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is RadGridView grid)) return;
            var column = (ColumnsDataModel)e.NewValue;
            if (column == null) return;

            // A Tag holding an int gives the view model id; any other Tag, including null, yields
            // 0.
            var viewModelId = (grid.Tag as int?).GetValueOrDefault();
            // Removing before adding keeps a single subscription of each handler when Columns is
            // assigned again to the same grid.
            grid.ColumnWidthChanged -= Grid_ColumnWidthChanged;
            grid.ColumnReordering -= Grid_ColumnReordering;
            grid.Loaded -= Grid_Loaded;


            grid.ColumnWidthChanged += Grid_ColumnWidthChanged;
            grid.ColumnReordering += Grid_ColumnReordering;
            grid.Loaded += Grid_Loaded;
            // DataLoaded is detached here and attached again below only while the grid has no
            // items.
            grid.DataLoaded -= Grid_DataLoaded;

            var flags = gridFlags.GetOrCreateValue(grid);
            flags.GeneratingColumns = false;
            flags.GridLoaded = true;
            flags.FirstTimeLoaded = true;

            // With no items the rebuild waits for Grid_DataLoaded, and both load flags go false so
            // Grid_Loaded and GridColumn_Loaded apply no widths before data arrives.
            if (grid.ItemsSource == null)
            {
                grid.DataLoaded += Grid_DataLoaded;
                flags.GridLoaded = false;
                flags.FirstTimeLoaded = false;
                return;
            }

            ConfigureGrid(grid, column, viewModelId);
        }

        private static void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid == null) return;
            // Grids without a ColumnsChangedCommand keep the widths set by GenerateColumn and
            // never set FirstTimeColumnsLoaded.
            if ((grid.GetValue(ColumnsChangedCommandProperty) as ICommand) == null) return;

            var columnData = (ColumnsDataModel)grid.GetValue(ColumnsProperty);

            var flags = gridFlags.GetOrCreateValue(grid);
            if (flags.FirstTimeLoaded)
            {
                SetupColumnsWidth(grid, columnData);
            }

            // Marks that the grid itself has loaded, one of the four conditions GridColumn_Loaded
            // waits for.
            flags.FirstTimeColumnsLoaded = true;
        }

        private static void Grid_ColumnReordering(object sender, ColumnReorderingEventArgs e)
        {
            var grid = (RadGridView)sender;
            if (grid == null) return;

            // oldDisplayIndex holds the target position and oldIndex the column's current
            // position; a negative current index means the column is not displayed.
            var oldDisplayIndex = e.NewDisplayIndex;
            var oldIndex = e.Column.DisplayIndex;

            if (oldIndex < 0)
                return;

            // For key and cylinder list view models nothing may be moved into the first position.
            if (oldDisplayIndex == 0)
            {
                if (grid.DataContext is ViewModelFragmentKeyList ||
                    grid.DataContext is ViewModelFragmentCylinderList)
                {
                    e.Cancel = true;
                    return;
                }
            }

            var command = (ICommand)grid.GetValue(ColumnsChangedCommandProperty);
            if (command == null)
                return;

            var columns = (ColumnsDataModel) grid.GetValue(ColumnsProperty);

            // IsReordering stays true until ConfigureGrid or the rollback below clears it, so a
            // reorder event raised in that window is ignored.
            if (columns.IsReordering)
                return;

            columns.IsReordering = true;

            // Fields is indexed from zero by display position. Example: oldIndex 3 and target 1
            // turn fields A,B,C,D into A,D,B,C.
            var fieldinfo = columns.Fields[oldIndex];

            columns.Fields.RemoveAt(oldIndex);
            columns.Fields.Insert(oldDisplayIndex, fieldinfo);

            var commandParams =
                new ChangeColumnsCommandParams()
                {
                    Columns = columns
                };

            // When the command refuses, the move is undone in the list and the grid's reorder is
            // cancelled, so model and grid keep the old order.
            if (!command.CanExecute(commandParams))
            {
                columns.Fields.RemoveAt(oldDisplayIndex);
                columns.Fields.Insert(oldIndex, fieldinfo);
                columns.IsReordering = false;
                e.Cancel = true;
                return;
            }

            command.Execute(commandParams);


            var viewModelId = (grid.Tag as int?).GetValueOrDefault();
            // Rebuilding from the reordered model is what shows the new order.
            ConfigureGrid(grid, columns, viewModelId);

            if (grid.FrozenColumnCount < 0)
            {
                grid.FrozenColumnCount = 0;
            }

            // The grid's own move is cancelled because the rebuild has already placed the columns.
            e.Cancel = true;
        }

        private static void Grid_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (!(sender is RadGridView grid)) return;

            var command = (ICommand)grid.GetValue(ColumnsChangedCommandProperty);
            if (command == null)
                return;

            if (e.Column.DisplayIndex < 0)
                return;

            var columns = (ColumnsDataModel)grid.GetValue(ColumnsProperty);
            // GetFieldInfo is 1-based, so display index 0 maps to field 1. IsLoading is held true
            // while the width is updated.
            columns.GetFieldInfo(e.Column.DisplayIndex + 1).IsLoading = true;
            // Convert.ToInt32 rounds the display value to the nearest integer, halves to even; for
            // example 120.6 becomes 121.
            double width = Convert.ToInt32(e.NewWidth.DisplayValue);

            // A non-positive width is replaced by the measured content width; if measuring yields
            // 0, the width before the change is kept.
            if (width <= 0)
            {
                width = GetColumnWidth(grid, columns.GetFieldInfo(e.Column.DisplayIndex + 1), e.Column);
                if (width == 0)
                    width = (double)e.OriginalWidth.DisplayValue;
            }

            // The width is stored as int, so a measured 87.9 becomes 87.
            columns.GetFieldInfo(e.Column.DisplayIndex + 1).Width = (int)width;
            columns.GetFieldInfo(e.Column.DisplayIndex + 1).IsLoading = false;

            var commandParams =
                new ChangeColumnsCommandParams()
                {
                    Columns = columns
                };

            // If the command refuses, the new width stays in the model but the grid is not
            // rebuilt.
            if (!command.CanExecute(commandParams))
                return;

            command.Execute(commandParams);

            var viewModelId = (grid.Tag as int?).GetValueOrDefault();
            ConfigureGrid(grid, columns, viewModelId);
        }

        private static void ConfigureGrid(RadGridView grid, ColumnsDataModel dataColumn, int viewModelId)
        {
            // Every column is discarded and recreated from the model, so column state not held in
            // ColumnsInformation does not survive a rebuild.
            grid.Columns.Clear();
            var flags = gridFlags.GetOrCreateValue(grid);
            var nCol = dataColumn.GetNumFields();
            // Fields are numbered from 1 to GetNumFields inclusive.
            for (int i = 1; i <= nCol; i++)
            {
                // GeneratingColumns becomes true at the last column and stays true in later
                // rebuilds until ColumnsChanged resets it. So the first rebuild hooks
                // GridColumn_Loaded on the last column only, and later rebuilds hook every column
                // while GridLoaded holds.
                if (i == nCol) flags.GeneratingColumns = true;
                var field = GenerateColumn(dataColumn.GetFieldInfo(i), dataColumn.FieldsAfected, grid, viewModelId);
                // Columns whose header equals the language manager's text for MAIN_CMB_LANG_SELECT
                // stay unsortable; others become sortable only in the sections accepted by
                // IsLeftAlignColumns.
                if (field.Header.ToString() != ServiceLocator.Current.GetService<ILanguageManager>()[Language.Languages.MAIN_CMB_LANG_SELECT])
                {
                    // Check if is keylist
                    if (IsLeftAlignColumns(dataColumn.Collection))
                    {
                        field.IsSortable = true;
                    }
                }

                grid.Columns.Add(field);

                if (flags.GeneratingColumns && flags.GridLoaded)
                {
                    field.Loaded += GridColumn_Loaded;
                }
            }
            grid.FrozenColumnCount = 0;
            // Ends the reorder begun in Grid_ColumnReordering so the next one is accepted.
            dataColumn.IsReordering = false;
        }

        /// <summary>
        /// True for exactly the five listed sections; any other section gives false.
        /// </summary>
        private static bool IsLeftAlignColumns(ColumnsSection collection)
        {
            List<ColumnsSection> leftAlignSections = new List<ColumnsSection>()
                {
                    ColumnsSection.KeyList,
                    ColumnsSection.CylinderList,
                    ColumnsSection.PersonsList,
                    ColumnsSection.PickerAccessesPersonList,
                    ColumnsSection.PickerElectronicKeyBulkRevalidationList,
                };

            var returnCondition = leftAlignSections.Contains(collection);

            if (returnCondition)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Column widths are set here only on the first full load; all four flags must be set, and
        /// GridLoaded is cleared afterwards so later rebuilds skip this step.
        /// </summary>
        private static void GridColumn_Loaded(object sender, RoutedEventArgs e)
        {
            var column = sender as GridViewDataColumn;
            var grid = column.DataControl as RadGridView;
            var flags = gridFlags.GetOrCreateValue(grid);

            if (!flags.FirstTimeColumnsLoaded)
                return;

            if (!flags.GeneratingColumns)
                return;

            if (!flags.GridLoaded)
                return;

            if (!flags.FirstTimeLoaded)
                return;

            // Detaching first makes each column run this step at most once. Clearing GridLoaded
            // afterwards makes the other hooked columns return early.
            column.Loaded -= GridColumn_Loaded;

            var columns = (ColumnsDataModel)grid.GetValue(ColumnsProperty);
            if (columns == null)
                return;

            SetupColumnsWidth(grid, columns);

            flags.GridLoaded = false;
        }

        private static void SetupColumnsWidth(RadGridView grid, ColumnsDataModel fields)
        {
            // For each column the field at DisplayIndex + 1 supplies the width; columns with no
            // matching field are left unchanged.
            var numColumns = grid.Columns.Count;

            for (int i = 0; i < numColumns; i++)
            {
                if (fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1) == null)
                    continue;

                // The first time a field is seen with AutoWidth 0, the grid's laid-out ActualWidth
                // is recorded there. From then on GenerateColumn applies the stored Width, because
                // it does so only when AutoWidth is non-zero.
                if (fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1).AutoWidth == 0)
                {
                    fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1).AutoWidth = grid.Columns[i].ActualWidth;
                }

                // The stored Width is applied in pixels even right after AutoWidth was first
                // recorded.
                grid.Columns[i].Width = new GridViewLength(fields.GetFieldInfo(grid.Columns[i].DisplayIndex + 1).Width, GridViewLengthUnitType.Pixel);

            }
        }

        private static void Grid_DataLoaded(object sender, EventArgs e)
        {
            var grid = sender as RadGridView;

            if (grid == null)
                return;

            var flags = gridFlags.GetOrCreateValue(grid);
            // Arriving data counts as a first load. The rebuild uses view model id 0, not the
            // grid's Tag.
            flags.FirstTimeLoaded = true;
            flags.GridLoaded = true;

            var column = (ColumnsDataModel)grid.GetValue(ColumnsProperty);

            if (column != null)
            {
                // The handler stays subscribed, so each later DataLoaded rebuilds the columns
                // again until ColumnsChanged detaches it.
                ConfigureGrid(grid, column, 0);
            }
        }

        private static GridViewDataColumn GenerateColumn(ColumnsInformation item, Dictionary<PropertyInfo, System.Collections.ObjectModel.ObservableCollection<string>> fieldsAfected, RadGridView grid, int viewModelId, int name = 1)
        {
            // Each column is a GridViewCustomColumn built around the field's cell editor handler
            // type.
            GridViewDataColumn column = new GridViewCustomColumn(item.CellEditorHandlerType);
            column.Header = item.Name;
            // Only Binding fields get a DataMemberBinding on BindingPath.
            if (item.FieldType == ColumnsDataModelType.Binding)
            {
                column.DataMemberBinding = new Binding(item.BindingPath);
            }
            column.IsReorderable = item.IsReorderable;
            column.IsResizable = item.IsResizable;
            // Filtering and sorting start off; ConfigureGrid may switch sorting back on.
            column.IsFilterable = false;
            column.IsSortable = false;
            column.IsReadOnly = item.IsReadOnly;

            // Check if readonly for client
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                column.IsReadOnly = true;
            }
            // Editable columns report errors from exceptions, INotifyDataErrorInfo and
            // IDataErrorInfo through the binding.
            if (!column.IsReadOnly)
            {
                column.ValidatesOnDataErrors = GridViewValidationMode.Default;
                column.DataMemberBinding.ValidatesOnExceptions = true;
                column.DataMemberBinding.ValidatesOnNotifyDataErrors = true;
                column.DataMemberBinding.ValidatesOnDataErrors = true;
            }

            column.MinWidth = Themes.Utils.ColumnsMinWidth.MinWidth;

            // Before SetupColumnsWidth records an AutoWidth the grid's default width is used.
            if (item.AutoWidth != 0d) column.Width = new GridViewLength(item.Width, GridViewLengthUnitType.Pixel);
            // Tag carries the field enum as its int value.
            column.Tag = (int)item.Field;

            column.HeaderCellStyle = Application.Current.FindResource("ElvoTor_GridViewHeaderRowTightLine2SelectedGlobalStyle2") as Style;
            column.EditorStyle = new EditorStyleSelector().SelectStyle(column, column);
            column.CellStyleSelector = new CellStyleSelector(item);
            column.ShowColumnWhenGrouped = false;

            if (item.ValueConverterType != null)
            {
                column.DataMemberBinding.Converter = CreateConverter(item.ValueConverterType);
            }
            // The template selector receives the fieldsAfected map for each cell.
            column.CellTemplateSelector = new ColumnTemplateSelector(fieldsAfected);
            return column;
        }

        private static IValueConverter CreateConverter(Type converterType)
        {
            // Activator.CreateInstance needs a public parameterless constructor and throws
            // otherwise; each call makes a new converter.
            return (IValueConverter)Activator.CreateInstance(converterType);
        }

        private static float GetColumnWidth(RadGridView grid, ColumnsInformation item, GridViewColumn columnInformation)
        {
            // Returns the widest measured text among the header and every item's value for the
            // field, in pixels of the loaded font.
            StringMeasurer sm = new StringMeasurer();
            var fontSize = (double)Application.Current.FindResource("ElvoTor_GridViewCellTextBlock_FontSize");

            var pfc = new PrivateFontCollection();
            // The relative path resolves against the process's current directory.
            pfc.AddFontFile(@"..\..\Resources\Fonts\aft.ttf");
            var font = new Font(pfc.Families[0], (float)fontSize, GraphicsUnit.Pixel);
            // Measuring uses a Graphics made from the window handle hosting the grid, so the grid
            // must already be shown in a window.
            var graphics = Graphics.FromHwnd(((HwndSource)PresentationSource.FromVisual(grid)).Handle);

            // The default view of ItemsSource is cast to ListCollectionView, which must hold for
            // the sources used here.
            var data = (ListCollectionView)CollectionViewSource.GetDefaultView(grid.ItemsSource);

            // The header is measured with 25 as last argument and values with 10. Example: header
            // 80 and values 60 and 95 give 95.
            var header = sm.MeasureString(graphics, columnInformation.Header.ToString(), font, 25);
            IValueConverter converter = null;
            if (item.ValueConverterType != null)
            {
                converter = CreateConverter(item.ValueConverterType);
            }
            foreach (var elementColumn in data)
            {
                // First case: BindingPath names a property directly on the item.
                PropertyInfo prop = elementColumn.GetType().GetProperty(item.BindingPath);
                if (prop != null)
                {
                    var value = prop.GetValue(elementColumn);
                    // With a converter its string result is measured; without one only string
                    // values count.
                    if (item.ValueConverterType != null)
                    {
                        var convertValue = (string)converter.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
                        var valueLenght = sm.MeasureString(graphics, convertValue, font, 10);
                        header = Math.Max(header, valueLenght);
                    }
                    else if (value is string)
                    {
                        string stringValue = (string)value;
                        var valueLenght = sm.MeasureString(graphics, stringValue, font, 10);
                        header = Math.Max(header, valueLenght);
                    }
                }
                else if (string.IsNullOrEmpty(item.BindingPath))
                {
                    // Empty BindingPath: the converter receives the whole item; without a
                    // converter the item adds nothing.
                    if (item.ValueConverterType != null)
                    {
                        var convertValue = (string)converter.Convert(elementColumn, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
                        var valueLenght = sm.MeasureString(graphics, convertValue, font, 10);
                        header = Math.Max(header, valueLenght);
                    }
                }
                else
                {
                    // Dotted path: only the first two segments are used, e.g. Owner.Name reads
                    // property Owner, then Name.
                    var path = item.BindingPath;
                    if (path.Contains("."))
                        path = path.Split('.')[0];
                    prop = elementColumn.GetType().GetProperty(path);
                    if (prop == null) continue;
                    // Sealed property types such as string are skipped, so nothing below them is
                    // measured.
                    if (!prop.PropertyType.IsSealed)
                    {
                        prop = prop.PropertyType.GetProperty(item.BindingPath.Split('.')[1]);
                        // When the second property is declared on the item's own type it is read
                        // from the item itself.
                        if (prop.DeclaringType == elementColumn.GetType())
                        {
                            var value = prop.GetValue(elementColumn);
                            if (value is string)
                            {
                                string stringValue = (string)value;
                                var valueLenght = sm.MeasureString(graphics, stringValue, font, 10);
                                header = Math.Max(header, valueLenght);
                            }
                        }
                        else
                        {
                            // Otherwise the first item property whose type equals the declaring
                            // type is read and its nested value measured, then the search stops.
                            // Without a converter a non-string value is measured as the empty
                            // string.
                            var props = elementColumn.GetType().GetProperties();
                            for (int i = 0; i < props.Length; i++)
                            {
                                if (props[i].PropertyType == prop.DeclaringType)
                                {
                                    var methodObject = elementColumn.GetType().GetProperty(props[i].Name).GetValue(elementColumn);

                                    var value = prop.GetValue(methodObject);

                                    string stringValue = "";
                                    if (item.ValueConverterType != null)
                                    {
                                        stringValue = (string)converter.Convert(value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
                                    }
                                    else if (value is string)
                                    {
                                        stringValue = (string)value;
                                    }
                                    var valueLenght = sm.MeasureString(graphics, stringValue, font, 10);
                                    header = Math.Max(header, valueLenght);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return header;
        }
    }
}
