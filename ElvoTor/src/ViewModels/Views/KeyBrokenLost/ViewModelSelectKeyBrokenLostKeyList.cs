using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Keys;
using ElvoTor.ViewModels.Bases;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Managers.Messages;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.DataModel;


namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    /// <summary>
    /// View Model para a View de Seleção da Chave Quebrada/Perdida
    /// </summary>
    public class ViewModelSelectKeyBrokenLostKeyList : ViewModelColumnsFragment
    {
        #region Atributos

        /// <summary>
        /// Atributo utilizado para guardar o Item atualmente selecionado na KeyList
        /// </summary>
        private KeyListItemAdapter selectedItem;

        /// <summary>
        /// Atributo utilizado para guardar os Itens da KeyList
        /// </summary>
        private ObservableCollection<KeyListItemAdapter> dataItems;

        /// <summary>
        /// Atributo utilizado para guardar o serviço que gerenciará a Keylist para uso na BrokenLost
        /// </summary>
        private IKeyListBrokenLostService keyListBrokenLostService;

        /// <summary>
        /// Atributo utilizado para guardar o serviço que gerenciará os Dados dos KeyGroups na Keylist
        /// </summary>
        private IKeyGroupsService keyGroupsService;

        /// <summary>
        /// Atributo utilizado para guardar o serviço que gerenciará os Dados das ElectronicKeys
        /// </summary>
        private IElectronicKeysService electronicKeysService;
        #endregion

        #region Recursos
        /// <summary>
        /// Atributo utilizado para guardar o Título atual da Tela.
        /// </summary>
        private string title = "";

        /// <summary>
        /// Atributo utilizado para guardar o Comando de Confirmação
        /// </summary>
        private ICommand selectKeyCommand;
        #endregion

        #region Construtor

        /// <summary>
        /// Construtor padrão
        /// </summary>
        public ViewModelSelectKeyBrokenLostKeyList() : base(ColumnsSection.KeyList)
        {
            //Adiciona a coluna LOT na segunda posição
            if (Columns.Fields[1].Field != UIModel.Columns.Columns.KeyList_LOTMaxSize)
            {
                // The LOT column goes at index 1. The check keeps it from being inserted a second
                // time when the shared column list already holds it there.
                Columns.Fields.Insert(1, new ColumnsInformation(UIModel.Columns.Columns.KeyList_LOTMaxSize, "_5V_When_Inserting.png", 100, LanguageManager["TXTLOT"], null, null, true, false, false, true));
            }
            // The BrokenLostKeyListParameter is registered while the view is alive. Dispose checks
            // for it on the way out.
            ParameterManager.AddParameter(new BrokenLostKeyListParameter());
        }

        /// <summary>
        /// Inicializador Posterior
        /// </summary>
        public override void DeferredConstructor()
        {
            //Cria os Itens da Key List
            dataItems = new ObservableCollection<KeyListItemAdapter>();

            //Carrega os Dados em segundo plano
            Task loadTask = ReloadDataAsync();

            //Configura os Comandos
            Configure_Commands();

            //Configura o Lockchart
            Configure_Lockchart();

            //Configura o TImer
            Configure_Timer();
        }

        /// <summary>
        /// Destrói o ViewModel
        /// </summary>
        public override void Dispose()
        {
            //Retira a Parâmetrização da Key List
            if (ParameterManager.ExistsParameter<BrokenLostKeyListParameter>())
            {
                BrokenLostKeyListParameter parameter = ParameterManager.GetParameter<BrokenLostKeyListParameter>();
            }
            // The timer is disposed here. A tick that is already running may still finish.
            timer.Dispose();
        }
        #endregion

        #region Comandos
        /// <summary>
        /// Propriedade de acesso ao Comando que seleciona a Chave QUebrada/Perdida
        /// </summary>
        public ICommand SelectKeyCommand
        {
            get
            {
                return selectKeyCommand;
            }
            private set
            {
                selectKeyCommand = value;
            }
        }
        #endregion

        #region Propriedades

        /// <summary>
        /// Propriedade de acesso ao Item atualmente selecionado na KeyList
        /// </summary>
        public KeyListItemAdapter SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                selectedItem = value;
                Changed("SelectedItem");
            }
        }

        /// <summary>
        /// Propriedade de acesso aos Itens da KeyList
        /// </summary>
        public ObservableCollection<KeyListItemAdapter> DataItems
        {
            get
            {
                return dataItems;
            }
            set
            {
                dataItems = value;
                Changed("DataItems");
            }
        }

        /// <summary>
        /// Propriedade de acesso ao serviço que está gerenciando a Key List para uso na BrokenLost
        /// </summary>
        public IKeyListBrokenLostService KeyListBrokenLostService
        {
            get
            {
                if (keyListBrokenLostService == null)
                {
                    // Services are resolved on first use and cached in their fields for the life
                    // of the view model.
                    keyListBrokenLostService = ServiceLocator.Current.GetService<IKeyListBrokenLostService>();
                }
                return keyListBrokenLostService;
            }
        }

        /// <summary>
        /// Propriedade de acesso ao serviço que gerenciará as KeyGroups na Keylist
        /// </summary>
        private IKeyGroupsService KeyGroupsService
        {
            get
            {
                if (keyGroupsService == null)
                {
                    keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
                }
                return keyGroupsService;
            }
        }

        /// <summary>
        /// Propriedade de acesso ao serviço que gerenciará as ElectronicKeys
        /// </summary>
        private IElectronicKeysService ElectronicKeysService
        {
            get
            {
                if (electronicKeysService == null)
                {
                    electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
                }
                return electronicKeysService;
            }
        }

        /// <summary>
        /// Propriedade de acesso ao Título atual da Tela
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                Changed("Title");
            }
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Método que recarrega os Dados da KeyList se estiver desatualizado.
        /// </summary>
        public override void Refresh()
        {
            //Caso não tenha os dados atualizados recarrega
            if (!KeyListBrokenLostService.DataLoaded)
            {                
                 // The list is reloaded only when the service reports that its data is not loaded.
                 // Otherwise the existing items are kept.
                 Task loadTask = ReloadDataAsync();
            }
        }
        #endregion
        #region Métodos Internos (Detecção de Chave Eletrônica)
        /// <summary>
        /// Propriedade de acesso ao Key Detector
        /// </summary>
        public KeyDetector KeyDetector
        {
            get
            {
                if (keyDetector == null)
                {
                    keyDetector = new KeyDetector();
                }

                return keyDetector;
            }
        }
        #endregion

        #region Methods (Gerais)
        private void Configure_Commands()
        {
            //Habilita o Título de Fechamento
            CloseVisible = true;
            //Cria o Parâmetro
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
            //Cria o Comando
            SelectKeyCommand = new RelayCommand(SelectKeyCommandExecute, SelectKeyCommandCanExecute);
        }

        private void ReloadData()
        {
            try
            {
                // SetupBrokenLostKeyListParameter must have been added before this view loads. If
                // it is missing, or anything below throws, the catch shows an error message and
                // DataItems keeps its previous contents.
                SetupBrokenLostKeyListParameter parameter = ParameterManager.GetParameter<SetupBrokenLostKeyListParameter>();
                electronicKey = parameter.ElectronicKey;
                Title = parameter.Title;
                // The list is built for the current system, with the key from the setup parameter
                // passed in.
                ObservableCollection<KeyListItemAdapter> newDataItems = KeyListBrokenLostService.GetKeyListForBrokenLostBySystem(ProgramContext.Current.System.CurrentSystem.ID, electronicKey);
                
                // The new collection is assigned in one step, so the UI is notified once and never
                // sees a half-filled list.
                DataItems = newDataItems;
                
                // The data mode is set only after DataItems points to the new collection.
                KeyListBrokenLostService.SetDataMode(DataItems, KeyListDataMode.Normal);
            }
            catch
            {
                MessageDialogManager.ShowError(LanguageManager["TXTREENROLHASBEENLOST"]);
            }
        }

        /// <summary>
        /// The load runs on a worker thread and is not awaited, so callers return at once. Failures
        /// are reported inside ReloadData through the error dialog.
        /// </summary>
        private Task ReloadDataAsync()
        {
            return Task.Run(new Action(ReloadData));
        }
        #endregion

        #region TrataDadosDaEntrada
        private void SelectKeyCommandExecute(object _)
        {
            if (!SelectKeyCommandCanExecute(_))
            {
                return;
            }
            // The cast relies on SelectKeyCommandCanExecute having confirmed that the selected row
            // is of type ElectronicKey.
            ParameterManager.AddParameter(new SelectedBrokenLostKeyParameter(((KeyListItemElectronicKeyAdapter)this.SelectedItem).UnderlyingElectronicKey));
            // The chosen key is handed back through ParameterManager before the view closes, so it
            // is available to whoever reads it after closing.
            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        /// <summary>
        /// The command stays disabled while the load is still running, when the list is empty, when
        /// nothing is selected, and when the selected row is a group or key line rather than an
        /// electronic key.
        /// </summary>
        private bool SelectKeyCommandCanExecute(object _)
        {            
            if (!KeyListBrokenLostService.DataLoaded)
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
            if (SelectedItem.ID.ItemType != KeyListItemType.ElectronicKey)
            {
                return false;
            }
            return true;
        }
        #endregion


        #region Methods (Key Changed Detection)
        /// <summary>
        /// Método que Configura o Lockchart para a chave a ser lida
        /// </summary>
        private void Configure_Lockchart()
        {
            //Configura o Lockchart
            ProgramContext.Current.Lockchart.KeyBeingEdited = null;
        }

        /// <summary>
        /// Polls the key reader about once per second. AutoReset is false and timer_Tick restarts
        /// the timer in its finally block, so ticks never overlap, and the next tick comes one
        /// second after the previous one finishes, even if it threw.
        /// </summary>
        private void Configure_Timer()
        {
            timer = new Timer();
            timer.Interval = 1000;
            timer.AutoReset = false;
            timer.Elapsed += timer_Tick;
            timer.Enabled = true;
        }

        /// <summary>
        /// Evento que ocorre a cada tick do timer de verificação de Chave Eletrônica para ver se pode habilitar a seleção da chave eletrônica
        /// </summary>
        /// <param name="sender">Processo que Originou o Evento</param>
        /// <param name="e">Dados do Evento</param>
        private void timer_Tick(object sender, ElapsedEventArgs e)
        {
            try
            {
                //Faz a leitura da chave
                KeyDetectorResult detector = KeyDetector.DetectSynchronous();

                switch (detector.Status)
                {
                    case KeyDetectorStatus.KeyInserted:
                        // detectorStatusResult holds the last settled reader state, so a key that
                        // stays in the reader is looked up only once, on the first tick that
                        // reports it as inserted.
                        if (detectorStatusResult == KeyDetectorStatus.KeyInserted)
                        {
                            //Nada a Fazer
                            return;
                        }
                        else
                        {
                            // Invoke waits until the UI thread has finished the search, so
                            // detectorStatusResult is updated only after the grid has been
                            // expanded and the key selected.
                            System.Windows.Application.Current.Dispatcher.Invoke(() => IdentifyKeyGroupofInsertedKey(detector.CurrentKey));
                            detectorStatusResult = KeyDetectorStatus.KeyInserted;
                        }
                        break;
                    case KeyDetectorStatus.KeyChanged:
                        // A different key was placed in the reader, so the search runs again even
                        // if the previous state was already KeyInserted.
                        System.Windows.Application.Current.Dispatcher.Invoke(() => IdentifyKeyGroupofInsertedKey(detector.CurrentKey));
                        break;
                    case KeyDetectorStatus.KeyNotDetected:
                        detectorStatusResult = KeyDetectorStatus.KeyNotDetected;
                        break;
                }

                // Checking is a transitional reading, so it leaves the previous settled state
                // unchanged. Every other status replaces it.
                if (detector.Status != KeyDetectorStatus.Checking)
                {
                    detectorStatusResult = detector.Status;
                }
            }
            finally
            {
                // The timer is restarted only while the field still holds an instance.
                if (timer != null)
                {
                    timer.Start();
                }
            }
        }
        /// <summary>
        /// Método que identifica qual é a chave eletrônica sendo atualmente editada
        /// </summary>
        /// <param name="electronicKey">Chave eletrônica detectada no leitor</param>
        private void IdentifyKeyGroupofInsertedKey(ElectronicKey electronicKey)
        {
            // Expanding a node changes DataItems while the foreach is still running over it. The
            // resulting exception is swallowed by the empty catch, and the while loop scans the
            // list again from the start. found is reset at the start of each pass, so the loop also
            // ends after a pass that opens no node.
            bool found = false;
            int currentkeyFound = 0;
            int keyInGroup = 0;
            // An inserted key that is itself Broken or Lost is not searched for or selected.
            updateDataGridLine = true;
            //Verifica se a Chave Atual não é Quebrada, perdida
            if (electronicKey.Status == KeyStatus.Broken || electronicKey.Status == KeyStatus.Lost)
            {
                return;
            }
            //Executa o Loop
            while (updateDataGridLine)
            {
                found = false;
                try
                {
                    //Percorre todas as linhas do grid para identificar qual "KeyGroup" pertence
                    foreach (KeyListItemAdapter item in DataItems)
                    {
                        //Verifica se a linha é de uma chave de linha de bloqueio
                        if (item is KeyListItemKeyLineAdapter keyLineItem)
                        {
                            //Verifica se a KeyGroup atual que a chave faz parte
                            if (keyLineItem.ID.ID == electronicKey.IDKeyLine)
                            {
                                //Expande o Nó para ficar visível
                                if (DataItems[DataItems.IndexOf(keyLineItem)].NodeState == ListNodeState.Closed)
                                {
                                    //Expande o Nó para o usuário ver
                                    DataItems[DataItems.IndexOf(keyLineItem)].NodeState = ListNodeState.Opened;
                                    //Mudou a Keylist e portanto precisa percorrê-la novamente.
                                    found = true;
                                }

                            }

                        }
                        //Verifica se é a linha de um KeyGroup onde também haja a chave eletrônica atual
                        if (item is KeyListItemKeyGroupAdapter keyGroupItem)
                        {
                            //Verifica se o KeyGroup atual é aquele cuja chave pertence
                            if (keyGroupItem.ID.ID == electronicKey.IDKeyGroup)
                            {
                                // A group is expanded at most once, because only a Closed node
                                // triggers OpenNode. OpenNode loads the group's child rows into
                                // the list.
                                if (DataItems[DataItems.IndexOf(keyGroupItem)].NodeState == ListNodeState.Closed)
                                {
                                    //Expande o Nó para o usuário ver
                                    DataItems[DataItems.IndexOf(keyGroupItem)].NodeState = ListNodeState.Opened;
                                    KeyListBrokenLostService.OpenNode(keyGroupItem);
                                    // keyInGroup caps how many electronic key rows are counted.
                                    // For example, with ElectronicKeyQty of 3, the scan stops at
                                    // the third key row counted even if none of them matched.
                                    keyInGroup = keyGroupItem.UnderlyingKeyGroup.ElectronicKeyQty;
                                    //Mudou a Keylist e portanto precisa percorrê-la novamente.
                                    found = true;
                                }

                            }
                        }
                        //Verifica se é a linha da chave eletrônica atual
                        if (item is KeyListItemElectronicKeyAdapter electronicKeyItem)
                        {
                            //Verifica se a Key Atual é a detectada
                            if (electronicKeyItem.ID.ID == electronicKey.ID)
                            {
                                //Seleciona a Key que foi encontrada e que está sendo lida pelo Key Reader neste momento.
                                SelectedItem = DataItems[DataItems.IndexOf(electronicKeyItem)];
                                // The key row was found and selected, so the loop ends after the
                                // current pass.
                                updateDataGridLine = false;
                            }
                            currentkeyFound++;
                            if (currentkeyFound == keyInGroup)
                            {
                                updateDataGridLine = false;
                            }
                        }
                    }
                }
                catch
                {

                }
                //Caso nenhum nó tenha sido expandido, encerra a busca
                if (!found)
                {
                    // No node was opened on this pass, so the list will not change and another pass
                    // would find nothing new.
                    updateDataGridLine = false;
                }
            }
        }
        #endregion

        #region Atributos (Detecção de Chave Eletrônica)

        /// <summary>
        /// Atributo utilizado para guardar o objeto responsável pela Detecção de Chaves Eletrônicas/Coredump/Controlador Inserido
        /// </summary>
        private KeyDetector keyDetector;

        /// <summary>
        /// Atributo utilizado para guardar a instância do Timer que verifica a Detecção dos Eventos de Leitura e Gravação 
        /// da Chave Eletrônica/Coredump/Controlador Inserido
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Atributo utilizado para guardar o resultado final da detecção da chave/coredump/controlador
        /// </summary>
        private KeyDetectorStatus detectorStatusResult;
        private bool updateDataGridLine;
        

        private ElectronicKey electronicKey = null;
        #endregion


    }
}
