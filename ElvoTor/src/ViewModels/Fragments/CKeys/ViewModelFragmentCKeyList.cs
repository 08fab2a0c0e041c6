/*
 * Backs the CKey list screen: it loads the keys of the current system from the CKeys service into
 * DataItems and gives the same collection to SearchContext, so a search replaces DataItems with
 * its filtered result. DeferredConstructor starts the load on a background task, then creates the
 * commands and subscribes to three messages, which Dispose unsubscribes. An updated-key message
 * reloads the list, swaps in the updated instance, selects it and reruns the current search.
 * Firmware-change messages invalidate the cached upgrade-button visibility, and window-size
 * messages recompute the shared low-resolution flag. The isFirstTimeRender flag decides whether a
 * load sends ListDataLoadedMessage.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Commands.CommandsParameters;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views;
using ElvoTor.Messages.CKeys;
using ElvoTor.Messages.List;
using ElvoTor.Messages.Windows;
using ElvoTor.Messages.Systems;
using ElvoTor.Parameters.Firmwares;
using ElvoTor.Services.Interfaces;
using ElvoTor.Themes.Utils;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Types.UI;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Search;
using ElvoTor.UIModel.Events;
using ElvoTor.Views.Firmware;
using ElvoTor.Views.General;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Controls;

namespace ElvoTor.ViewModels.Fragments.CKeys
{
    public class ViewModelFragmentCKeyList : ViewModelSearchable<CKey>
    {
        #region "Constructors"

        /// <summary>
        /// ColumnsSection.CKeyList goes to the base constructor. No data is loaded here; loading
        /// waits for DeferredConstructor.
        /// </summary>
        public ViewModelFragmentCKeyList() : base(ColumnsSection.CKeyList) { }

        #endregion

        #region "Public Methods"

        public override void DeferredConstructor()
        {
            // LoadData already returns a Task.Run task, and this outer task is not awaited. The
            // commands and subscriptions below are therefore set while the keys load, and
            // DataItems stays null until the load assigns it.
            Task.Run(() => LoadData());

            SetCommands();
            SetMessages();
        }

        public override void Dispose()
        {
            // Unsubscribing before base disposal means the three handlers registered in
            // SetMessages stop receiving messages for this instance.
            UnsetMessages();

            base.Dispose();
        }

        #endregion

        #region "Public Properties"

        /// <summary>
        /// While this is true, Refresh and LoadData send ListDataLoadedMessage.
        /// CKeyUpdatedMessageHandler sets it to false for its own reload, so that reload sends no
        /// such message, and sets it back to true at the end.
        /// </summary>
        private bool isFirstTimeRender = true;

        private bool isLowResolution = false;
        /// <summary>
        /// The setter raises no change notification. Every writer in this class follows the
        /// assignment with Changed(() =&gt; IsLowResolution) itself.
        /// </summary>
        public bool IsLowResolution
        {
            get
            {
                return isLowResolution;
            }
            set
            {
                isLowResolution = value;
            }
        }

        private ObservableCollection<CKey> dataItems = null;
        /// <summary>
        /// LoadData assigns this on a background thread, and OnSearchDone replaces it with the
        /// filtered result. It is null before the first load and during an update reload.
        /// </summary>
        public ObservableCollection<CKey> DataItems
        {
            get
            {
                return dataItems;
            }
            set
            {
                dataItems = value;

                Changed(() => DataItems);
            }
        }

        private CKey selectedItem = null;
        public CKey SelectedItem
        {
            get
            {
                if (selectedItem == null)
                {
                    return null;
                }

                return selectedItem;
            }
            set
            {
                selectedItem = value;

                Changed(() => SelectedItem);
            }
        }

        private ICKeysService cKeysService = null;
        /// <summary>
        /// The service is resolved from the service locator on first access and cached for the life
        /// of the view model. EncryptedFirmwaresService below works the same way.
        /// </summary>
        public ICKeysService CKeysService
        {
            get
            {
                if (cKeysService == null)
                {
                    cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
                }

                return cKeysService;
            }
        }

        private IEncryptedFirmwaresService encryptedFirmwaresService = null;
        public IEncryptedFirmwaresService EncryptedFirmwaresService
        {
            get
            {
                if (encryptedFirmwaresService == null)
                {
                    encryptedFirmwaresService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
                }

                return encryptedFirmwaresService;
            }
        }

        /// <summary>
        /// When this is false, the next read of UpgradeFirmwareVisible queries the firmware service
        /// again. EncryptedFirmwaresChangedMessageHandler resets it to false.
        /// </summary>
        private bool upgradeFirmwareVisibleStableValue = false;
        private bool upgradeFirmwareVisible = false;
        /// <summary>
        /// True only when the current system has both a CKey firmware and a Downloader firmware.
        /// For example, a CKey firmware without a Downloader gives false. The answer is cached
        /// until a firmware-change message arrives.
        /// </summary>
        public bool UpgradeFirmwareVisible
        {
            get
            {
                if (upgradeFirmwareVisibleStableValue == false)
                {
                    EncryptedFirmware encryptedFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.CKey);
                    EncryptedFirmware encryptedFirmwareDownloader = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Downloader);

                    if (encryptedFirmware == null || encryptedFirmwareDownloader == null)
                    {
                        upgradeFirmwareVisible = false;
                    }
                    else
                    {
                        upgradeFirmwareVisible = true;
                    }

                    upgradeFirmwareVisibleStableValue = true;
                }

                return upgradeFirmwareVisible;
            }
        }

        private bool upgradeCylinderFirmwareVisibleStableValue = false;
        private bool upgradeCylinderFirmwareVisible = false;
        /// <summary>
        /// Same rule as UpgradeFirmwareVisible, with Cylinder firmware in place of CKey. It still
        /// requires a Downloader, and it has its own cache flag.
        /// </summary>
        public bool UpgradeCylinderFirmwareVisible
        {
            get
            {
                if (upgradeCylinderFirmwareVisibleStableValue == false)
                {
                    EncryptedFirmware encryptedFirmware = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Cylinder);
                    EncryptedFirmware encryptedFirmwareDownloader = EncryptedFirmwaresService.GetEncryptedFirmwareByType(ProgramContext.Current.System.CurrentSystem.ID, EncryptedFirmwareType.Downloader);

                    if (encryptedFirmware == null || encryptedFirmwareDownloader == null)
                    {
                        upgradeCylinderFirmwareVisible = false;
                    }
                    else
                    {
                        upgradeCylinderFirmwareVisible = true;
                    }

                    upgradeCylinderFirmwareVisibleStableValue = true;
                }

                return upgradeCylinderFirmwareVisible;
            }
        }

        /// <summary>
        /// When the base allows leaving, the search text is cleared first, so the list is
        /// unfiltered on return. The base check is then evaluated a second time for the return
        /// value.
        /// </summary>
        public override bool TransitionAllowed()
        {
            if (base.TransitionAllowed())
            {
                ClearTextButtonCommand.Execute(null);
            }

            return base.TransitionAllowed();
        }

        /// <summary>
        /// If the service already holds the data, nothing is reloaded, and the loaded message is
        /// sent only while isFirstTimeRender is true. Otherwise a background load starts and the
        /// message goes out at once with true, before that load finishes.
        /// </summary>
        public override void Refresh()
        {
            #region "Loading data"

            if (CKeysService.DataLoaded)
            {
                if (isFirstTimeRender == true)
                {
                    MessageManager.Send(new ListDataLoadedMessage(ListEntityType.CKeys, true));
                }

                return;
            }

            Task.Run(() => LoadData());
            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.CKeys, true));

            #endregion
        }

        public override void Activated()
        {
            #region "Context Menu"

            // A pending context-menu parameter is read and added back to the parameter manager.
            // Its Element is then passed to ShowContextCardCommand.
            if (ParameterManager.ExistsParameter<Parameters.ContextMenu.ShowContextMenuParameter>())
            {
                Parameters.ContextMenu.ShowContextMenuParameter contextMenuParameter = ParameterManager.GetParameter<Parameters.ContextMenu.ShowContextMenuParameter>();

                ParameterManager.AddParameter(contextMenuParameter);

                ShowContextCardCommand command = new ShowContextCardCommand();
                command.Execute(contextMenuParameter.Element);
            }

            #endregion

            #region "Screen Resolution - First Time"

            // The threshold here is MinResolution, raised by 50 only for language "5". The resize
            // handler applies more language adjustments. The result is written to the shared UI
            // context, so the flag is held there as well as locally.
            if (System.Windows.Application.Current.Windows[0] != null)
            {
                if (System.Windows.Application.Current.Windows[0] is ViewMain)
                {
                    int minButtonsWidth = MainButtonsMinWidth.MinResolution;

                    if (LanguageManager.IDLanguage == "5")
                    {
                        minButtonsWidth = MainButtonsMinWidth.MinResolution + 50;
                    }

                    if (System.Windows.Application.Current.Windows[0].RenderSize.Width < minButtonsWidth)
                    {
                        ProgramContext.Current.UI.IsLowResolution = true;
                    }
                    else
                    {
                        ProgramContext.Current.UI.IsLowResolution = false;
                    }

                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                    Changed(() => IsLowResolution);
                }
            }

            #endregion

            // This runs whether or not the first window is ViewMain. The local flag therefore
            // mirrors the shared value even when this method did not compute it.
            IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
            Changed(() => IsLowResolution);
        }

        public override void OnSearchDone(SearchDoneEventArgs<CKey> e)
        {
            // The filtered collection from the search becomes the bound list.
            DataItems = e.FilteredData;

            Changed(() => DataItems);
        }

        public override void OnResetSearch()
        {
            // Clearing the search reloads the full list from the service rather than restoring a
            // copy. LoadData also resets the search source.
            Task.Run(() => LoadData());
        }

        /// <summary>
        /// This method is fired before the search and filter and you will be able to override the source data. This is useful when SourceData changes depending the section/tab that you are navigating. 
        /// </summary>
        /// <param name="e"></param>
        public override void OnBeforeSearch(BeforeSearchEventArgs<CKey> e)
        {
            e.SourceData = null;
        }
        /// <summary>
        /// The name is excluded from copy and paste; every other column allows it.
        /// </summary>
        public override bool CanCopyPaste(Columns field)
        {
            if (field == UIModel.Columns.Columns.CKeys_Name)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The returned task completes normally even when loading fails, because the catch shows
        /// the error dialog and swallows the exception. DataItems then keeps its previous value.
        /// </summary>
        private Task LoadData()
        {
            return Task.Run(() =>
            {
                try
                {
                    IsLowResolution = ProgramContext.Current.UI.IsLowResolution;
                    Changed(() => IsLowResolution);

                    #region "Loading data"

                    // Unlike Refresh, this path sends the loaded message with false. The fetch
                    // below runs whether or not the service already had the data.
                    if (CKeysService.DataLoaded)
                    {
                        if (isFirstTimeRender == true)
                        {
                            MessageManager.Send(new ListDataLoadedMessage(ListEntityType.CKeys, false));
                        }
                    }

                    // The service's collection becomes both the bound list and the search source,
                    // so later searches filter this same set.
                    ObservableCollection<CKey> dataBeforeProgramInfo = CKeysService.GetCKeysBySystem(ProgramContext.Current.System.CurrentSystem.ID);
                    DataItems = dataBeforeProgramInfo;
                    SearchContext.SetSourceData(DataItems);

                    #endregion
                }
                catch
                {
                    MessageDialogManager.ShowError(LanguageManager["ViewModelFragmentCKeyList.MsgDialogErrorLoadingCylindersList"]);
                }
            });
        }

        #endregion
        #region "Commands"

        /// <summary>
        /// Each command field stays null until SetCommands runs from DeferredConstructor. The
        /// private setters mean only this class assigns them.
        /// </summary>
        private ICommand showReportCommand = null;
        public ICommand ShowReportCommand
        {
            get
            {
                return showReportCommand;
            }
            private set
            {
                showReportCommand = value;
            }
        }

        private ICommand showLockchartCommand = null;
        public ICommand ShowLockchartCommand
        {
            get
            {
                return showLockchartCommand;
            }
            private set
            {
                showLockchartCommand = value;
            }
        }

        private ICommand resetPINCommand = null;
        public ICommand ResetPINCommand
        {
            get
            {
                return resetPINCommand;
            }
            private set
            {
                resetPINCommand = value;
            }
        }

        private ICommand showUpgradeFirmwareCommand = null;
        public ICommand ShowUpgradeFirmwareCommand
        {
            get
            {
                return showUpgradeFirmwareCommand;
            }
            private set
            {
                showUpgradeFirmwareCommand = value;
            }
        }

        private ICommand showUpgradeCylinderFirmwareCommand = null;
        public ICommand ShowUpgradeCylinderFirmwareCommand
        {
            get
            {
                return showUpgradeCylinderFirmwareCommand;
            }
            private set
            {
                showUpgradeCylinderFirmwareCommand = value;
            }
        }

        #region "Set Commands"

        private void SetCommands()
        {
            // Each RelayCommand gets null as its second argument and forwards the command
            // parameter to its handler. Reset PIN and both upgrade handlers check read-only mode;
            // report and lockchart do not.
            ShowReportCommand = new RelayCommand((o) => ShowReportCommandExecute(o), null);
            ShowLockchartCommand = new RelayCommand((o) => ShowLockchartCommandExecute(o), null);
            ResetPINCommand = new RelayCommand((o) => ResetPINCommandExecute(o), null);
            ShowUpgradeFirmwareCommand = new RelayCommand((o) => ShowUpgradeFirmwareCommandExecute(o), null);
            ShowUpgradeCylinderFirmwareCommand = new RelayCommand((o) => ShowUpgradeCylinderFirmwareCommandExecute(o), null);
        }

        #endregion

        private void ShowReportCommandExecute(object parameter)
        {
            // The report manager is resolved on each execution rather than cached, and the command
            // parameter is ignored.
            ServiceLocator.Current.GetService<IReportManager>().GenerateCKeyListReport(true);
        }

        private void ShowLockchartCommandExecute(object parameter)
        {
            ICKeyActions cKeyActions = ServiceLocator.Current.GetService<ICKeyActions>();
            cKeyActions.ShowLockchart();
        }

        private void ResetPINCommandExecute(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();

                return;
            }

            ICKeyActions cKeyActions = ServiceLocator.Current.GetService<ICKeyActions>();
            // The reset acts on the current SelectedItem, not on the command parameter, so the
            // selection must be set before the command runs.
            cKeyActions.ResetCKeyPINInKeyPort(SelectedItem);
        }

        private void ShowUpgradeFirmwareCommandExecute(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();

                return;
            }

            // The visibility getter is checked again here, so a call made after the firmware
            // became unavailable returns without showing anything.
            if (UpgradeFirmwareVisible == false)
            {
                return;
            }

            // The order is fixed: first the instruction message, then the parameter naming CKey as
            // the element type, added before the view is shown. Next comes the dialog, and the
            // finished message appears once ShowViewDialog returns.
            MessageDialogManager.ShowInformation(LanguageManager["MessageDialogManager.UpgradeFirmwarePresseButton"]);
            ParameterManager.AddParameter(new UpgradeFirmwareParameter(UpgradeFirmwareElementType.CKey));
            ViewUpgradeFirmwareCard ch = ViewManager.ShowViewDialog<ViewUpgradeFirmwareCard>(nameof(ViewUpgradeFirmwareCard));
            MessageDialogManager.ShowInformation(LanguageManager["MessageDialogManager.UpgradeFirmwareFinishedOk"]);
        }

        private void ShowUpgradeCylinderFirmwareCommandExecute(object parameter)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();

                return;
            }

            if(UpgradeCylinderFirmwareVisible == false)
            {
                return;
            }

            MessageDialogManager.ShowInformation(LanguageManager["MessageDialogManager.UpgradeFirmwarePresseButton"]);
            // This follows the same sequence as the CKey upgrade. It uses Cylinder as the element
            // type and the cylinder visibility as the gate.
            ParameterManager.AddParameter(new UpgradeFirmwareParameter(UpgradeFirmwareElementType.Cylinder));
            ViewUpgradeFirmwareCard ch = ViewManager.ShowViewDialog<ViewUpgradeFirmwareCard>(nameof(ViewUpgradeFirmwareCard));
            MessageDialogManager.ShowInformation(LanguageManager["MessageDialogManager.UpgradeFirmwareFinishedOk"]);
        }
        #endregion
        #region "Messages"

        private void SetMessages()
        {
            // Every subscription here must be mirrored in UnsetMessages with the same handler,
            // because Dispose relies on it to detach all three.
            MessageManager.Subscribe<CKeyUpdatedMessage>(CKeyUpdatedMessageHandler, false);
            MessageManager.Subscribe<MainWindowSizeChangedMessage>(MainWindowSizeChangedMessageHandler, false);
            MessageManager.Subscribe<EncryptedFirmwaresChangedMessage>(EncryptedFirmwaresChangedMessageHandler, false);
        }

        private void UnsetMessages()
        {
            MessageManager.Unsubscribe<CKeyUpdatedMessage>(CKeyUpdatedMessageHandler);
            MessageManager.Unsubscribe<MainWindowSizeChangedMessage>(MainWindowSizeChangedMessageHandler);
            MessageManager.Unsubscribe<EncryptedFirmwaresChangedMessage>(EncryptedFirmwaresChangedMessageHandler);
        }

        /// <summary>
        /// Both cached visibility flags are invalidated and change notifications are raised.
        /// Bindings then re-read the getters, which query the firmware service again.
        /// </summary>
        private void EncryptedFirmwaresChangedMessageHandler(EncryptedFirmwaresChangedMessage encryptedFirmwaresChangedMessage)
        {
            upgradeFirmwareVisibleStableValue = false;
            upgradeCylinderFirmwareVisibleStableValue = false;

            Changed(() => UpgradeFirmwareVisible);
            Changed(() => UpgradeCylinderFirmwareVisible);
        }

        /// <summary>
        /// Recomputes the compact layout flag when the main window is resized, but only while the
        /// key list is the fragment shown in the main slot.
        /// </summary>
        private void MainWindowSizeChangedMessageHandler(MainWindowSizeChangedMessage mainWindowSizeChangedMessage)
        {
            if (mainWindowSizeChangedMessage.Window is ViewMain)
            {
                if (FragmentManager.GetSlot("Main").CurrentFragment.FragmentType == Types.Fragments.FragmentType.CKeyList)
                {
                    // Later checks override earlier ones. For example, language "9" gives
                    // MinResolution + 140, but when the CKey upgrade is unavailable the threshold
                    // becomes MinResolution - 200 for any language, because that check runs last.
                    int minButtonsWidth = MainButtonsMinWidth.MinResolution;

                    if (LanguageManager.IDLanguage == "8")
                    {
                        minButtonsWidth = MainButtonsMinWidth.MinResolution + 300;
                    }

                    if (LanguageManager.IDLanguage == "9")
                    {
                        minButtonsWidth = MainButtonsMinWidth.MinResolution + 140;
                    }

                    if (LanguageManager.IDLanguage == "5" || LanguageManager.IDLanguage == "10")
                    {
                        minButtonsWidth = MainButtonsMinWidth.MinResolution + 50;
                    }

                    if (LanguageManager.IDLanguage == "11" || LanguageManager.IDLanguage == "12")
                    {
                        minButtonsWidth = MainButtonsMinWidth.MinResolution + 94;
                    }

                    if (UpgradeFirmwareVisible == false)
                    {
                        minButtonsWidth = MainButtonsMinWidth.MinResolution - 200;
                    }

                    // The comparison uses the size carried by the message. The result updates both
                    // the shared UI context and this view model.
                    if (mainWindowSizeChangedMessage.Size.Width < minButtonsWidth)
                    {
                        ProgramContext.Current.UI.IsLowResolution = true;
                        IsLowResolution = true;
                    }
                    else
                    {
                        ProgramContext.Current.UI.IsLowResolution = false;
                        IsLowResolution = false;
                    }

                    Changed(() => IsLowResolution);
                }
            }
        }

        /// <summary>
        /// The handler is async void, so nothing awaits it. Exceptions from the reload and the
        /// replacement loop end in the empty catch below.
        /// </summary>
        private async void CKeyUpdatedMessageHandler(CKeyUpdatedMessage cKeyUpdatedMessage)
        {
            try
            {
                // Clearing isFirstTimeRender stops LoadData from sending ListDataLoadedMessage
                // during this reload. Setting DataItems to null empties the bound list before the
                // reload starts.
                isFirstTimeRender = false;
                DataItems = null;
                Changed(() => DataItems);

                // Task.Run with a task-returning lambda unwraps the inner task. This await
                // therefore lasts until LoadData's work has finished and DataItems holds the fresh
                // collection, or keeps null if loading failed.
                await Task.Run(() => LoadData());

                await Task.Delay(5);

                // The entry whose ID matches the message's key is replaced by the message's
                // instance and selected. If no ID matches, the list and the selection stay as
                // loaded. If loading failed, DataItems is still null; the exception goes to the
                // catch, and isFirstTimeRender stays false.
                for (int i = 0; i < DataItems.Count; i++)
                {
                    if (DataItems[i].ID == cKeyUpdatedMessage.CKey.ID)
                    {
                        DataItems[i] = cKeyUpdatedMessage.CKey;
                        SelectedItem = DataItems[i];
                        break;
                    }
                }

                // The search reruns with the current text so the filtered list shown reflects the
                // reloaded data and the replaced key.
                SearchContext.Search(SearchTextLabel);

                Changed(() => DataItems);
                Changed(() => SelectedItem);
                isFirstTimeRender = true;
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
    }
}
