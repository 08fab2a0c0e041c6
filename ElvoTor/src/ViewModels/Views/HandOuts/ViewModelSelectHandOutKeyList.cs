/*
 * Presents a tree of key lines, key groups and their in-stock mechanical and electronic keys for
 * the current system, so that one key can be picked for a hand-out. DeferredConstructor loads the
 * visible list from the hand-out key list service. A search then runs in three steps:
 * OnBeforeSearch builds and caches a pruned tree in _complete and drops keys already chosen, the
 * filtered result arrives in OnSearchDone, and UpdateData rebuilds the visible list by
 * re-inserting each matched key's parents as opened nodes. The _onResetSearch and _searchIsEmpty
 * flags carry state between these steps and decide whether the filtered result or a fresh service
 * load is shown. Choosing a key sends a HandOutKeySelectedMessage and closes the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ElvoTor.Managers;

using System.Windows;
using System.Windows.Input;

using ElvoTor.Context;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using System.Collections.ObjectModel;
using ElvoTor.Utils.Search;

using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Utils.Commands;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Messages.KeyLines;

namespace ElvoTor.ViewModels.Views.HandOuts
{
    public class ViewModelSelectHandOutKeyList : ViewModelSearchable<KeyListItemAdapter>
    {
        #region CONSTRUCTOR
        /// <summary>
        /// Registers a HandOutKeyListParameter with ParameterManager as soon as the view model is
        /// created, before DeferredConstructor runs.
        /// </summary>
        public ViewModelSelectHandOutKeyList() : base(ColumnsSection.KeyList)
        {
            ParameterManager.AddParameter(new HandOutKeyListParameter());
        }
        #endregion CONSTRUCTOR

        #region METODOS SOBREESCRITOS
        /// <summary>
        /// The order matters: the collection and data exist before commands are built, and
        /// InitializeCommands runs last so CloseViewCommandParams is set before SelectKey can use
        /// it.
        /// </summary>
        public override void DeferredConstructor()
        {
            _dataItems = new ObservableCollection<KeyListItemAdapter>();

            LoadData();

            ManageParameters();

            SetUIName();

            InitializeCommands();
        }
        public override void Dispose()
        {
            UnregisterMessages();
            // The service is told that selection is over whenever the view model is disposed,
            // whichever way the view was closed.
            KeyListHandOutService.KeySelected();

            if (ParameterManager.ExistsParameter<HandOutKeyListParameter>())
            {
                HandOutKeyListParameter parameter = ParameterManager.GetParameter<HandOutKeyListParameter>();
            }
            if (ParameterManager.ExistsParameter<HandOutSelectKeyListParameter>())
            {
                HandOutSelectKeyListParameter remove = ParameterManager.GetParameter<HandOutSelectKeyListParameter>();
            }
            
            
        }
        #endregion METODOS SOBREESCRITOS

        #region COMMANDS
        /// <summary>
        /// Bound by the view; built in InitializeCommands with SelectKey as action and CanSelectKey
        /// as guard.
        /// </summary>
        public ICommand SelectKeyCommand { get { return _selectKetCommand; } private set { _selectKetCommand = value; } }
        #endregion COMMANDS

        #region EVENTOS
        #endregion EVENTOS

        #region PROPIEDADES


        private KeyListItemAdapter _selectedItem;
        /// <summary>
        /// Current row in the bound list; CanSelectKey accepts it only when it is a mechanical or
        /// electronic key, not a key line or group.
        /// </summary>
        public KeyListItemAdapter SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                Changed(() => SelectedItem);
            }
        }

        private ObservableCollection<KeyListItemAdapter> _dataItems;
        /// <summary>
        /// The list the view shows; it is replaced wholesale by LoadData and UpdateData, and each
        /// assignment raises a change notification.
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> DataItems
        {
            get { return _dataItems; }
            set
            {
                _dataItems = value;
                Changed(() => DataItems);
            }
        }


        IKeyListHandOutService _keyListHandOutService = null;
        /// <summary>
        /// Each service property resolves its service from ServiceLocator on first access and
        /// reuses the cached instance afterwards.
        /// </summary>
        public IKeyListHandOutService KeyListHandOutService
        {
            get
            {
                if (_keyListHandOutService == null)
                {
                    _keyListHandOutService = ServiceLocator.Current.GetService<IKeyListHandOutService>();
                }
                return _keyListHandOutService;
            }
        }

        IKeyLinesService _keyLinesService = null;
        private IKeyLinesService KeyLinesService
        {
            get
            {
                if (_keyLinesService == null)
                {
                    _keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
                }
                return _keyLinesService;
            }
        }

        IMechanicalKeysService _mechanicalKeysService = null;
        private IMechanicalKeysService MechanicalKeysService
        {
            get
            {
                if (_mechanicalKeysService == null)
                {
                    _mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();
                }
                return _mechanicalKeysService;
            }
        }

        IKeyGroupsService _keyGroupsService = null;
        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (_keyGroupsService == null)
                {
                    _keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }
                return _keyGroupsService;
            }
        }

        IElectronicKeysService _electronicKeysService = null;
        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (_electronicKeysService == null)
                {
                    _electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return _electronicKeysService;
            }
        }


        #endregion PROPIEDADES

        #region METODOS
        public override void Refresh()
        {
            // Skips the reload when the service reports its data as already loaded, so a refresh
            // does not reset the user's tree.
            if (KeyListHandOutService.DataLoaded== true)
            {
                return;
            }
            LoadData();
        }

        public override void OnSearchDone(SearchDoneEventArgs<KeyListItemAdapter> e)
        {
            UpdateData(e.FilteredData);
        }

        /// <summary>
        /// Search source built on the first search and reused afterwards; keys removed from it
        /// because they were already chosen stay removed for later searches.
        /// </summary>
        ObservableCollection<KeyListItemAdapter> _complete = null;

        public override void OnBeforeSearch(BeforeSearchEventArgs<KeyListItemAdapter> e)
        {

            if (_complete == null)
            {
                ObservableCollection<KeyListItemAdapter> data = new ObservableCollection<KeyListItemAdapter>();
                // For each key line of the current system, the line is added first and its keys
                // and groups after it, giving a flat list in tree order.
                foreach (KeyLine keyLine in KeyLinesService.GetKeyLinesBySystem(ProgramContext.Current.System.CurrentSystem.ID))
                {
                    // Stays true unless the line has at least one in-stock key, either directly or
                    // through one of its groups.
                    bool remove = true;
                    KeyListItemKeyLineAdapter adapterKeyLine = new KeyListItemKeyLineAdapter(keyLine);
                    // The line is added before its stock is known and taken out again at the end
                    // if remove is still true.
                    data.Add(adapterKeyLine);

                    if (keyLine.MechanicalKeyQty > 0)
                    {
                        ObservableCollection<MechanicalKey> mechanicalKeys = MechanicalKeysService.GetMechanicalKeysByKeyLine(keyLine);
                        int stock = 0;
                        // Only keys with status InStock are listed; other statuses are neither
                        // shown nor counted.
                        foreach (MechanicalKey mechanicalKey in mechanicalKeys)
                        {
                            if(mechanicalKey.Status == KeyStatus.InStock)
                            {
                                stock++;
                                data.Add(new KeyListItemMechanicalKeyAdapter(mechanicalKey));
                            }                            
                        }
                        if(stock > 0)
                        {
                            remove = false;
                        }
                    }

                    if (keyLine.KeyGroupQty > 0)
                    {

                        // Each group is likewise added before its children and removed if none of
                        // its electronic keys is in stock.
                        foreach (KeyGroup keyGroup in KeyGroupsService.GetKeyGroupsByKeyLine(keyLine))
                        {
                            bool removeKeyGroup = true;

                            KeyListItemKeyGroupAdapter adapterKeyGroup = new KeyListItemKeyGroupAdapter(keyGroup);
                            data.Add(adapterKeyGroup);

                            if (keyGroup.ElectronicKeyQty > 0)
                            {
                                int stock = 0;
                                foreach (ElectronicKey electronicKey in ElectronicKeysService.GetElectronicKeysByKeyGroup(keyGroup))
                                {
                                    if( electronicKey.Status == KeyStatus.InStock)
                                    {
                                        stock++;
                                        data.Add(new KeyListItemElectronicKeyAdapter(electronicKey));
                                    }
                                }
                                // Only a group with at least one in-stock electronic key keeps its
                                // key line visible; the data mode left afterwards is the one set
                                // by the last group with electronic keys that was visited.
                                if(stock > 0)
                                {
                                    remove = false;
                                    removeKeyGroup = false;
                                    _dataMode = KeyListDataMode.HandOutFiltered;
                                }
                                else
                                {
                                    _dataMode = KeyListDataMode.HandOutNormal;
                                }
                            }
                            if(removeKeyGroup)
                            {
                                data.Remove(adapterKeyGroup);
                            }
                        }
                    }

                    if (remove)
                    {
                        data.Remove(adapterKeyLine);
                    }
                }
                _complete = data;
            }


            // Defaults to an empty key list, so with no registered HandOutSelectKeyListParameter
            // the removal loop below does nothing.
            HandOutSelectKeyListParameter parameter = new HandOutSelectKeyListParameter(new List<object>());
            if (ParameterManager.ExistsParameter<HandOutSelectKeyListParameter>())
            {
                parameter = ParameterManager.GetParameter<HandOutSelectKeyListParameter>();
                ParameterManager.AddParameter(parameter);
            }
            // Keys already chosen may be held either as list adapters or as raw MechanicalKey or
            // ElectronicKey objects; each form is matched against _complete by ID plus item type,
            // so a mechanical and an electronic key sharing an ID are never confused.
            for (int x = 0; x < parameter.Keys.Count; x++)
            {

                if (parameter.Keys[x] is KeyListItemMechanicalKeyAdapter)
                {
                    KeyListItemMechanicalKeyAdapter selected = parameter.Keys[x] as KeyListItemMechanicalKeyAdapter;
                    // For example a chosen mechanical adapter whose ID.ID is 7 removes the entry
                    // with ID 7 and type MechanicalKey; when nothing matches, Find returns null
                    // and Remove finds nothing to delete.
                    KeyListItemAdapter find = _complete.ToList().Find((item) => item.ID.ID == selected.ID.ID && item.ID.ItemType == KeyListItemType.MechanicalKey);
                    _complete.Remove(find);
                }
                if (parameter.Keys[x] is MechanicalKey)
                {
                    MechanicalKey selected = parameter.Keys[x] as MechanicalKey;
                    KeyListItemAdapter find = _complete.ToList().Find((item) => item.ID.ID == selected.ID && item.ID.ItemType == KeyListItemType.MechanicalKey);
                    _complete.Remove(find);
                }

                if (parameter.Keys[x] is KeyListItemElectronicKeyAdapter)
                {
                    KeyListItemElectronicKeyAdapter selected = parameter.Keys[x] as KeyListItemElectronicKeyAdapter;
                    KeyListItemAdapter find = _complete.ToList().Find((item) => item.ID.ID == selected.ID.ID && item.ID.ItemType == KeyListItemType.ElectronicKey);
                    _complete.Remove(find);
                }
                if (parameter.Keys[x] is ElectronicKey)
                {
                    ElectronicKey selected = parameter.Keys[x] as ElectronicKey;
                    KeyListItemAdapter find = _complete.ToList().Find((item) => item.ID.ID == selected.ID && item.ID.ItemType == KeyListItemType.ElectronicKey);
                    _complete.Remove(find);
                }
            }




            // Remembered for UpdateData, which runs after the filtering and must know whether this
            // search was empty.
            _searchIsEmpty = e.IsEmpty;

            // A real search over a normal list filters the cached tree; after a reset or with an
            // empty search the source is cleared and UpdateData reloads from the service instead.
            if (_onResetSearch == false && _searchIsEmpty == false)
            {
                e.SourceData = _complete;
            }

            if (_onResetSearch == true || _searchIsEmpty == true)
            {
                e.SourceData = null;
            }
        }

        bool _onResetSearch = false;
        /// <summary>
        /// Sets the flag read by the next OnBeforeSearch and UpdateData, returns to the normal data
        /// mode and reloads the full list at once.
        /// </summary>
        public override void OnResetSearch()
        {
            _onResetSearch = true;
            _dataMode = KeyListDataMode.HandOutNormal;
            LoadData();
        }

        /// <summary>
        /// Starts true, so before any search the view counts as unfiltered.
        /// </summary>
        bool _searchIsEmpty = true;

        /// <summary>
        /// Only makes the close button visible; no title is set here.
        /// </summary>
        private void SetUIName()
        {
            CloseVisible = true;
        }

        private void LoadData()
        {
            // Loads the full list for the current system and applies the normal data mode to it
            // through the service.
            try
            {
                ObservableCollection<KeyListItemAdapter> list = KeyListHandOutService.GetKeyListBySystem(ProgramContext.Current.System.CurrentSystem.ID, true);
                DataItems = list;
                _dataMode = KeyListDataMode.HandOutNormal;
                KeyListHandOutService.SetDataMode(DataItems, _dataMode);
            }
            catch
            {
                MessageDialogManager.ShowError(LanguageManager[279]);
            }
        }

        /// <summary>
        /// ejecuta cuenado  el objeto data se actualiza causado por cambios en filtro de busqueda para mantener abiertos o cerrados los nodos
        /// </summary>
        /// <param name="data"></param>
        private void UpdateData(ObservableCollection<KeyListItemAdapter> data)
        {
            // Builds a new list so the filtered result replaces DataItems in one assignment, with
            // parents placed before their first matched key.
            ObservableCollection<KeyListItemAdapter> list = new ObservableCollection<KeyListItemAdapter>();

            for (int x = 0; x < data.Count; x++)
            {
                
                if (data[x].ID.ItemType == KeyListItemType.MechanicalKey)
                {
                    KeyListItemMechanicalKeyAdapter mechanicalKey = (KeyListItemMechanicalKeyAdapter)data[x];
                    GetAndAddParentData(KeyListItemType.KeyLine, mechanicalKey.UnderlyingMechanicalKey.IDKeyLine, list);
                    list.Add(data[x]);
                }
                if (data[x].ID.ItemType == KeyListItemType.ElectronicKey)
                {
                    KeyListItemElectronicKeyAdapter mechanicalKey = (KeyListItemElectronicKeyAdapter)data[x];
                    GetAndAddParentData(KeyListItemType.KeyLine, mechanicalKey.UnderlyingElectronicKey.IDKeyLine, list);
                    GetAndAddParentData(KeyListItemType.KeyGroup, mechanicalKey.UnderlyingElectronicKey.IDKeyGroup, list);
                    list.Add(data[x]);
                }
            }
 

            // The rebuilt list is shown only for a non-empty search outside a reset; otherwise it
            // is discarded.
            if (_onResetSearch == false && _searchIsEmpty == false)
            {
                DataItems = list;
                KeyListHandOutService.SetDataMode(DataItems, _dataMode);
            }

            // The reset flag covers one search cycle and is cleared here.
            if(_onResetSearch == true)
            {
                _onResetSearch = false;
            }

            // An empty search brings back the full unfiltered list from the service.
            if(_searchIsEmpty == true)
            {
                LoadData();
            }

            Changed(() => DataItems);
        }

        /// <summary>
        /// obtiene el padre más proximo del tipo asignado de un item que esta dentro de una lista y lo agrega a esa lista
        /// </summary>
        private void GetAndAddParentData(KeyListItemType type, int parentID, ObservableCollection<KeyListItemAdapter> list)
        {
            // First checks whether the parent of the given type and ID is already in the list
            // being built, so each parent is added only once.
            bool add = true;
            for (int x = 0; x < list.Count; x++)
            {
                if (list[x].ID.ItemType == type)
                {
                    if (list[x].ID.ID == parentID)
                    {
                        add = false;
                        break;
                    }
                }
            }
            //si no se enconcontro agregar el registro padre a la lista
            if (add == true)
            {
                // A parent not yet present is taken from _complete, set to Opened so its matched
                // children are visible, and appended at the end of the list, right before the
                // child that the caller adds next.
                for (int y = 0; y < _complete.Count; y++)
                {
                    if (_complete[y].ID.ItemType == type)
                    {
                        if (_complete[y].ID.ID == parentID)
                        {
                            _complete[y].NodeState = ListNodeState.Opened;
                            list.Add(_complete[y]);
                            return;
                        }
                    }
                }
            }
            //si se le encontro como padre abrir el nodo si no esta abierto si no es que ya esta abierto
            else
            {
                // A parent already present is left alone when open, which keeps the user's own
                // expanding and collapsing, and forced open otherwise.
                for (int y = 0; y < _complete.Count; y++)
                {
                    if (list[y].ID.ItemType == type)
                    {
                        if (list[y].ID.ID == parentID)
                        {
                            if (list[y].NodeState == ListNodeState.Opened)// si  ya esta abierto break ya que colapsar  el nodo es sesión del usuario
                            {
                                break;
                            }
                            else //pero si no lo esta forzar apertura de nodo
                            {
                                list[y].NodeState = ListNodeState.Opened;
                                return;
                            }
                        }
                    }
                }
            }
        }

        void InitializeCommands()
        {
            // The false passed here is forwarded to the close command each time SelectKey closes
            // the view.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
            SelectKeyCommand = new RelayCommand(SelectKey, CanSelectKey);
        }
        private void SelectKey(object p)
        {
            // Repeats the guard because a command can be executed without its CanExecute having
            // been checked first.
            if (!CanSelectKey(p))
            {
                return;
            }
            // The chosen adapter is sent before the view closes, so listeners receive it while
            // this view model still exists.
            MessageManager.Send(new HandOutKeySelectedMessage(SelectedItem));
            CloseViewCommand.Execute(CloseViewCommandParams);
        }
        private bool CanSelectKey(object p)
        {
            // Selection is allowed only once the service has loaded its data, the list has rows
            // and the selected row is a key rather than a line or group.
            if(KeyListHandOutService.DataLoaded == false)
            {
                return false;
            }
            if (DataItems == null)
            {
                return false;
            }
            if (DataItems.Count <= 0)
            {
                return false;
            }
            if (SelectedItem == null)
            {
                return false;
            }
            if (SelectedItem.ID.ItemType != KeyListItemType.MechanicalKey && SelectedItem.ID.ItemType != KeyListItemType.ElectronicKey)
            {
                return false;
            }
            return true;
        }
        #endregion METODOS


        private void ManageParameters()
        {
        
        }
        private void UnregisterMessages()
        {
        
        }

        #region CAMPOS
        /// <summary>
        /// Either HandOutNormal or HandOutFiltered; passed to the service with DataItems each time
        /// the visible list is replaced.
        /// </summary>
        private KeyListDataMode _dataMode;
        private ICommand _selectKetCommand;
        #endregion CAMPOS
    }
}
