/*
 * Adds text search to a columns-backed view model: the search text goes into a lazily built
 * SearchContext, and its SearchDone handler refreshes IsFiltered, calls the OnSearchDone hook and
 * resyncs cells. Choosing a searchable column broadcasts a SelectedFilterChangedMessage. This
 * class also receives that message and, for its own section only, syncs the context's fields,
 * reruns the search and resyncs cells. A column change follows the same sync, search, sync order.
 * Dispose drops the subscription made in the constructor.
 */
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Search;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Bases
{
	public class ViewModelSearchable<EntityType> : ViewModelColumnsFragment
	{
		private ICommand _SearchButtonCommand;
		private ICommand _ClearTextButtonCommand;

		private string _SearchTextLabel = string.Empty;

		private SearchContext<EntityType> _SearchContext;
		public SearchContext<EntityType> SearchContext
		{
			get
			{
				// Handlers are attached only when the getter builds the context, so a context
				// created here is wired once.
				if (_SearchContext == null)
				{
					_SearchContext = new SearchContext<EntityType>();
					_SearchContext.SearchDone += Search_SearchDone;
					_SearchContext.BeforeSearch += Search_BeforeSearch;
				}
				return _SearchContext;
			}
			set => _SearchContext = value;
		}

		public string SearchTextLabel
		{
			get => _SearchTextLabel;
			set
			{
				_SearchTextLabel = value;
				Changed(() => SearchTextLabel);
			}
		}

		public bool IsFiltered
		{
			get
			{
				// Trim makes whitespace-only text count as unfiltered, so "  " gives false.
				if (string.IsNullOrEmpty(_SearchTextLabel.Trim()))
					return false;
				return true;
			}
		}

		private ObservableCollection<ColumnsInformation> _SearchableItems;
		public ObservableCollection<ColumnsInformation> SearchableItems
		{
			get => _SearchableItems;
			set
			{
				_SearchableItems = value;
				Changed(() => SearchableItems);
			}
		}

		private ColumnsInformation _SelectedSearchableItem;
		public ColumnsInformation SelectedSearchableItem
		{
			get => _SelectedSearchableItem;
			set
			{
				_SelectedSearchableItem = value;
				if (value != null)
				{
					var Filters = new ObservableCollection<ColumnsInformation>();
					// A Field of 0 puts every searchable column into the filter set; any other
					// value sends only the selected column.
					if (_SelectedSearchableItem.Field == 0)
						foreach (var item in SearchableItems)
							Filters.Add(item);
					else
						Filters.Add(_SelectedSearchableItem);
					// The message carries this view model's section, so the handler below accepts
					// it and resyncs this context.
					MessageManager.Send(new SelectedFilterChangedMessage(Columns.Collection, Filters));
				}
				Changed(() => SelectedSearchableItem);
			}
		}

		private SearchEngine _SearchEngine;
		public SearchEngine SearchEngine
		{
			get
			{
				if (_SearchEngine == null)
				{
					_SearchEngine = new SearchEngine();
				}
				return _SearchEngine;
			}
		}

		public ICommand SearchButtonCommand => _SearchButtonCommand;
		public ICommand ClearTextButtonCommand => _ClearTextButtonCommand;

		public ViewModelSearchable(ColumnsSection columnsSection) : base(columnsSection)
		{
			MessageManager.Subscribe<SelectedFilterChangedMessage>(ReciveSelectedFilterChangedMessage, false);
			CreateCommands();
		}

		public virtual void OnBeforeSearch(BeforeSearchEventArgs<EntityType> e) { }
		/// <summary>
		/// The SearchDone handler raises this notification before calling the hook, so the default
		/// body notifies IsFiltered a second time.
		/// </summary>
		public virtual void OnSearchDone(SearchDoneEventArgs<EntityType> e) => Changed(() => IsFiltered);
		public virtual void OnResetSearch() { }

		protected override void OnSetColumns(ColumnsDataModel columns)
		{
			SearchableItems = SearchEngine.GetSearchableColumns(columns);
			// Needs at least one searchable column, since index 0 is read unguarded; selecting it
			// also broadcasts the filter message.
			SelectedSearchableItem = SearchableItems[0];
			SearchEngine.SynchronizeSearchContext(SearchableItems, SearchContext);
			SearchEngine.SynchronizeCells(Columns, SearchContext);
		}

		protected override void OnColumnsChanged(ColumnsDataModel columns)
		{
			base.OnColumnsChanged(columns);
			SearchEngine.SynchronizeSearchContext(SearchableItems, SearchContext);
			// Searching again with the current text applies the old query to the new column layout
			// before the cells are resynced.
			SearchContext.Search(SearchTextLabel);
			SearchEngine.SynchronizeCells(Columns, SearchContext);
		}

		protected override Dictionary<PropertyInfo, ObservableCollection<string>> GetSearchFieldsAffected()
		{
			return SearchContext.FieldsAfected;
		}

		private void Search_SearchDone(object sender, SearchDoneEventArgs<EntityType> e)
		{
			Changed(() => IsFiltered);
			OnSearchDone(e);
			// Cells are resynced after the hook, so changes an override makes in OnSearchDone are
			// included.
			SearchEngine.SynchronizeCells(Columns, SearchContext);
		}

		private void Search_BeforeSearch(object sender, BeforeSearchEventArgs<EntityType> e) => OnBeforeSearch(e);

		private void CreateCommands()
		{
			_SearchButtonCommand = new RelayCommand(SearchText, CanSearchText);
			_ClearTextButtonCommand = new RelayCommand(ClearText, CanClearText);
		}

		private void SearchText(object o)
		{
			if (!(CanSearchText(o)))
				return;
			// The command's predicate always returns true, so every click runs a search, even with
			// empty text.
			SearchContext.Search(_SearchTextLabel);
		}

		private bool CanSearchText(object o) => true;

		private void ClearText(object o)
		{
			if (!(CanClearText(o)))
				return;
			SearchTextLabel = string.Empty;
			// Resetting the selection sends a filter message for this section before the final
			// search with empty text.
			SelectedSearchableItem = SearchableItems[0];
			OnResetSearch();
			SearchContext.Search(_SearchTextLabel);
		}

		private bool CanClearText(object o) => true;

		public override void Dispose()
		{
			// Unsubscribing first stops messages from reaching this instance while the base class
			// tears down.
			MessageManager.Unsubscribe<SelectedFilterChangedMessage>(ReciveSelectedFilterChangedMessage);
			base.Dispose();
		}

		private void ReciveSelectedFilterChangedMessage(SelectedFilterChangedMessage message)
		{
			// Every searchable view model subscribes to this message type, so a message for
			// another section is ignored.
			if (message.Section != ColumnsSection)
				return;
			SearchEngine.SynchronizeSearchContext(message.Fields, SearchContext);
			SearchContext.Search(SearchTextLabel);
			SearchEngine.SynchronizeCells(Columns, SearchContext);
		}
	}
}
