/*
 * Shows the cylinder list in a RadGridView and replaces the grid's own column sorting with a
 * custom one. The view model comes from the view-model manager and goes back to it in Dispose. A
 * ListDataLoadedListener is tied to the grid for the CylinderList entity type. On a header click
 * the handler orders the items by that column's value, places each grouped cylinder under its
 * group row, moves the bound ObservableCollection into that order, and tells the view model
 * whether any column is still sorted.
 */
using ElvoTor.CustomControls.Utils;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.UI;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Fragments.Cylinders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telerik.Windows.Data;

namespace ElvoTor.Fragments.Cylinders;

/// <summary>
///     Interaction logic for FragmentCylinder.xaml
/// </summary>
public partial class FragmentCylinderList : CustomControls.Fragments.Fragment
{
    #region Fields

    /// <summary>
    /// Created in the constructor for the grid and disposed in Dispose.
    /// </summary>
    private ListDataLoadedListener _listDataLoadedListener;

    #endregion

    #region Constructors

    public FragmentCylinderList(string fragmentID) :
        base(fragmentID, FragmentType.CylinderList)
    {
        InitializeComponent();

        DataContext = ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().CreateViewModel<ViewModelFragmentCylinderList>();

        _listDataLoadedListener = new ListDataLoadedListener(RadGridView, ListEntityType.CylinderList);
        RadGridView.Sorting += RadGridView_Sorting;
    }

    #endregion

    #region Methods

    #region Event Handling

    private void RadGridView_Sorting(object sender, Telerik.Windows.Controls.GridViewSortingEventArgs e)
    {
        // Items of any other type are not sorted at all; the click is simply cancelled.
        if ((e.DataControl.ItemsSource is not IEnumerable<CylinderListItemAdapter> sourceItems)) {
            e.Cancel = true;
            return;
        }

        // Each click moves the header state one step, None to Descending to Ascending and back to
        // None, and the state names the order shown. None means the original Position order, and
        // the mode check below depends on that.
        if ((e.OldSortingState == Telerik.Windows.Controls.SortingState.Descending)) {
            e.NewSortingState = Telerik.Windows.Controls.SortingState.Ascending;
            // The sort key is the column's bound property, read by reflection, turned into a
            // string and passed through PadNumbers, so digit runs compare by value.
            sourceItems = sourceItems.OrderBy(c => PadNumbers(c.GetType().GetProperty((e.Column as Telerik.Windows.Controls.GridViewDataColumn).GetDataMemberName()).GetValue(c, null).ToString()));
        } else if ((e.OldSortingState == Telerik.Windows.Controls.SortingState.None)) {
            e.NewSortingState = Telerik.Windows.Controls.SortingState.Descending;
            sourceItems = sourceItems.OrderByDescending(c => PadNumbers(c.GetType().GetProperty((e.Column as Telerik.Windows.Controls.GridViewDataColumn).GetDataMemberName()).GetValue(c, null).ToString()));
        } else {
            e.NewSortingState = Telerik.Windows.Controls.SortingState.None;
            // Returning to None restores the order given by each item's Position.
            sourceItems = sourceItems.OrderBy(c => c.Position);
        }

        // First pass: every item except grouped cylinders, in the sorted order.
        var data = new List<CylinderListItemAdapter>();
        for (int i = 0, loopTo = sourceItems.Count(); i < loopTo; i++) {
            var item = sourceItems.ElementAt(i);
            if ((item is not CylinderListItemCylinderGroupedAdapter)) {
                data.Add(item);
            }
        }

        for (int i = 0, loopTo1 = sourceItems.Count(); i < loopTo1; i++) {
            var sourceItem = sourceItems.ElementAt(i);
            if ((sourceItem is CylinderListItemCylinderGroupedAdapter)) {
                var item = (CylinderListItemCylinderGroupedAdapter)sourceItems.ElementAt(i);
                // Each grouped cylinder goes right after its group row plus the members of that
                // group already placed. With data [G1, A] and members x, y of G1, x goes to
                // 0+1+0=1, giving [G1, x, A], then y goes to 0+1+1=2, giving [G1, x, y, A];
                // members keep their sorted order among themselves.
                int pos = data.IndexOf(sourceItems.ToList().Find(c1 => c1.ID.ItemType == CylinderListItemType.CylinderGroup ? c1.ID.ID == item.UnderlyingCylinder.IDCylinderGroup : false)) + 1;
                pos += data.FindAll(c1 => c1.ID.ItemType == CylinderListItemType.CylinderGrouped ? ((CylinderListItemCylinderGroupedAdapter)c1).UnderlyingCylinder.IDCylinderGroup == item.UnderlyingCylinder.IDCylinderGroup : false).Count;
                data.Insert(pos, item);
            }
        }

        // dynamically set sorting
        var targetCollection = (ObservableCollection<CylinderListItemAdapter>)e.DataControl.ItemsSource;
        for (int i = 0, loopTo2 = data.Count(); i < loopTo2; i++) {
            // Items are matched by item type and ID, and each is moved to index i; earlier indexes
            // are already final, so the collection ends in the order of data.
            int newPos = targetCollection.ToList().IndexOf(targetCollection.ToList().Find(c1 => c1.ID.ItemType == data.ElementAt(i).ID.ItemType ? c1.ID.ID == data.ElementAt(i).ID.ID : false));
            targetCollection.Move(newPos, i);
        }

        // The order now lives in the moved collection, so the grid's own sort is cancelled.
        e.Cancel = true;

        // visualize sorting symbol
        for (int i = 0, loopTo3 = RadGridView.Columns.Count; i < loopTo3; i++) {
            // Mode is Ordered as soon as any column is not in None; for the clicked column
            // its new state counts. Normal only when all are in None.
            if (RadGridView.Columns[i].Header == e.Column.Header) {
                if ((e.NewSortingState != Telerik.Windows.Controls.SortingState.None)) {
                    (DataContext as ViewModelFragmentCylinderList).CylinderListColumnsMode = CylinderListDataMode.Ordered;
                    return;
                }
            } else {
                if ((RadGridView.Columns[i].SortingState != Telerik.Windows.Controls.SortingState.None)) {
                    (DataContext as ViewModelFragmentCylinderList).CylinderListColumnsMode = CylinderListDataMode.Ordered;
                    return;
                }
            }
        }
        (DataContext as ViewModelFragmentCylinderList).CylinderListColumnsMode = CylinderListDataMode.Normal;

        // refresh entire collection
        RadGridView.Items.Refresh();
    }

    #endregion

    #region Functions

    /// <summary>
    /// Left-pads each digit run to ten digits so text comparison follows numeric value: "Z9"
    /// becomes "Z0000000009" and "Z10" becomes "Z0000000010", so Z9 sorts first. Runs longer than
    /// ten digits stay as they are.
    /// </summary>
    public static string PadNumbers(string input) => System.Text.RegularExpressions.Regex.Replace(input, "[0-9]+", c=> c.Value.PadLeft(10, '0'));

    #endregion

    #region Disposal

    public override void Dispose()
    {
        // After the base disposal the view model goes back to the manager that created it and the
        // DataContext is cleared, then the listener is disposed.
        base.Dispose();

        object viewModel = DataContext;
        ServiceLocator.Current.GetService<Managers.ViewModels.Interfaces.IViewModelManager>().DestroyViewModel(ref viewModel);
        viewModel = null;
        DataContext = null;

        _listDataLoadedListener.Dispose();
    }

    #endregion

    #endregion
}
