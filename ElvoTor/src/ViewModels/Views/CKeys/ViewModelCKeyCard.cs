using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Parameters;
using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Types.Login;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;
using ElvoTor.Types.CKeys;

namespace ElvoTor.ViewModels.Views.CKeys
{
    /// <summary>
    /// ViewModel para la vista de card de llave
    /// </summary>
    public class ViewModelCKeyCard : ViewModelBase
    {
        #region Variables

        /// <summary>
        /// Service locator para acceder a los métodos de las acciones relacionadas
        /// con los estados de privilegios
        /// </summary>
        private IStatusChangedActions StatusChangedActions
        {
            // Resolved lazily on first use, then cached in _statusChangedActions.
            get
            {
                if(_statusChangedActions == null)
                {
                    _statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();
                }

                return _statusChangedActions;
            }
        }

        /// <summary>
        /// Variable auxiliar para almacenar provisionalmente la PUK
        /// </summary>
        private string _pUK;

        /// <summary>
        /// Modo de login original, para restaurarlo al cerrar la vista
        /// </summary>
        private LoginMode _originalLoginMode;

        /// <summary>
        /// Variable de tipo número que representa la carga de batería
        /// </summary>
        private int _currentBattery;

        /// <summary>
        /// Variable de tipo Bool que indica que la llave tiene lectura y nos indica que la batería esta informada
        /// </summary>
        private bool _batteryDefined = false;

        /// <summary>
        /// Variable de tipo texto que indica que el porcentaje de batería
        /// </summary>
        private string _currentBatteryPercent;

        #endregion

        #region Servicios y Managers
        /// <summary>
        /// Variable Servicio de acciones Status Changed
        /// </summary>
        private IStatusChangedActions _statusChangedActions;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor por defecto
        /// </summary>
        public ViewModelCKeyCard()
        {
        }

        /// <summary>
        /// Asigna parámetros antes de inicializar la máquina de estados
        /// </summary>
        public override void DeferredConstructor()
        {
            // Commands are created before AssignArguments sets CKey, and CanExecute reads CKey, so
            // CKey is null until AssignArguments runs.
            InitializeCommands();

            AssignArguments();

            LoadView();
        }

        /// <summary>
        /// Operación de liberación de recursos
        /// </summary>
        public override void Dispose()
        {
            // Restores the login mode only under the same condition that changed it in
            // AssignArguments. The parameter has to still exist at this point, or the mode stays
            // User.
            if (ParameterManager.ExistsParameter<LockchartCylinderCKeyListParameter>())
            {
                ProgramContext.Current.LoginMode = _originalLoginMode;
            }
        }
        #endregion

        #region Propiedades generales

        /// <summary>
        /// Instancia de la llave seleccionada
        /// </summary>
        public CKey CKey { get; set; }

        /// <summary>
        /// Instancia de la llave original
        /// </summary>
        public CKey OriginalCKey { get; set; }

        /// <summary>
        /// Indica si las notas de status changed están visibles
        /// </summary>
        public bool StatusNotesVisible
        {
            get
            {
                // Reads OriginalCKey, so the notes reflect the saved key and not unsaved edits to
                // the clone.
                return !StatusChangedActions.AreStatusChangedNotesEmpty(OriginalCKey.StatusChangedNotes);
            }
        }

        /// <summary>
        /// Devuelve las notas de estado de los privilegios provisionales
        /// </summary>
        public string StatusNotes
        {
            get
            {
                return StatusChangedActions.BuildStatusChangedNotes(OriginalCKey.StatusChangedNotes);
            }
        }

        /// <summary>
        /// Visibilidad de la PUK (solo se mostrará si se trata de la llave autenticada
        /// y además es maestra).
        /// </summary>
        public bool IsPUKVisible
        {
            get
            {
                // The PUK shows only when the displayed key is in Functional mode and the
                // authenticated key is a master key.
                if(CKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if(ProgramContext.Current.Authentication.AuthenticatedCKey != null)
                    {
                        if(ProgramContext.Current.Authentication.AuthenticatedCKey.Type == CKeyType.Master)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// PUK de programación de la llave (la solicita directamente a la llave maestra)
        /// </summary>
        public string PUK
        {
            get { return _pUK; }
            set
            {
                _pUK = value;
                Changed(@"PUK");
            }
        }

        /// <summary>
        /// En el caso de comprobar la batería, que lo indique para mostrar el diálogo
        /// </summary>
        public bool BatteryDefined
        {
            get => _batteryDefined;
            set
            {
                _batteryDefined = value;
                Changed(@"BatteryDefined");
            }
        }

        /// <summary>
        /// Indica si la versión de firmware es visible (solo para la llave autenticada)
        /// </summary>
        public bool IsFirmwareVersionVisible
        {
            get
            {
                // True only when the shown key matches the authenticated key; a null authenticated
                // key is passed straight to Compare.
                if (CKey.Compare(ProgramContext.Current.Authentication.AuthenticatedCKey, CKey))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Nivel de batería de la llave seleccionada
        /// </summary>
        public int CurrentBattery
        {
            get { return _currentBattery; }
            set
            {
                _currentBattery = value;
                 // The key reports a level from 0 to 16, scaled with integer division. For
                 // example, 7 gives 700/16 = 43, shown as "43 %", and 16 gives "100 %".
                 CurrentBatteryPercent = ((value * 100) / 16).ToString() + " %";

                Changed(@"CurrentBattery");
                // Raising BatteryDefined here does not change it; callers set BatteryDefined right
                // after setting CurrentBattery.
                Changed(@"BatteryDefined");
            }
        }

        /// <summary>
        /// Porcentaje de batería de la llave seleccionada
        /// </summary>
        public string CurrentBatteryPercent
        {
            get { return _currentBatteryPercent; }
            set
            {
                _currentBatteryPercent = value;
                Changed(@"CurrentBatteryPercent");
            }
        }

        /// <summary>
        /// Establece si ha seleccionado llave autenticada
        /// </summary>
        public bool AuthenticatedCKeySelected
        {
            get
            {
                // In read-only mode the key never counts as authenticated, which blocks actions
                // that depend on it.
                if(ProgramContext.Current.IsReadOnlyMode)
                {
                    return false;
                }

                return CKey.Compare(ProgramContext.Current.Authentication.AuthenticatedCKey, CKey);
            }
        }
        #endregion

        #region Asignación de variables

        private void AssignArguments()
        {
            var param = ParameterManager.GetParameter<ShowCardParameter>();
            // Edits go to a clone. OriginalCKey stays the shared instance until OnUpdateCKey
            // copies the clone back into it.
            CKey = ((CKey)param.Element).CloneEntity();
            OriginalCKey = ((CKey)param.Element);
            // Twelve bullets hide the PUK. OnShowPUK uses this exact string as the hidden state,
            // so both places must keep the same text.
            PUK = @"••••••••••••";

            // Al ver esta clase pasamos a modo de usuario normal
            if (ParameterManager.ExistsParameter<LockchartCylinderCKeyListParameter>())
            {
                // The current mode is saved before switching to User so Dispose can restore it.
                _originalLoginMode = ProgramContext.Current.LoginMode;
                ProgramContext.Current.LoginMode = LoginMode.User;
            }
        }

        #endregion

        #region Inicialización

        private void LoadView()
        {
            CloseVisible = true;
        }

        #endregion

        #region Comandos

        /// <summary>
        /// Comando de actualización de la llave (el comando general actualiza todas las llaves
        /// en general si se hacen cambios en todas ellas).
        /// </summary>
        public ICommand UpdateCKeyCommand { get; set; }

        /// <summary>
        /// Comando para mostrar el PUK de la llave de sistema
        /// </summary>
        public ICommand ShowPUKCommand { get; set; }

        /// <summary>
        /// Comando para mostrar datos de batería
        /// </summary>
        public ICommand CheckBatteryCommand { get; set; }

        /// <summary>
        /// Inicialización de los comandos
        /// </summary>
        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);

            UpdateCKeyCommand = new RelayCommand(OnUpdateCKey, CanUpdateCKeyMethod);
            CloseViewCommand = new RelayCommand(OnCloseView, null);
            ShowPUKCommand = new RelayCommand(OnShowPUK, null);
            CheckBatteryCommand = new RelayCommand(OnCheckBattery, null);
        }

        #endregion

        #region Manejador de métodos y eventos para comandos

        public void OnShowPUK(object data)
        {
            // Works as a toggle: if the PUK is visible, it is hidden again without asking the key.
            if(PUK != @"••••••••••••")
            {
                PUK = @"••••••••••••";
                return;
            }

            var authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

            // The current key must authenticate on the system key port before the PUK can be
            // requested; on any other result, nothing changes.
            if(authenticationActions.AuthenticateCurrentCKey(CLIQAPIPDPort.SystemKey, false) != CLIQAPICKeyAuthenticationResult.Authenticated)
            {
                return;
            }

            var cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

            var pUK = cliqApi.SystemKeys.GetSystemKeyPUK(CKey.IDSystem, CKey.CLIQGroup, CKey.CLIQUID);

            PUK = pUK.GetData();
        }

        public void OnCloseView(object data)
        {
            // Solo se actualiza si han habido cambios 
            if (!CKey.Compare(OriginalCKey, CKey))
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
            else
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
        }

        private bool CanUpdateCKeyMethod(object data)
        {
            var validator = new CKeyValidator();

            var validationResult = validator.ValidateCard(CKey);

            return validationResult.Validated;
        }

        private void OnUpdateCKey(object data)
        {

            // Commits the value of the control that has focus, so a pending edit is included in
            // validation and the save.
            ForceToSaveFocusedElement();

            // Validación del dispositivo
            var validator = new CKeyValidator();
            var validationResult = validator.ValidateCard(CKey);

            if (!validationResult.Validated)
            {
                MessageDialogManager.ShowError(validationResult.ValidationErrorMessage);
                return;
            }

            
            // Copies the validated clone into the shared instance, and the update command then
            // saves that instance.
            OriginalCKey.AssignEntity(CKey);

            var updateCKeyCommand = new UpdateCKeyCommand();
            updateCKeyCommand.Execute(OriginalCKey);

            ViewManager.CloseView(ViewID);
        }

        private void OnCheckBattery(object data)
        {
            if (ProgramContext.Current.IsReadOnlyMode == true)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // -1 marks a failed or unknown reading; in that case the battery display is left
            // unchanged.
            int battery = -1;
            // Comprobamos  que la llave esta activa

            try
            {
                LogManager.LogTechnical(@"____________________________________________________________________-");
                if (!ServiceLocator.Current.GetService<IAuthenticationActions>().IsCKeyInserted(CLIQAPIPDPort.SystemKey, true))
                {
                    // A key that is not inserted is shown as 0 % instead of being left unknown.
                    battery = 0;
                    CurrentBattery = battery;
                    BatteryDefined = true;
                    return;
                }
                else
                {
                    battery = ServiceLocator.Current.GetService<ICLIQAPI>().Information.RequestDiagnosticInformation(CLIQAPIPDPort.SystemKey);
                }

            }
            catch
            {
                // Any exception from the key query is swallowed and treated as no reading.
                battery = -1;
            }

            if (battery != -1)
            {
                CurrentBattery = battery;
                BatteryDefined = true;
            }
        }

        #endregion
    }
}
