/*
 * A window that lists handed-out dynamic and quartz electronic keys for the current system in two
 * grids, split by whether each key is revalidable. The constructor builds a generic picker view
 * model through the view model manager, fills it from the keys transceiver and the user's column
 * settings, then attaches custom sorting to both grids. Each grid's sort handler cancels the
 * built-in sort and reorders the items itself, comparing property values as text with digit runs
 * zero-padded. Dispose hands the view model back to the manager.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CustomControls;
using ElvoTor.CustomControls.Windows;
using ElvoTor.DataModel;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Views.Pickers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace ElvoTor.Views.Pickers
{
    /// <summary>
    /// Interaction logic for ViewPickerElectronicKeyRevalidation.xaml
    /// </summary>
    public partial class ViewPickerElectronicKeyRevalidation : MoveableWindow
    {
        #region Constructor, destructor and initialiser

        /// <summary>
        /// Constructor.
        /// </summary>
        public ViewPickerElectronicKeyRevalidation()
        {
            InitializeComponent();
            // The view model must be in place before LoadList, which casts DataContext to this
            // picker type to pass it its data.
            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelGenericPicker<ElectronicKey>>();

            LoadList();

            // Handlers are attached only after the data is loaded.
            RadGridView.Sorting += RadGridView_Sorting;
            RadGridView2.Sorting += RadGridView2_Sorting;
        }
        
        /// <summary>
        /// Hands the view model back to the manager and clears DataContext before the base window
        /// disposes.
        /// </summary>
        public override void Dispose()
        {
            object viewModelGeneric = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModelGeneric);
            DataContext = null;

            base.Dispose();
        }

        #endregion

        #region Settings

        /// <summary>
        /// Loads the user's column settings for this picker and splits the system's keys into two
        /// lists for the view model.
        /// </summary>
        private void LoadList()
        {
            //Check for each columns its settings, this will dictate what is displayed to the end user.
            ColumnsDataModel columnsDataModel = ServiceLocator.Current.GetService<IColumnsActions>().GetColumnsByUser(ColumnsSection.PickerElectronicKeyBulkRevalidationList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);

            ObservableCollection<ElectronicKey> collectionElectronicKeys = new ObservableCollection<ElectronicKey>();
            ObservableCollection<ElectronicKey> collectionElectronicKeysRevalidable = new ObservableCollection<ElectronicKey>();
            
            var ListViewElectronicKeys = new ObservableCollection<ElectronicKey>(ServiceLocator.Current.GetService<IElectronicKeysTransceiver>().GetElectronicKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID)).ToList();
            // Only keys with status HandedOut go on to the split below.
            var data = new ObservableCollection<ElectronicKey>(ListViewElectronicKeys.FindAll(x => x.Status == KeyStatus.HandedOut));
            
            // Keys that are neither DynamicKey nor QuartzKey appear in neither list. Within those
            // two types, each key lands in exactly one list, by its Revalidable flag.
            collectionElectronicKeys = new ObservableCollection<ElectronicKey>(data.ToList().FindAll(x => (x.DeviceType == KeyDeviceType.DynamicKey || x.DeviceType == KeyDeviceType.QuartzKey) && x.Revalidable == false));
            collectionElectronicKeysRevalidable = new ObservableCollection<ElectronicKey>(data.ToList().FindAll(x => (x.DeviceType == KeyDeviceType.DynamicKey || x.DeviceType == KeyDeviceType.QuartzKey) && x.Revalidable == true));

            (DataContext as ViewModelGenericPicker<ElectronicKey>).SetupData(columnsDataModel, collectionElectronicKeys, collectionElectronicKeysRevalidable);
        }

        #endregion

        /// <summary>
        /// Snapshot of the first grid's items, taken on a click that leaves the Descending state.
        /// The None branch below reads it.
        /// </summary>
        private IEnumerable<ElectronicKey> originalSortedCollection = null;
        private void RadGridView_Sorting(object sender, GridViewSortingEventArgs e)
        {
            // If the grid's source isn't a sequence of ElectronicKey, including when it is null,
            // the sort is cancelled and nothing changes.
            IEnumerable<ElectronicKey> sortedCollection = (e.DataControl.ItemsSource as IEnumerable<ElectronicKey>);
            if (sortedCollection == null)
            {
                e.Cancel = true;
                return;
            }

            // Each state moves to the next on every click, naming the order shown: Descending
            // becomes Ascending, None becomes Descending, and anything else becomes None.
            if (e.OldSortingState == SortingState.Descending)
            {
                // The snapshot is retaken when none exists or the item count has changed. A list
                // that keeps its count but changes its items keeps the older snapshot.
                if (originalSortedCollection == null || originalSortedCollection.Count() != sortedCollection.Count())
                {
                    originalSortedCollection = new ObservableCollection<ElectronicKey>(sortedCollection);
                }
                e.NewSortingState = SortingState.Ascending;
                sortedCollection = sortedCollection.OrderBy(c =>
                {
                    // Runs once per element. It reads the column's bound member name and looks
                    // that property up by reflection on the element's runtime type.
                    string name = DataFieldDescriptorExtensions.GetDataMemberName(e.Column as GridViewDataColumn);
                    PropertyInfo pi = c.GetType().GetProperty(name);
                    if (pi == null)
                    {
                        // With no matching property, every key is null. OrderBy is stable, so the
                        // items keep their current order.
                        return null;
                    }

                    // Values are compared as text after padding, so a number such as 9 sorts
                    // before 10, and dates sort by their string form.
                    return PadNumbers(pi.GetValue(c, null)?.ToString());
                });
                // A new collection replaces ItemsSource, so the grid shows the reordered items.
                RadGridView.ItemsSource = new ObservableCollection<ElectronicKey>(sortedCollection);
            }
            else if (e.OldSortingState == SortingState.None)
            {
                e.NewSortingState = SortingState.Descending;
                sortedCollection = sortedCollection.OrderByDescending(c =>
                {
                    string name = DataFieldDescriptorExtensions.GetDataMemberName(e.Column as GridViewDataColumn);
                    PropertyInfo pi = c.GetType().GetProperty(name);
                    if (pi == null)
                    {
                        return null;
                    }

                    return PadNumbers(pi.GetValue(c, null)?.ToString());
                });
                RadGridView.ItemsSource = new ObservableCollection<ElectronicKey>(sortedCollection);
            }
            else
            {
                e.NewSortingState = SortingState.None;
                sortedCollection = originalSortedCollection;
            }
            
            // Cancelling on every path stops the grid from applying its own sort on top of the
            // manual reorder.
            e.Cancel = true;
        }

        /// <summary>
        /// Same snapshot role as the field above, but for the second grid.
        /// </summary>
        private IEnumerable<ElectronicKey> originalSortedCollection2 = null;
        /// <summary>
        /// Mirrors the first handler step for step, but reads and writes RadGridView2 and its own
        /// snapshot.
        /// </summary>
        private void RadGridView2_Sorting(object sender, GridViewSortingEventArgs e)
        {
            IEnumerable<ElectronicKey> sortedCollection2 = (e.DataControl.ItemsSource as IEnumerable<ElectronicKey>);
            if (sortedCollection2 == null)
            {
                e.Cancel = true;
                return;
            }

            if (e.OldSortingState == SortingState.Descending)
            {
                if (originalSortedCollection2 == null || originalSortedCollection2.Count() != sortedCollection2.Count())
                {
                    originalSortedCollection2 = new ObservableCollection<ElectronicKey>(sortedCollection2);
                }
                e.NewSortingState = SortingState.Ascending;
                sortedCollection2 = sortedCollection2.OrderBy(c =>
                {
                    string name = DataFieldDescriptorExtensions.GetDataMemberName(e.Column as GridViewDataColumn);
                    PropertyInfo pi = c.GetType().GetProperty(name);
                    if (pi == null)
                    {
                        return null;
                    }

                    return PadNumbers(pi.GetValue(c, null)?.ToString());
                });
                RadGridView2.ItemsSource = new ObservableCollection<ElectronicKey>(sortedCollection2);
            }
            else if (e.OldSortingState == SortingState.None)
            {
                e.NewSortingState = SortingState.Descending;
                sortedCollection2 = sortedCollection2.OrderByDescending(c =>
                {
                    string name = DataFieldDescriptorExtensions.GetDataMemberName(e.Column as GridViewDataColumn);
                    PropertyInfo pi = c.GetType().GetProperty(name);
                    if (pi == null)
                    {
                        return null;
                    }

                    return PadNumbers(pi.GetValue(c, null)?.ToString());
                });
                RadGridView2.ItemsSource = new ObservableCollection<ElectronicKey>(sortedCollection2);
            }
            else
            {
                e.NewSortingState = SortingState.None;
                sortedCollection2 = originalSortedCollection2;
            }

            e.Cancel = true;
        }

        /// <summary>
        /// Left-pads every run of digits to ten characters, so that ordinal-style text comparison
        /// follows numeric order. For example, "K9" becomes "K0000000009" and "K10" becomes
        /// "K0000000010", so K9 sorts first. Runs already ten or more digits long are left as they
        /// are, and null stays null.
        /// </summary>
        public static string PadNumbers(string input)
        {
            if (input == null)
            {
                return null;
            }

            return Regex.Replace(input, "[0-9]+", match => match.Value.PadLeft(10, '0'));
        }
    }
}
