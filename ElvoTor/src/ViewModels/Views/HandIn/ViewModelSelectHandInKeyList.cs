/*
 * Lets the user pick one mechanical or electronic key to hand in from a tree of key lines, key
 * groups and keys. SetupCollection loads the list in the background through the hand-in service,
 * using the person and keys from an optional setup parameter. On the first search, OnBeforeSearch
 * builds a full tree that keeps only keys that are handed out, broken or lost for that person, and
 * gives it to the search as its source. OnSearchDone then rebuilds a tree of the matched keys with
 * their parent nodes opened. The flags _searchResetted and _dataEmpty carry state from
 * OnBeforeSearch and OnResetSearch into SetKeyList, and SelectKey sends the chosen key in a
 * message and closes the view.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Messages;
using ElvoTor.Managers.Messages;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.HandIns;
using ElvoTor.Types.Lists;

namespace ElvoTor.ViewModels.Views.HandIn
{
    public class ViewModelSelectHandInKeyList : ViewModelSearchable<KeyListItemAdapter>
    {
        #region Fields

        private KeyListItemAdapter _selectedItem;
        private ObservableCollection<KeyListItemAdapter> _dataItems;
        /// <summary>
        /// Built once, on the first search, and reused by later searches without querying the
        /// services again; AddKeyLineNode and AddKeyGroupNode copy parent nodes from it, so
        /// OnBeforeSearch must have run before SetKeyList.
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> _fullCollection;
        private IKeyListHandInService _keyListHandInService;
        private IKeyLinesService _keyLinesService;
        private IMechanicalKeysService _mechanicalKeysService;
        private IKeyGroupsService _keyGroupsService;
        private IElectronicKeysService _electronicKeysService;

        /// <summary>
        /// Set by OnResetSearch; while true, OnBeforeSearch gives the search no source and
        /// SetKeyList does not show results, then clears the flag.
        /// </summary>
        private bool _searchResetted;
        /// <summary>
        /// Copy of BeforeSearchEventArgs.IsEmpty from the last OnBeforeSearch; when true the search
        /// gets no source and SetKeyList reloads the unfiltered list.
        /// </summary>
        private bool _dataEmpty;
        /// <summary>
        /// Key holder filter, where 0 accepts keys of any holder; written by SetupCollection on a
        /// background thread and read by OnBeforeSearch.
        /// </summary>
        private int _idPerson;

        #endregion

        #region Constructors

        public ViewModelSelectHandInKeyList() : base(ColumnsSection.KeyList)
        {
            this.ParameterManager.AddParameter(new HandInKeyListParameter());
        }

        #endregion

        /// <summary>
        /// DataItems is created empty first, so bindings and CanSelectKey see a non-null collection
        /// until the background load replaces it.
        /// </summary>
        public override void DeferredConstructor()
        {
            this._dataItems = new ObservableCollection<KeyListItemAdapter>();

            // No await (via async) - lists are loaded in the backround.
#pragma warning disable VSTHRD110 // Starting an asynchronous task for its side-effect without awaiting will wait for the task to finish before context disposal.
            _ = this.LoadDataAsync();
#pragma warning restore VSTHRD110 // Starting an asynchronous task for its side-effect without awaiting will wait for the task to finish before context disposal.
            this.SubscribeForMessages();
            this.SetupView();
            this.AddCommands();
        }

        public override void Dispose()
        {
            this.UnsubscribeForMessages();
            // Clears reference:
            this.KeyListHandInService.KeySelected();

            if (this.ParameterManager.ExistsParameter<HandInKeyListParameter>())
            {
                HandInKeyListParameter setupParameter = this.ParameterManager.GetParameter<HandInKeyListParameter>();
            }
        }
        #region Properties
        public ICommand SelectKeyCommand { get; private set; }

        public KeyListItemAdapter SelectedItem
        {
            get => this._selectedItem;
            set
            {
                this._selectedItem = value;
                this.Changed(() => this.SelectedItem);
            }
        }

        /// <summary>
        /// Replaced as a whole by SetupCollection and SetKeyList rather than edited in place;
        /// SetupCollection assigns it from a Task.Run thread.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> DataItems
        {
            get => this._dataItems;
            set
            {
                this._dataItems = value;
                this.Changed(() => this.DataItems);
            }
        }
        /// <summary>
        /// Each service is looked up through ServiceLocator on first access and then cached in its
        /// field.
        /// </summary>
        public IKeyListHandInService KeyListHandInService => this._keyListHandInService ?? (this._keyListHandInService = ServiceLocator.Current.GetService<IKeyListHandInService>());
        private IKeyLinesService KeyLinesService => this._keyLinesService ?? (this._keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>());
        private IMechanicalKeysService MechanicalKeysService => this._mechanicalKeysService ?? (this._mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>());
        private IKeyGroupsService KeyGroupsService => this._keyGroupsService ?? (this._keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>());
        private IElectronicKeysService ElectronicKeysService => this._electronicKeysService ?? (this._electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>());
        #endregion

        #region Methods
        /// <inheritdoc />
        public override void Refresh()
        {
            // Skips the reload when the service reports its data as loaded already.
            if (this.KeyListHandInService.DataLoaded)
            {
                return; //loaded
            }

            _ = this.LoadDataAsync();
        }

        public override void OnSearchDone(SearchDoneEventArgs<KeyListItemAdapter> e)
        {
            // The search results are not shown directly; SetKeyList rebuilds them into a tree with
            // their parent nodes.
            this.SetKeyList(e.FilteredData);
        }

        public override void OnBeforeSearch(BeforeSearchEventArgs<KeyListItemAdapter> e)
        {
            if (this._fullCollection == null)
            {
                ObservableCollection<KeyListItemAdapter> fullCollection = new ObservableCollection<KeyListItemAdapter>();

                // Walks every key line of the current system, adding each node before its children
                // so that parents come first in the flat list.
                foreach (KeyLine keyLine in this.KeyLinesService.GetKeyLinesBySystem(ProgramContext.Current.System.CurrentSystem.ID))
                {
                    // Stays true unless at least one matching key is found under this line, either
                    // directly or through one of its groups.
                    bool removeKeyLine = true;

                    KeyListItemKeyLineAdapter keyListItemKeyLineAdapter = new KeyListItemKeyLineAdapter(keyLine);

                    fullCollection.Add(keyListItemKeyLineAdapter);

                    if (keyLine.MechanicalKeyQty > 0)
                    {
                        ObservableCollection<MechanicalKey> mechanicalKeys = this.MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine);
                        int count = 0;
                        foreach (MechanicalKey keyItem in mechanicalKeys)
                        {
                            // A key matches when its status is HandedOut, Broken or Lost and its
                            // holder equals _idPerson, or _idPerson is 0. With _idPerson 7, a
                            // handed-out key held by 7 is added, while one held by 9 is skipped.
                            if ((keyItem.Status == KeyStatus.HandedOut || keyItem.Status == KeyStatus.Broken || keyItem.Status == KeyStatus.Lost) && (keyItem.IDKeyHolder == this._idPerson || this._idPerson == 0))
                            {
                                count++;
                                fullCollection.Add(new KeyListItemMechanicalKeyAdapter(keyItem));
                            }
                        }
                        if (count != 0)
                        {
                            removeKeyLine = false;
                        }
                    }

                    if (keyLine.KeyGroupQty > 0)
                    {
                        foreach (KeyGroup keyGroup in this.KeyGroupsService.GetKeyGroupsByKeyLine(keyLine))
                        {
                            bool removeKeyGroup = true;

                            KeyListItemKeyGroupAdapter keyListItemKeyGroupAdapter = new KeyListItemKeyGroupAdapter(keyGroup);

                            fullCollection.Add(keyListItemKeyGroupAdapter);

                            if (keyGroup.ElectronicKeyQty > 0)
                            {
                                int count = 0;
                                foreach (ElectronicKey keyItem in this.ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
                                {
                                    if ((keyItem.Status == KeyStatus.HandedOut || keyItem.Status == KeyStatus.Broken || keyItem.Status == KeyStatus.Lost) && (keyItem.IDKeyHolder == this._idPerson || this._idPerson == 0))
                                    {
                                        count++;
                                        fullCollection.Add(new KeyListItemElectronicKeyAdapter(keyItem));
                                    }
                                }
                                if (count != 0)
                                {
                                    // A matching electronic key keeps both its group and its line
                                    // in the tree.
                                    removeKeyLine = false;
                                    removeKeyGroup = false;
                                }
                            }

                            // Groups with no matching electronic key are removed again after their
                            // children were checked.
                            if (removeKeyGroup)
                            {
                                _ = fullCollection.Remove(keyListItemKeyGroupAdapter);
                            }
                        }
                    }

                    // Example: a line whose 2 mechanical keys do not match, but whose one group
                    // holds one matching electronic key, is kept as line, group and that key.
                    if (removeKeyLine)
                    {
                        _ = fullCollection.Remove(keyListItemKeyLineAdapter);
                    }
                }
                this._fullCollection = fullCollection;
            }

            this._dataEmpty = e.IsEmpty;
            
            // The two conditions are complements, so exactly one applies: the full tree is the
            // search source only when neither a reset nor an empty search is pending.
            if (this._searchResetted == false && this._dataEmpty == false)
            {
                e.SourceData = this._fullCollection;                
            }
            if (this._searchResetted == true || this._dataEmpty == true)
            {
                e.SourceData = null;  
            }
        }

        /// <summary>
        /// Reloads the full list; the flag is consumed by the next SetKeyList, so the reset hides
        /// only one search result.
        /// </summary>
        public override void OnResetSearch()
        {
            this._searchResetted = true;

            _ = this.LoadDataAsync();
        }

        #region Private
        private void SetupView()
        {
            this.CloseVisible = true;
        }

        private void AddCommands()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID,false);
            
            this.SelectKeyCommand = new RelayCommand((c) => { this.SelectKey(c); }, (c) => { return this.CanSelectKey(c); });
        }

        private void SubscribeForMessages()
        {
            
        }

        private void UnsubscribeForMessages()
        {

        }

        /// <summary>
        /// The returned task is discarded by every caller, so failures are handled by the catch in
        /// SetupCollection.
        /// </summary>
        private Task LoadDataAsync()
        {
            return Task.Run(this.SetupCollection);
        }

        private void SetKeyList(ObservableCollection<KeyListItemAdapter> source)
        {
            ObservableCollection<KeyListItemAdapter> filteredSource = new ObservableCollection<KeyListItemAdapter>();

            for (int i = 0; i < source.Count; i++)
            {
                if (source[i].ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    KeyListItemMechanicalKeyAdapter keyListItemMechanicalKeyAdapter = (KeyListItemMechanicalKeyAdapter)source[i];
                    int idKeyLine = keyListItemMechanicalKeyAdapter.UnderlyingMechanicalKey.IDKeyLine;
                    this.AddKeyLineNode(idKeyLine, filteredSource);
                    filteredSource.Add(source[i]);
                }

                if (source[i].ID.ItemType == KeyListItemType.ElectronicKey)
                {
                    KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter = (KeyListItemElectronicKeyAdapter)source[i];
                    int idKeyLine = keyListItemElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyLine;
                    int idKeyGroup = keyListItemElectronicKeyAdapter.UnderlyingElectronicKey.IDKeyGroup;
                    this.AddKeyLineNode(idKeyLine, filteredSource);
                    this.AddKeyGroupNode(idKeyGroup, filteredSource);
                    filteredSource.Add(source[i]);
                }
            }

            // Filtered results are shown only when no reset is pending and the search had data.
            if (this._searchResetted == false && this._dataEmpty == false)
            {
                //Show the list again
                this.DataItems = filteredSource;                
                this.KeyListHandInService.SetDataMode(this.DataItems, KeyListDataMode.HandInFiltered);
            }

            if (this._searchResetted == true)
            {
                this._searchResetted = false;
            }
            // An empty search falls back to reloading the unfiltered list in the background.
            if (this._dataEmpty == true)
            {
                _ = this.LoadDataAsync();
            }
            // Raised even when DataItems was not replaced, so the view refreshes in every case.
            this.Changed( () => this.DataItems);
        }

        /// <summary>
        /// hasNode is true when the line node is missing from source. In that case the adapter is
        /// copied from _fullCollection, opened and appended; if the node is already present it is
        /// only opened. The same adapter objects are shared with _fullCollection, so NodeState
        /// changes there too. If the line is not in _fullCollection, nothing is added.
        /// </summary>
        private void AddKeyLineNode(int idKeyLine, ObservableCollection<KeyListItemAdapter> source)
        {
            bool hasNode = true;

            for (int j = 0; j < source.Count; j++)
            {
                if (source[j].ID.ItemType == KeyListItemType.KeyLine && (source[j].ID.ID == idKeyLine))
                {
                    hasNode = false;
                    break;
                }
            }

            if (hasNode)
            {
                for (int j = 0; j < this._fullCollection.Count; j++)
                {
                    if (this._fullCollection[j].ID.ItemType == KeyListItemType.KeyLine && this._fullCollection[j].ID.ID == idKeyLine)
                    {
                        this._fullCollection[j].NodeState = ListNodeState.Opened;

                        source.Add(this._fullCollection[j]);
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < this._fullCollection.Count; j++)
                {
                    if (source[j].ID.ItemType == KeyListItemType.KeyLine && (source[j].ID.ID == idKeyLine))
                    {
                        
                        if (source[j].NodeState == ListNodeState.Opened)
                        {
                            break;
                        }
                        source[j].NodeState = ListNodeState.Opened;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Works like AddKeyLineNode for key groups; SetKeyList calls it after AddKeyLineNode, so a
        /// group comes after its line.
        /// </summary>
        private void AddKeyGroupNode(int idKeyGroup, ObservableCollection<KeyListItemAdapter> source)
        {
            bool hasNode = true;

            for (int j = 0; j < source.Count; j++)
            {
                if (source[j].ID.ItemType == KeyListItemType.KeyGroup && (source[j].ID.ID == idKeyGroup))
                {
                    hasNode = false;
                    break;
                }
            }

            if (hasNode)
            {
                for (int j = 0; j < this._fullCollection.Count; j++)
                {
                    if (this._fullCollection[j].ID.ItemType == KeyListItemType.KeyGroup && this._fullCollection[j].ID.ID == idKeyGroup)
                    {
                        this._fullCollection[j].NodeState = ListNodeState.Opened;

                        source.Add(this._fullCollection[j]);
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < this._fullCollection.Count; j++)
                {
                    if (source[j].ID.ItemType == KeyListItemType.KeyGroup && (source[j].ID.ID == idKeyGroup))
                    {
                        
                        if (source[j].NodeState == ListNodeState.Opened)
                        {
                            break;
                        }
                        source[j].NodeState = ListNodeState.Opened;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Rechecks CanSelectKey because the command can be executed directly, then closes the view
        /// with the parameters created in AddCommands.
        /// </summary>
        private void SelectKey(object parameter)
        {
            if (this.CanSelectKey(parameter) == false)
            {
                return;
            }

            MessageManager.Send(new HandInKeySelectedMessage(this.SelectedItem));

            this.CloseViewCommand.Execute(this.CloseViewCommandParams);
        }

        /// <summary>
        /// Allows selection only after the service has loaded data and a key item is selected; line
        /// and group nodes cannot be chosen.
        /// </summary>
        private bool CanSelectKey(object parameter)
        {
            if (this.KeyListHandInService.DataLoaded == false)
            {
                return false;
            }

            if (this.DataItems == null)
            {
                return false;
            }

            if (this.DataItems.Count <= 0)
            {
                return false;
            }

            if (this.SelectedItem == null)
            {
                return false;
            }

            if (this.SelectedItem.ID.ItemType != KeyListItemType.MechanicalKey && this.SelectedItem.ID.ItemType != KeyListItemType.ElectronicKey)
            {
                return false;
            }

            return true;
        }

        #endregion

        private void SetupCollection()
        {
            try
            {
                // Resets the holder filter, so a load without a setup parameter lists keys of any
                // holder with an empty key list.
                this._idPerson = 0;

                List<object> keys = new List<object>();

                ObservableCollection<KeyListItemAdapter> collectionKeyList = new ObservableCollection<KeyListItemAdapter>();

                if (this.ParameterManager.ExistsParameter<SetupHandInKeyListParameter>())
                {
                    SetupHandInKeyListParameter setupParameter = this.ParameterManager.GetParameter<SetupHandInKeyListParameter>();
                    this._idPerson = setupParameter.IDPerson;
                    keys = setupParameter.Keys; 
                    collectionKeyList = this.KeyListHandInService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, this._idPerson, keys);
                }
                else
                {
                    collectionKeyList = this.KeyListHandInService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, this._idPerson, keys);
                }
                this.DataItems = collectionKeyList;
                // Marks the service as holding the unfiltered list, while SetKeyList switches it
                // to HandInFiltered.
                this.KeyListHandInService.SetDataMode(this.DataItems, KeyListDataMode.HandInNormal);
            }
            catch
            {
                // Any exception during loading ends in an error dialog instead of reaching the
                // discarded task.
                MessageDialogManager.ShowError(this.LanguageManager[Constants.LanguageKeys.LoadingKeyListFailed]);
            }
        }
        #endregion
    }
}
