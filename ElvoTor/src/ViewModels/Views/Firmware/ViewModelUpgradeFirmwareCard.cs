using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Firmwares;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Firmware
{
    /// <summary>
    /// Model of the firmware upgrade card. Keys and C-Keys are upgraded in the key port; cylinder
    /// firmware is loaded into the C-Key in the key port, and the same command reads the results
    /// back once that C-Key has been to the cylinders.
    /// </summary>
    public class ViewModelUpgradeFirmwareCard : ViewModelBase
    {
        private UpdateFirmwareAction _Action;

        public ViewModelUpgradeFirmwareCard()
        {
        }

        public UpgradeFirmwareElementType ElementType { get; private set; }

        /// <summary>
        /// What the user is asked to do next, or how the last upgrade ended.
        /// </summary>
        public UpdateFirmwareAction Action
        {
            get => _Action;
            private set
            {
                _Action = value;
                Changed(nameof(Action));
            }
        }

        public ICommand UpgradeFirmwareCommand { get; private set; }

        public override void DeferredConstructor()
        {
            // The setup parameter that the caller added before opening the view.
            ElementType = ParameterManager.GetParameter<UpgradeFirmwareParameter>().ElementType;
            Action = ElementType == UpgradeFirmwareElementType.ElectronicKey ? UpdateFirmwareAction.InsertKey
                : ElementType == UpgradeFirmwareElementType.CKey ? UpdateFirmwareAction.InsertCKey : UpdateFirmwareAction.InsertCKeyToUpgradeCylinders;
            UpgradeFirmwareCommand = new RelayCommand(OnUpgradeFirmware);
            CloseVisible = true;
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
        }

        private void OnUpgradeFirmware(object parameter)
        {
            if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, true) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return;
            }

            CKey cKey = null;
            if (ElementType == UpgradeFirmwareElementType.Cylinder)
            {
                // The cylinder firmware travels in the C-Key of the current system inserted in the
                // key port.
                CLIQAPIElementIdentity identity = ServiceLocator.Current.GetService<ICLIQAPIActions>().GetElementIdentity(CLIQAPIPDPort.Key);
                if (identity != null)
                {
                    cKey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByCLIQOIdentity(ProgramContext.Current.System.CurrentSystem.ID, identity.Group, identity.UID);
                }
                if (cKey == null)
                {
                    Action = UpdateFirmwareAction.InsertCKeyToUpgradeCylinders;
                    return;
                }
            }

            bool readResults = cKey != null && cKey.UpgradeCylinderFirmwaresMode;
            string text = readResults ? "Labels_UpdateFirmware_Status_ReadResults"
                : ElementType == UpgradeFirmwareElementType.ElectronicKey ? "Labels_UpdateFirmware_Action_UpdatingKey"
                : ElementType == UpgradeFirmwareElementType.CKey ? "Labels_UpdateFirmware_Action_UpdatingCKey" : "Labels_UpdateFirmware_Action_DownloadingCylinderFirmwareIntoCKey";
            bool done = false;
            try
            {
                ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.UpgradeFirmware, LanguageManager["title_updating"], false, LanguageManager[text], () => done = UpgradeFirmware(cKey, readResults), true);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
            }

            if (readResults)
                Action = done ? UpdateFirmwareAction.ResultsReadOK : UpdateFirmwareAction.ResultsNotReadOK;
            else if (ElementType == UpgradeFirmwareElementType.Cylinder)
                Action = done ? UpdateFirmwareAction.FirmwareAndTaskDownloadedReadResults : UpdateFirmwareAction.NotUpdatedInsertNextCKeyToUpgradeCylinders;
            else if (ElementType == UpgradeFirmwareElementType.CKey)
                Action = done ? UpdateFirmwareAction.UpdatedInsertNextCKey : UpdateFirmwareAction.NotUpdatedInsertNextCKey;
            else
                Action = done ? UpdateFirmwareAction.UpdatedInsertNextKey : UpdateFirmwareAction.NotUpdatedInsertNextKey;
        }

        /// <summary>
        /// Runs in the progress view: the firmware of the element type and the downloader, as the
        /// system stores them, go to the element; reading the results records an upgrade session.
        /// </summary>
        private bool UpgradeFirmware(CKey cKey, bool readResults)
        {
            IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
            try
            {
                ICLIQAPIFirmwareUpgrade firmwareUpgrade = ServiceLocator.Current.GetService<ICLIQAPI>().FirmwareUpgrade;
                IEncryptedFirmwaresService encryptedFirmwaresService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
                int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
                EncryptedFirmware downloader = encryptedFirmwaresService.GetEncryptedFirmwareByType(idSystem, EncryptedFirmwareType.Downloader);

                if (readResults)
                    firmwareUpgrade.ReadResultsIndirectFirmwareUpgrade(CLIQAPIPDPort.Key, cKey);
                else if (ElementType == UpgradeFirmwareElementType.Cylinder)
                    firmwareUpgrade.IndirectFirmwareUpgrade(CLIQAPIPDPort.Key, encryptedFirmwaresService.GetEncryptedFirmwareByType(idSystem, EncryptedFirmwareType.Cylinder), downloader, cKey);
                else
                    firmwareUpgrade.DirectFirmwareUpgrade(CLIQAPIPDPort.Key, encryptedFirmwaresService.GetEncryptedFirmwareByType(idSystem,
                        ElementType == UpgradeFirmwareElementType.CKey ? EncryptedFirmwareType.CKey : EncryptedFirmwareType.Key), downloader);

                progressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpgradeFirmware);
                return true;
            }
            catch (Exception ex)
            {
                progressViewActions.ThrowProgressException(ViewProgressTaskIDs.UpgradeFirmware, ex);
                return false;
            }
        }
    }
}
