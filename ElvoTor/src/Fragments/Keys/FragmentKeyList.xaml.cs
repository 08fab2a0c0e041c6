/*
 * Shows the key list in a Telerik RadGridView and replaces the grid's built-in sorting with a
 * three-state cycle. That cycle keeps key line and key group header rows in place and sorts only
 * the key rows between two headers. The constructor creates the view model through the view model
 * manager and attaches a ListDataLoadedListener to the grid, and Dispose releases both. The
 * sorting handler builds the wanted order from the rows as currently shown, moves items inside the
 * bound collection to match, then cancels the grid's own sort.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.CustomControls.Utils;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.ViewModels.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.Types.UI;
using ElvoTor.ViewModels.Fragments.Keys;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.MemoryManagement;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace ElvoTor.Fragments.Keys
{
    /// <summary>
    /// Interaction logic for FragmentKeyList.xaml
    /// </summary>
    public partial class FragmentKeyList : Fragment
	{
		/// <summary>
		/// Created in the constructor for the grid and disposed in Dispose.
		/// </summary>
		private ListDataLoadedListener _dataLoadedListener;

		public FragmentKeyList(string fragmentID): base(fragmentID, FragmentType.KeyList)
		{
			InitializeComponent();

			this.DataContext = ServiceLocator.Current.GetService<IViewModelManager>().CreateViewModel<ViewModelFragmentKeyList>();

			// Must follow InitializeComponent, which is what assigns RadGridView.
			_dataLoadedListener = new ListDataLoadedListener(RadGridView, ListEntityType.KeyList);

			RadGridView.Sorting += RadGridView_Sorting;
		}

		private void RadGridView_Sorting(object sender, Telerik.Windows.Controls.GridViewSortingEventArgs e)
		{
			var source = e.DataControl.ItemsSource as IEnumerable<KeyListItemAdapter>;

			if (source == null)
			{
				// Sorting is blocked entirely when the bound source is not a sequence of key list
				// adapters.
				e.Cancel = true;
				return;
			}

			ObservableCollection<KeyListItemAdapter> targetCollection;

			// The previous state picks the next step in the cycle: None gives descending,
			// Descending gives ascending, and anything else gives the original order; the new
			// state names the order shown.
			if (e.OldSortingState == SortingState.Descending)
			{
				var sortedList = new List<KeyListItemAdapter>();

				// Walks the rows in their displayed order: header rows are copied as they are, and
				// each run of key rows is sorted on its own.
				for (int i = 0; i < e.DataControl.Items.Count; i++)
				{
					var item = e.DataControl.Items[i] as KeyListItemAdapter;

					if (item is KeyListItemKeyLineAdapter || item is KeyListItemKeyGroupAdapter)
					{
						sortedList = sortedList.Append(item).ToList();
					}
					else if (item is KeyListItemElectronicKeyAdapter || item is KeyListItemMechanicalKeyAdapter)
					{
						IEnumerable<KeyListItemAdapter> subLine = new List<KeyListItemAdapter>();

						// Collects the consecutive rows from i up to the next header; a run at the
						// end of the list has no header after it.
						for (int j = i; j < e.DataControl.Items.Count; j++)
						{
							var subItem = e.DataControl.Items[j] as KeyListItemAdapter;

							if (subItem is KeyListItemKeyLineAdapter || subItem is KeyListItemKeyGroupAdapter)
							{
								// Leaves i just before the header, so the outer loop's increment
								// lands on it next.
								i = j - 1;
								break;
							}
							else
							{
								subLine = subLine.Append(subItem);
							}
						}

						// True only if every row in the run parses as an int for this column, so
						// the run is compared either all numerically or all as padded strings.
						var sortByNumbers = CheckIfPropertiesAreComparable(subLine, (e.Column as GridViewDataColumn).GetDataMemberName());

						subLine = subLine.OrderBy<KeyListItemAdapter, IComparable>(x =>
						{
							var liName = (e.Column as GridViewDataColumn).GetDataMemberName();
							var property = x.GetType().GetProperty(liName);

							if (property == null)
							{
								return null;
							}

							var val = property.GetValue(x, null);

							if (val is IComparable comparable && sortByNumbers)
							{
								if (int.TryParse(comparable.ToString(), out int number))
								{
									return number;
								}

								return comparable;
							}

							// Padding digit runs gives natural order: "Key 9" becomes "Key
							// 0000000009" and sorts before "Key 0000000010".
							return PadNumbers(val?.ToString());

						}).ToList();

						sortedList = sortedList.Concat(subLine).ToList();
					}
				}

				source = sortedList;
				e.NewSortingState = SortingState.Ascending;
			}
			else if (e.OldSortingState == SortingState.None)
			{
				var sortedList = new List<KeyListItemAdapter>();

				for (int i = 0; i < e.DataControl.Items.Count; i++)
				{
					var item = e.DataControl.Items[i] as KeyListItemAdapter;

					if (item is KeyListItemKeyLineAdapter || item is KeyListItemKeyGroupAdapter)
					{
						sortedList = sortedList.Append(item).ToList();
					}
					else if (item is KeyListItemElectronicKeyAdapter || item is KeyListItemMechanicalKeyAdapter)
					{
						IEnumerable<KeyListItemAdapter> subLine = new List<KeyListItemAdapter>();

						for (int j = i; j < e.DataControl.Items.Count; j++)
						{
							var subItem = e.DataControl.Items[j] as KeyListItemAdapter;

							if (subItem is KeyListItemKeyLineAdapter || subItem is KeyListItemKeyGroupAdapter)
							{
								i = j - 1;
								break;
							}
							else
							{
								subLine = subLine.Append(subItem);
							}
						}

						var sortByNumbers = CheckIfPropertiesAreComparable(subLine, (e.Column as GridViewDataColumn).GetDataMemberName());

						subLine = subLine.OrderByDescending<KeyListItemAdapter, IComparable>(x =>
						{
							var liName = (e.Column as GridViewDataColumn).GetDataMemberName();
							var property = x.GetType().GetProperty(liName);

							if (property == null)
							{
								return null;
							}

							var val = property.GetValue(x, null);

							if (val is IComparable comparable && sortByNumbers)
							{
								if (int.TryParse(comparable.ToString(), out int number))
								{
									return number;
								}

								return comparable;
							}

							return PadNumbers(val?.ToString());
						}).ToList();

						sortedList = sortedList.Concat(subLine).ToList();
					}
				}

				source = sortedList;
				e.NewSortingState = SortingState.Descending;
			}
			else
			{
				var sortedList = new List<KeyListItemAdapter>();

				for (int i = 0; i < e.DataControl.Items.Count; i++)
				{
					var item = e.DataControl.Items[i] as KeyListItemAdapter;

					if (item is KeyListItemKeyLineAdapter || item is KeyListItemKeyGroupAdapter)
					{
						sortedList = sortedList.Append(item).ToList();
					}
					else if (item is KeyListItemElectronicKeyAdapter || item is KeyListItemMechanicalKeyAdapter)
					{
						IEnumerable<KeyListItemAdapter> subLine = new List<KeyListItemAdapter>();

						for (int j = i; j < e.DataControl.Items.Count; j++)
						{
							var subItem = e.DataControl.Items[j] as KeyListItemAdapter;

							if (subItem is KeyListItemKeyLineAdapter || subItem is KeyListItemKeyGroupAdapter)
							{
								i = j - 1;
								break;
							}
							else
							{
								subLine = subLine.Append(subItem);
							}
						}

						// Returning to the unsorted state orders each run by ID.
						subLine = subLine.OrderBy(x => x.ID).ToList();

						sortedList = sortedList.Concat(subLine).ToList();
					}
				}

				source = sortedList;
				e.NewSortingState = SortingState.None;
			}

			// The bound source must be an ObservableCollection of adapters, because items are
			// moved inside it rather than replaced.
			targetCollection = (ObservableCollection<KeyListItemAdapter>)e.DataControl.ItemsSource;
			// When the last run reaches the end, i is never reset, so the outer loop re-enters
			// that run and appends its tail again. Distinct keeps the first, sorted copy of each
			// item under the adapters' equality.
			source = source.Distinct().ToList();

			// For each target position j, finds the matching item by DeviceType and ID and moves
			// it to j. Example: source [B, A] and collection [A, B] moves B to 0, giving [B, A].
			for (int j = 0; j < source.Count(); j++)
			{
				for (int i = 0; i < targetCollection.Count(); i++)
				{
					if (targetCollection[i].DeviceType == source.ElementAt(j).DeviceType)
					{
						if (targetCollection[i].ID == source.ElementAt(j).ID)
						{
							targetCollection.Move(i, j);
							break;
						}
					}
				}
			}

			// Cancelling stops the grid from applying its own sort over the order just set.
			e.Cancel = true;
		}

		/// <summary>
		/// Returns true for an empty sequence, and false as soon as any element lacks the property
		/// or has a null or non-integer value.
		/// </summary>
		public static bool CheckIfPropertiesAreComparable(IEnumerable<object> elements, string columnName)
		{
			foreach (var element in elements)
			{
				var property = element.GetType().GetProperty(columnName);
				if (property == null)
				{
					return false;
				}

				if (!int.TryParse(property.GetValue(element, null)?.ToString(), out int number))
				{
					return false;
				}
			}
			return true;
		}

		public static string PadNumbers(string input)
		{
			if (input == null)
			{
				return null;
			}

			// Each digit run is left-padded with zeros to 10 characters, so "A12" becomes
			// "A0000000012"; longer runs stay unchanged.
			return System.Text.RegularExpressions.Regex.Replace(input, @"\d+", match => match.Value.PadLeft(10, '0'));
		}

		public override void Dispose()
		{
			base.Dispose();

			var viewModel = this.DataContext;

			// The view model manager receives a local copy of DataContext by ref, so the
			// fragment's own DataContext is cleared separately below.
			ServiceLocator.Current.GetService<IViewModelManager>().DestroyViewModel(ref viewModel);
			// The listener is disposed before the grid reference is dropped.
			_dataLoadedListener.Dispose();
			this.RadGridView = null;
			this.DataContext = null;

			new MemoryManagement().FlushMemory();
		}
	}
}
