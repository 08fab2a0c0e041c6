/*
 * Backs a view where the user picks and orders the grid columns of one section for the current
 * system and authenticated user. After construction, DeferredConstructor reads the section from a
 * ColumnsSectionParameter and loads clones of the available columns (unchecked) and of the user's
 * saved columns (checked) into two lists. SetDatagridItems then merges them into CompleteColumns.
 * Check-changed and sort messages, and the up/down commands, move items between the lists or
 * reorder them, and each change rebuilds CompleteColumns. ApplyChanges broadcasts a
 * ColumnsChangedMessage and saves the current list in its current order; reset loads the section
 * defaults and saves without closing.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.Managers;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.Columns;
using ElvoTor.Parameters.Columns;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Columns
{
    /// <summary>
    /// Holds the column picker state, which only exists after DeferredConstructor has run
    /// SetDataViewModel.
    /// </summary>
    public class ViewModelSelectColumns : ViewModelBase
    {
        #region Attributes

        /// <summary>
        /// Available columns sorted by Name, rebuilt on each SetDatagridItems and used only while
        /// merging.
        /// </summary>
        ObservableCollection<ColumnsInformation> _originalColumns;
        /// <summary>
        /// Unchosen columns; an item moves from here to _currentColumns when it is checked and back
        /// when it is unchecked.
        /// </summary>
        ObservableCollection<ColumnsInformation> _availableColumns;
        /// <summary>
        /// Chosen columns in display order; this order is what ApplyChanges saves and what the move
        /// commands index into.
        /// </summary>
        ObservableCollection<ColumnsInformation> _currentColumns;
        /// <summary>
        /// The list shown to the user, cleared and refilled in place rather than replaced: chosen
        /// columns first, then unchosen ones.
        /// </summary>
        ObservableCollection<ColumnsInformation> _completeColumns;
        ColumnsInformation _selectedItem;
        ColumnsSection _currentSection;
        IColumnsActions _columnsActions;
        /// <summary>
        /// Taken unchanged from the section parameter and passed on in the ColumnsDataModel that
        /// ApplyChanges builds.
        /// </summary>
        Dictionary<PropertyInfo, ObservableCollection<string>> _fieldsAfected;

        #endregion

        #region Constructors

        public ViewModelSelectColumns() : base()
        {
        }

        /// <summary>
        /// SetDataViewModel runs last and creates the collections, so CurrentColumns and
        /// CompleteColumns return null until then.
        /// </summary>
        public override void DeferredConstructor()
        {
            SetInitialValues();
            SetCommands();
            SubscribeToMessages();
            SetDataViewModel();
        }

        /// <summary>
        /// Removes both message handlers so the message manager stops calling into this instance
        /// after the view closes.
        /// </summary>
        public override void Dispose()
        {
            UnSubscribeToMessages();
        }

        #endregion

        #region Properties        

        public ObservableCollection<ColumnsInformation> CompleteColumns
        {
            get { return _completeColumns; }
        }

        public ColumnsInformation SelectedItem
        {
            get { return _selectedItem; }
            set
            { 
                _selectedItem = value;
                Changed(nameof(SelectedItem));
            }
        }

        public ICommand ChangeColumnsCommand
        {
            get;
            private set;
        }

        public ICommand ResetColumnsCommand
        {
            get;
            private set;
        }

        public ICommand MoveSelectedColumnUpCommand
        {
            get;
            private set;
        }

        public ICommand MoveSelectedColumnDownCommand
        {
            get;
            private set;
        }

        public ObservableCollection<ColumnsInformation> CurrentColumns
        {
            get { return _currentColumns; }
        }

        private IColumnsActions ColumnsActions
        {
            get
            { 
                // Resolved on first use and cached in the field for later calls.
                _columnsActions ??= ServiceLocator.Current.GetService<IColumnsActions>();
                return _columnsActions;
            }
        }

        #endregion

        #region Methods

        #region Private methods

        private void SetDataViewModel()
        {
            try
            {
                _originalColumns = new ObservableCollection<ColumnsInformation>();
                _availableColumns = new ObservableCollection<ColumnsInformation>();
                _currentColumns = new ObservableCollection<ColumnsInformation>();
                _completeColumns = new ObservableCollection<ColumnsInformation>();
                
                var parameter = ParameterManager.GetParameter<ColumnsSectionParameter>();
                ParameterManager.AddParameter(parameter);
                _currentSection = parameter.Section;
                _fieldsAfected = parameter.FieldsAfected;

                var columns = ColumnsActions.GetAvailableColumnsByUser(_currentSection, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
                // Drops the first KeyList_UnType entry so it is never offered for selection;
                // ApplyChanges adds it back for the LockchartKeys section when needed.
                if (columns.Fields.ToList().Find(x => x.Field == UIModel.Columns.Columns.KeyList_UnType) != null)
                {
                    columns.Fields.Remove(columns.Fields.ToList().Find(x => x.Field == UIModel.Columns.Columns.KeyList_UnType));
                }
                foreach (var columnItem in columns.Fields)
                {
                    // Only Binding columns are listed; other field types are dropped, so they
                    // appear in neither list.
                    if (columnItem.FieldType == ColumnsDataModelType.Binding)
                    {
                        // The source and the clone both end with IsLoading false; the clone enters
                        // the available list unchecked.
                        columnItem.IsLoading = true;
                        ColumnsInformation info = columnItem.CloneEntity();
                        info.IsLoading = true;
                        info.IsChecked = false;
                        info.IsLoading = false;
                        columnItem.IsLoading = false;
                        _availableColumns.Add(info);
                    }
                }

                // The user's saved columns become the checked entries of _currentColumns, keeping
                // their saved order.
                var columnsByUser = ColumnsActions.GetColumnsByUser(_currentSection, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
                if (columnsByUser.Fields.ToList().Find(x => x.Field == UIModel.Columns.Columns.KeyList_UnType) != null)
                {
                    columnsByUser.Fields.Remove(columnsByUser.Fields.ToList().Find(x => x.Field == UIModel.Columns.Columns.KeyList_UnType));
                }
                foreach (var columnItemByUser in columnsByUser.Fields)
                {
                    if (columnItemByUser.FieldType == ColumnsDataModelType.Binding)
                    {
                        columnItemByUser.IsLoading = true;
                        ColumnsInformation infoByUser = columnItemByUser.CloneEntity();
                        infoByUser.IsLoading = true;
                        infoByUser.IsChecked = true;
                        infoByUser.IsLoading = false;
                        columnItemByUser.IsLoading = false;
                        _currentColumns.Add(infoByUser);
                    }
                }

                SetDatagridItems();
            }
            catch 
            {
                // Any failure while loading shows one generic error; lists filled before the
                // failure keep their items.
                MessageDialogManager.ShowError(LanguageManager[nameof(LanguageDictionary.Columns.CannotGetColumns)]);
            }
        }

        /// <summary>
        /// Rebuilds CompleteColumns. Example: current [Date, Id], available [Name, Date, Amount]
        /// gives sorted [Amount, Date, Name]; Date is skipped as a duplicate Field, so the result
        /// is [Date, Id, Amount, Name].
        /// </summary>
        private void SetDatagridItems()
        {            
            // The selection is captured first because the rebuild clears the lists; it is matched
            // again by Name, not by reference.
            var selectedItem = SelectedItem;

            _originalColumns.Clear();
            _completeColumns.Clear();

            foreach (var item in _availableColumns.OrderBy(x => x.Name))
            {
                _originalColumns.Add(item);
            }

            foreach (var item in _currentColumns)
            {
                _completeColumns.Add(item);
            }

            foreach (var item in _originalColumns)
            {
                var add = true;
                // Duplicates are detected by Field, so an available column that is already chosen
                // is not shown twice.
                foreach (var completeColumn in _completeColumns)
                {
                    if (completeColumn.Field == item.Field)
                    {
                        add = false;
                        break;
                    }
                }
                if (add)
                {
                    _completeColumns.Add(item);
                }
            }

            // If no item has the old Name, SelectedItem keeps its previous value; on a match the
            // setter raises the change notification.
            if (selectedItem != null)
            {
                foreach (var colColumns in _completeColumns)
                {
                    if (colColumns.Name == selectedItem.Name)
                    {
                        SelectedItem = colColumns;
                        break;
                    }
                }
            }
        }      

        private void SetInitialValues()
        {
            CloseVisible = true;
        }

        private void SetCommands()
        {
            // The Change command saves and then closes the view.
            ChangeColumnsCommand = new RelayCommand(ApplyChanges);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            MoveSelectedColumnUpCommand = new RelayCommand(MoveSelectedColumnUp);
            MoveSelectedColumnDownCommand = new RelayCommand(MoveSelectedColumnDown);
            ResetColumnsCommand = new RelayCommand(RestoreDefaultColumns);
        }

        private void RestoreDefaultColumns(object obj)
        {
            // Any answer other than Yes leaves the columns unchanged.
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[nameof(LanguageDictionary.Columns.ResetColumns)]) != MessageDialogButtonType.Yes)
            {
                return;
            }

            // _currentColumns gets a new instance here, while _availableColumns is cleared in
            // place.
            _currentColumns = new ObservableCollection<ColumnsInformation>();
            // Defaults come from IColumnsService for the section, unlike the initial load, which
            // uses the user's saved columns.
            var defaultColumns = ServiceLocator.Current.GetService<IColumnsService>().GetDefaultColumnsByCollection(_currentSection);
            
            var columns = ColumnsActions.GetAvailableColumnsByUser(_currentSection, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            
            _availableColumns.Clear();
            foreach (var columnItem in columns.Fields)
            {
                if (columnItem.FieldType == ColumnsDataModelType.Binding)
                {
                    columnItem.IsLoading = true;
                    ColumnsInformation info = columnItem.CloneEntity();
                    info.IsLoading = true;
                    info.IsChecked = false;
                    info.IsLoading = false;
                    columnItem.IsLoading = false;
                    _availableColumns.Add(info);
                }
            }

            foreach (var columnItemByUser in defaultColumns.Fields)
            {
                if (columnItemByUser.FieldType == ColumnsDataModelType.Binding)
                {
                    columnItemByUser.IsLoading = true;
                    ColumnsInformation infoByUser = columnItemByUser.CloneEntity();
                    infoByUser.IsLoading = true;
                    infoByUser.IsChecked = true;
                    infoByUser.IsLoading = false;
                    columnItemByUser.IsLoading = false;
                    _currentColumns.Add(infoByUser);
                }
            }

            SetDatagridItems();
            // Saves and broadcasts the defaults but keeps the view open, then confirms with a
            // message.
            ApplyChanges(false);
            MessageDialogManager.ShowInformation(LanguageManager[nameof(LanguageDictionary.Columns.RestoredColumns)]);
        }

        /// <summary>
        /// Command entry point; the command parameter is ignored and the view closes after saving.
        /// </summary>
        private void ApplyChanges(object obj)
        {
            ApplyChanges(true);
        }

        /// <summary>
        /// Copies _currentColumns so that adding or moving the key column below does not change the
        /// list shown in the grid.
        /// </summary>
        private void ApplyChanges(bool mustClose = false)
        {
            ObservableCollection<ColumnsInformation> newColumns = new();
            int addedColumns = 0;
            foreach (var item in _currentColumns)
            {
                newColumns.Add(item);
                addedColumns++;
            }

            // Saving is refused when no column is chosen; nothing is broadcast or saved.
            if (addedColumns == 0)
            {
                MessageDialogManager.ShowError(LanguageManager[nameof(LanguageDictionary.Columns.MinimumColumnRequired)]);
                return;
            }

            // For LockchartKeys, a chosen KeyList_Type is moved to the front and any
            // KeyList_UnType is removed; otherwise a new KeyList_UnType column is inserted at
            // index 0, so the saved list always starts with a key column.
            if (_currentSection == ColumnsSection.LockchartKeys)
            {
                if (newColumns.ToList().Find(x => x.Field == UIModel.Columns.Columns.KeyList_Type) != null)
                {
                    newColumns.Remove(newColumns.ToList().Find(x => x.Field == UIModel.Columns.Columns.KeyList_UnType));
                    newColumns.Move(newColumns.IndexOf(newColumns.ToList().Find(x => x.Field == UIModel.Columns.Columns.KeyList_Type)), 0);
                }
                else
                {
                    newColumns.Insert(0, new ColumnsInformation(UIModel.Columns.Columns.KeyList_UnType, "LockchartKeysUnType", 70, LanguageManager[nameof(LanguageDictionary.Columns.LockchartKeysUnType)], null, null, true, false, false, false));
                }
            }

            var dataModel = new ColumnsDataModel(_currentSection, newColumns)
            {
                FieldsAfected = _fieldsAfected
            };
            // Listeners receive the new layout before it is saved through ColumnsActions.
            MessageManager.Send(new ColumnsChangedMessage(dataModel));
            ColumnsActions.UpdateColumns(dataModel, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            if (mustClose)
            {
                // Uses the close parameters built in SetCommands with this view's ViewID.
                CloseViewCommand.Execute(CloseViewCommandParams);
            }
        }

        /// <summary>
        /// Finds the selected column in _currentColumns by Field; at index 2 it asks MoveColumn to
        /// insert at 1 and remove from 2. If the column is first or not chosen, nothing happens.
        /// </summary>
        private void MoveSelectedColumnUp(object obj)
        {
            if (SelectedItem == null)
            {
                return;
            }

            for (int i = 0; i < _currentColumns.Count; i++)
            {
                if (_currentColumns[i].Field == SelectedItem.Field)
                {
                    if (i == 0)
                    {
                        return;
                    }
                    MoveColumn(new ColumnsToSortMessage(SelectedItem, i - 1, i));
                    break;
                }
            }
        }

        /// <summary>
        /// At index 0 of three columns it asks MoveColumn to insert at 1 and remove from 0; the
        /// last column, or one that is not chosen, is left in place.
        /// </summary>
        private void MoveSelectedColumnDown(object obj)
        {
            if (SelectedItem == null)
            {
                return;
            }

            for (int i = 0; i < _currentColumns.Count; i++)
            {
                if (_currentColumns[i].Field == SelectedItem.Field)
                {
                    if (i == (_currentColumns.Count - 1))
                    {
                        return;
                    }
                    MoveColumn(new ColumnsToSortMessage(SelectedItem, i + 1, i));
                    break;
                }
            }
        }

        #endregion

        #region Messages

        private void SubscribeToMessages()
        {
            MessageManager.Subscribe<ColumnsCheckedChangedMessage>(ColumnsCheckedChangedMessageReceived, false);
            MessageManager.Subscribe<ColumnsToSortMessage>(MoveColumn, false);
        }

        private void UnSubscribeToMessages()
        {
            MessageManager.Unsubscribe<ColumnsCheckedChangedMessage>(ColumnsCheckedChangedMessageReceived);
            MessageManager.Unsubscribe<ColumnsToSortMessage>(MoveColumn);
        }

        /// <summary>
        /// Called both directly by the up/down commands and as the handler for
        /// ColumnsToSortMessage. Indices at or past Count are ignored, and a column that is not
        /// reorderable is never moved.
        /// </summary>
        private void MoveColumn(ColumnsToSortMessage message)
        {
            if (message.IndexToInsert >= _currentColumns.Count)
            {
                return;
            }
            if (message.IndexToRemove >= _currentColumns.Count)
            {
                return;
            }

            var newIndex = message.IndexToInsert;
            if (newIndex < message.IndexToRemove)
            {
                if (!CurrentColumns[message.IndexToRemove].IsReorderable)
                {
                    return;
                }
                // Moving upward skips fixed columns. Example: [Fixed, A, B] moving B to 0 starts
                // at 0, steps to 1 and gives [Fixed, B, A]. The loop stops at IndexToRemove at the
                // latest, because that column was checked as reorderable.
                while (!CurrentColumns[newIndex].IsReorderable)
                {
                    newIndex++;
                }
            }
            else
            {
                if (!CurrentColumns[message.IndexToRemove].IsReorderable)
                {
                    return;
                }
            }

            // The column is removed before it is inserted. Example: [A, B, C] moving A from 0 to 1
            // gives [B, C] and then [B, A, C].
            _currentColumns.RemoveAt(message.IndexToRemove);
            _currentColumns.Insert(newIndex, message.Columns);
            // Sets the field without notification; SetDatagridItems then reselects the moved
            // column by Name through the setter, which does notify.
            _selectedItem = message.Columns;
            SetDatagridItems();
        }

        /// <summary>
        /// A checked column is appended to the end of _currentColumns and an unchecked one to the
        /// end of _availableColumns. Remove matches by equality, and the Add still happens when no
        /// match is found.
        /// </summary>
        private void ColumnsCheckedChangedMessageReceived(ColumnsCheckedChangedMessage message)
        {
            if (message.Columns.IsChecked)
            {
                var column = message.Columns;
                _availableColumns.Remove(column);
                _currentColumns.Add(column);
            }
            else
            {
                var column = message.Columns;
                _currentColumns.Remove(column);
                _availableColumns.Add(column);
            }
            SetDatagridItems();
        }

        #endregion

        #endregion
    }
}
