/*
 * Shows persons in a grid fragment where each header click moves through ascending, descending and
 * the original unsorted order, and this code does the sorting instead of the grid. The constructor
 * creates the view model, gives it a reference back to this view, and attaches a loaded-data
 * listener and the sorting handler. The handler rebuilds ItemsSource from a key in which
 * PadNumbers zero-pads each digit run, so numbers compare by value. It also keeps a snapshot of
 * the unsorted list to restore. Dispose returns the view model to the manager and disposes the
 * listener.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.CustomControls.Utils;
using ElvoTor.DataModel;
using ElvoTor.ViewModels.Fragments.Persons;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.ViewModels.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ElvoTor.Types.UI;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace ElvoTor.Fragments.Persons
{
    /// <summary>
    /// Interaction logic for FragmentPersonList.xaml
    /// </summary>
    public partial class FragmentPersonList : Fragment
    {
        private ListDataLoadedListener _listLoadedListener;
        /// <summary>
        /// Snapshot of the grid's order before the first sort, used to undo sorting; it is null
        /// until a header is first clicked.
        /// </summary>
        private IEnumerable<Person> _cachedUnsortedPersons = null;

        public FragmentPersonList(string fragmentID) : base(fragmentID, Types.Fragments.FragmentType.PersonList)
        {
            InitializeComponent();

            DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentPersonList>();
            _listLoadedListener = new ListDataLoadedListener(RadGridView, ListEntityType.Persons);

            ((ViewModelFragmentPersonList)DataContext).View = this;

            // Wire up the Custom Sorter for all three states
            RadGridView.Sorting += RadGridView_Sorting;
        }

        public override void Dispose()
        {
            base.Dispose();
            object context = DataContext;
            ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref context);
            DataContext = null;
            _listLoadedListener.Dispose();
        }

        private void RadGridView_Sorting(object sender, GridViewSortingEventArgs e)
        {
            // Grab the source list
            var source = e.DataControl.ItemsSource as IEnumerable<Person>;
            if (source == null) 
            { 
                e.Cancel = true; 
                return; 
            }

            // Capture the original "Unsorted" database state the first time the user clicks a header
            if (e.OldSortingState == SortingState.None)
            {
                // The snapshot is recaptured only when none exists or the row count has changed,
                // so sorting the same rows again keeps the first captured order.
                if (_cachedUnsortedPersons == null || _cachedUnsortedPersons.Count() != source.Count())
                {
                    _cachedUnsortedPersons = new System.Collections.ObjectModel.ObservableCollection<Person>(source);
                }
            }

            if (e.OldSortingState == SortingState.None)
            {
                e.NewSortingState = SortingState.Ascending;
                
                // The key is the column's bound property, read by reflection and then padded; when
                // the property or its value is missing, the key is null.
                source = source.OrderBy(p => PadNumbers(p.GetType().GetProperty(
                    (e.Column as GridViewDataColumn).GetDataMemberName())
                    ?.GetValue(p)?.ToString()));
                        
                RadGridView.ItemsSource = source;
            }
            else if (e.OldSortingState == SortingState.Ascending)
            {
                e.NewSortingState = SortingState.Descending;
                
                source = source.OrderByDescending(p => PadNumbers(p.GetType().GetProperty(
                    (e.Column as GridViewDataColumn).GetDataMemberName())
                    ?.GetValue(p)?.ToString()));
                        
                RadGridView.ItemsSource = source;
            }
            else // State is Descending. Reset to original unsorted state.
            {
                e.NewSortingState = SortingState.None;
                
                // Restores the snapshot; if none was captured, the current ItemsSource stays as it
                // is.
                source = _cachedUnsortedPersons;

                if (source != null)
                {
                    RadGridView.ItemsSource = source;
                }
            }

            // Prevent Telerik from doing its own sorting on the un-padded string
            e.Cancel = true;
        }
        
        public static string PadNumbers(string input)
        {
            if (input == null)
            {
                return null;
            }

            // Each run of digits is left-padded with zeros to ten characters, so "Room 7" becomes
            // "Room 0000000007" and sorts before "Room 0000000012"; runs longer than ten digits
            // are left unchanged.
            return Regex.Replace(input, "[0-9]+", match => match.Value.PadLeft(10, '0'));
        }
    }
}
