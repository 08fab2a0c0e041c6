using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Messages.Columns;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Login;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Columns.CellEditorHandlers;
using ElvoTor.UIModel.KeyPersonAccesses;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Types.Keys;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    //Tarjeta de cilindro
    public class ViewModelCylinderCard : ViewModelBase
    {
        public ViewModelCylinderCard()
        {
        }

        #region Override metodos

        public override void DeferredConstructor()
        {
            // The order matters. InitializeParameter loads Cylinder and OriginalCylinder, and
            // every later step, plus most property getters, dereference them.
            InitializeCommands();
            InitializeParameter();
            InitializeControlledSubscriptors();
            InitializeControlledMessages();
        }

        public override void Dispose()
        {
            // This restore only happens when InitializeParameter switched the mode, that is, when
            // the same parameter is present. Without it, the program would stay in user mode after
            // the card closes.
            if (ParameterManager.ExistsParameter<LockchartCylinderCKeyListParameter>())
                ProgramContext.Current.LoginMode = _currentLoginMode;

            UnsubscribeMessages();
        }

        #endregion

        #region Campos

        //Inicializacion explicita
        private IStatusChangedActions _statusChangedActions = null;

        private IStatusChangedActions StatusChangedActions
        {
            get
            {
                if (_statusChangedActions == null)
                {
                    _statusChangedActions = ServiceLocator.Current.GetService<IStatusChangedActions>();
                }
                return _statusChangedActions;
            }
        }

        private CylinderListItemCylinderAdapter _cylinderAdapter = null;
        private ObservableCollection<CylinderStatus> _statusList = null;
        private ObservableCollection<CylinderGroup> _cylinderGroupList = null;
        private CylinderGroup _selectedCylinderGroup = null;

        private Cylinder _originalCylinder = null;

        private bool _statusReadOnly = false;
        private bool _colorReadOnly = false;
        private bool _markingReadOnly = false;
        private bool _altMarkingReadOnly = false;


        private bool _asicVersionVisible = false;
        private bool _firmwareVersionAVisible = false;
        private bool _firmwareVersionBVisible = false;
        private int _firmwareVersionBColumn = 0;

        private string _firmwareVersionAText;
        private string _firmwareVersionBText;

        private bool _lengthAVisible = false;
        private bool _lengthBVisible = false;
        private int _lengthBColumn = 0;
        private int _lengthBColumnTextBox = 0;

        private string _lengthAText;
        private string _lengthBText;

        private bool _articleNumberReadOnly = false;

        private bool _accessesListTabSelected = false;

        private ColumnsDataModel _columnsDataModel = null;

        private IColumnsActions _columnsActions = null;

        private LoginMode _currentLoginMode;

        private ObservableCollection<KeyPersonAccessItem> _keyAccessList = null;

        #endregion

        #region Propiedades

        public Cylinder Cylinder { get; set; } = null;

        public Cylinder OriginalCylinder
        {
            get { return _originalCylinder; }
            set
            {
                _originalCylinder = value;
            }
        }

        public bool StatusReadOnly
        {
            get { return _statusReadOnly; }
            set
            {
                _statusReadOnly = value;
            }
        }

        public bool ColorReadOnly
        {
            get { return _colorReadOnly; }
            set
            {
                _colorReadOnly = value;
            }
        }

        public bool MarkingReadOnly
        {
            get { return _markingReadOnly; }
            set
            {
                _markingReadOnly = value;
            }
        }

        public bool AltMarkingReadOnly
        {
            get { return _altMarkingReadOnly; }
            set
            {
                _altMarkingReadOnly = value;
            }
        }

        public bool ASICVersionVisible
        {
            get { return _asicVersionVisible; }
            set
            {
                _asicVersionVisible = value;
            }
        }

        public bool FirmwareVersionAVisible
        {
            get { return _firmwareVersionAVisible; }
            set
            {
                _firmwareVersionAVisible = value;
            }
        }

        public bool FirmwareVersionBVisible
        {
            get { return _firmwareVersionBVisible; }
            set
            {
                _firmwareVersionBVisible = value;
            }
        }

        public int FirmwareVersionBColumn
        {
            get { return _firmwareVersionBColumn; }
            set
            {
                _firmwareVersionBColumn = value;
            }
        }

        public string FirmwareVersionAText
        {
            get { return _firmwareVersionAText; }
            set
            {
                _firmwareVersionAText = value;
            }
        }

        public string FirmwareVersionBText
        {
            get { return _firmwareVersionBText; }
            set
            {
                _firmwareVersionBText = value;
            }
        }

        public bool LengthAVisible
        {
            get { return _lengthAVisible; }
            set
            {
                _lengthAVisible = value;
            }
        }


        public bool LengthBVisible
        {
            get { return _lengthBVisible; }
            set
            {
                _lengthBVisible = value;
            }
        }

        public int LengthBColumn
        {
            get { return _lengthBColumn; }
            set
            {
                _lengthBColumn = value;
            }
        }

        public int LengthBColumnTextBox
        {
            get { return _lengthBColumnTextBox; }
            set
            {
                _lengthBColumnTextBox = value;
            }
        }

        public string LengthAText
        {
            get { return _lengthAText; }
            set
            {
                _lengthAText = value;
            }
        }

        public string LengthBText
        {
            get { return _lengthBText; }
            set
            {
                _lengthBText = value;
            }
        }

        public bool ArticleNumberReadOnly
        {
            get { return _articleNumberReadOnly; }
            set
            {
                _articleNumberReadOnly = value;
            }
        }

        public ObservableCollection<CylinderStatus> StatusList
        {
            get { return _statusList; }
        }

        public ObservableCollection<CylinderGroup> CylinderGroupList
        {
            get { return _cylinderGroupList; }
        }

        public CylinderGroup SelectedCylinderGroup
        {
            get { return _selectedCylinderGroup; }
            set
            {
                _selectedCylinderGroup = value;
                Changed(nameof(SelectedCylinderGroup));
            }
        }

        /// <summary>
        /// Indica si mostrar el campo de notas de estado
        /// </summary>
        public bool StatusNotesVisible
        {
            get
            {
                // This reads OriginalCylinder, so it reflects the stored notes, not edits made on
                // this card.
                return !StatusChangedActions.AreStatusChangedNotesEmpty(OriginalCylinder.StatusChangedNotes);
            }
        }
        
        /// <summary>
        /// Notas de estado del cilindro
        /// </summary>
        public string StatusNotes
        {
            get
            {
                 // The notes text is also built from OriginalCylinder, matching
                 // StatusNotesVisible.
                 return StatusChangedActions.BuildStatusChangedNotes(OriginalCylinder.StatusChangedNotes);
            }
        }

        /// <summary>
        /// Indica si la pestaña de llaves con accesos esta seleccionada, se usa para inicializar las columnas
        /// solo si es necesario
        /// </summary>
        public bool AccessesListTabSelected
        {
            get { return _accessesListTabSelected; }
            set
            {
                _accessesListTabSelected = value;

                // Columns are fetched only when the tab becomes selected, and
                // InitializeKeyAccessesColumns loads them once. Deselecting and selecting again
                // reuses the loaded model.
                if (_accessesListTabSelected)
                {
                    InitializeKeyAccessesColumns();
                }

                Changed(nameof(AccessesListTabSelected));
            }
        }

        /// <summary>
        /// Columnas declaradas en el XAML de la interfaz, se establecen cuando finalizan, o al inicio.
        /// En este caso en la interfaz de llaves con accesos, como es una pestaña de la tarjeta de cilindro, 
        /// se inicializa cuando sea necesario
        /// </summary>
        public ColumnsDataModel Columns
        {
            get { return _columnsDataModel; }
            set
            {
                _columnsDataModel = value;
                Changed(nameof(Columns));
            }
        }

        /// <summary>
        /// Acciones sobre el control de columnas del grid con la lista de llaves con acceso
        /// </summary>
        private IColumnsActions ColumnsActions
        {
            get
            {
                if (_columnsActions == null)
                {
                    _columnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }
                return _columnsActions;
            }
        }

        public ObservableCollection<KeyPersonAccessItem> Accesses
        {
            get { return _keyAccessList; }
        }

        public int MaxCapacityLOAKA
        {
            get
            {
                // A zero maximum is reported as 1, so a bound capacity bar never gets a zero
                // range. The text property still shows the raw values; for example, 3 used of 0
                // displays 3 and 0 while the maximum here is 1.
                if (Cylinder.ListSizesA.LOAKMaxSize != 0)
                {
                    return Cylinder.ListSizesA.LOAKMaxSize;
                }
                else
                {
                    return 1;
                }
            }
        }

        public int UsedCapacityLOAKA
        {
            get
            {
                return Cylinder.ListSizesA.LOAKCurrentSize;
            }
        }

        public string CapacityLOAKAText
        {
            get
            {
                return String.Format(LanguageManager["Cylinders_UsedCapacityFormat"], Cylinder.ListSizesA.LOAKCurrentSize, Cylinder.ListSizesA.LOAKMaxSize);
            }
        }

        public int MaxCapacityLOUKA
        {
            get
            {
                // Same rule as side A: a maximum of 0 becomes 1 for the bar only.
                if (Cylinder.ListSizesA.LOUKMaxSize != 0)
                {
                    return Cylinder.ListSizesA.LOUKMaxSize;
                }
                else
                {
                    return 1;
                }
            }
        }

        public int UsedCapacityLOUKA
        {
            get
            {
                return Cylinder.ListSizesA.LOUKCurrentSize;
            }
        }

        public string CapacityLOUKAText
        {
            get
            {
                return String.Format(LanguageManager["Cylinders_UsedCapacityFormat"], Cylinder.ListSizesA.LOUKCurrentSize, Cylinder.ListSizesA.LOUKMaxSize);
            }
        }

        public int MaxCapacityLOAKB
        {
            get
            {
                // Same rule for side B: a maximum of 0 becomes 1, while CapacityLOAKBText keeps
                // the raw 0.
                if (Cylinder.ListSizesB.LOAKMaxSize != 0)
                {
                    return Cylinder.ListSizesB.LOAKMaxSize;
                }
                else
                {
                    return 1;
                }
            }
        }

        public int UsedCapacityLOAKB
        {
            get
            {
                return Cylinder.ListSizesB.LOAKCurrentSize;
            }
        }

        public string CapacityLOAKBText
        {
            get
            {
                return String.Format(LanguageManager["Cylinders_UsedCapacityFormat"], Cylinder.ListSizesB.LOAKCurrentSize, Cylinder.ListSizesB.LOAKMaxSize);
            }
        }

        public int MaxCapacityLOUKB
        {
            get
            {
                // Same rule for side B: a maximum of 0 becomes 1 for the bar only.
                if (Cylinder.ListSizesB.LOUKMaxSize != 0)
                {
                    return Cylinder.ListSizesB.LOUKMaxSize;
                }
                else
                {
                    return 1;
                }
            }
        }

        public int UsedCapacityLOUKB
        {
            get
            {
                return Cylinder.ListSizesB.LOUKCurrentSize;
            }
        }

        public string CapacityLOUKBText
        {
            get
            {
                return String.Format(LanguageManager["Cylinders_UsedCapacityFormat"], Cylinder.ListSizesB.LOUKCurrentSize, Cylinder.ListSizesB.LOUKMaxSize);
            }
        }

        public bool ShowCapacityFeedbackA
        {
            get
            {
                // Side A feedback is shown for EE, EM and E_ types; every other type returns
                // false.
                if (Cylinder.Type == CylinderType.EE || Cylinder.Type == CylinderType.EM || Cylinder.Type == CylinderType.E_)
                {
                    return true;
                }

                return false;
            }
        }

        public bool ShowCapacityFeedbackB
        {
            get
            {
                // Side B feedback is shown for EE, ME and _E types, mirroring side A.
                if (Cylinder.Type == CylinderType.EE || Cylinder.Type == CylinderType.ME || Cylinder.Type == CylinderType._E)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Implementacion controladores de inicializacion

        /// <summary>
        /// Inizializa aquellos parametros recogidos desde el mensaje de solicitud de abrir vista
        /// </summary>
        private void InitializeParameter()
        {
            //Es necesario que el modo de los buscadores sea de usuario, pues
            //se necesita consultar los cilindros registrados en la llave
            //que estan asignados a ese usuario
            if (ParameterManager.ExistsParameter<LockchartCylinderCKeyListParameter>())
            {
                // The current login mode is saved before being overwritten, so Dispose can restore
                // it. Dispose checks the same parameter, so the save and the restore always happen
                // together.
                _currentLoginMode = ProgramContext.Current.LoginMode;
                ProgramContext.Current.LoginMode = LoginMode.User;
            }

            //Obtiene el parametro con el cilindro a mostrar, y establece en vista filtrada de col y original
            ShowCardParameter cardParameter = this.ParameterManager.GetParameter<ShowCardParameter>();
            // The cast assumes the card is always opened with a CylinderListItemCylinderAdapter as
            // the element; any other element type throws here.
            _cylinderAdapter = (CylinderListItemCylinderAdapter)cardParameter.Element;
            // The card edits a clone, so the list item is left untouched until the user saves;
            // OriginalCylinder stays the adapter's own object and is the reference for change
            // detection.
            this.Cylinder = _cylinderAdapter.UnderlyingCylinder.CloneEntity();
            this.OriginalCylinder = _cylinderAdapter.UnderlyingCylinder;

            InitializeReadOnlyStates();
        }

        /// <summary>
        /// Establece la posibildad de cambio en los campos editables del cilindro
        /// </summary>
        private void InitializeReadOnlyStates()
        {
            //Comprueba si la celda de estado podria editarse, si alguno de los estados es posibles, seguira el mismo
            //criterio de mostrar o no editores
            this.ColorReadOnly = !new CylinderColorCellEditionHandler().CanShowEditor(_cylinderAdapter, 206);
            // The numbers passed to CanShowEditor are handed over as given. Each handler decides
            // editability from the adapter and that number, the same way a grid cell would.
            this.MarkingReadOnly = !new CylinderMarkingCellEditionHandler().CanShowEditor(_cylinderAdapter, 202);
            this.AltMarkingReadOnly = !new CylinderAltMarkingCellEditionHandler().CanShowEditor(_cylinderAdapter, 203);
            this.ArticleNumberReadOnly = !new CylinderArticleNumberCellEditionHandler().CanShowEditor(_cylinderAdapter, 212);
            InitStatusListOfValues();
            InitVisibilitiesLengthFields();
            InitVisibilitiesFirmareVersionFields();
            InitCylinderGroupList();
            InitLOAKUserAccesses();
        }

        private void InitStatusListOfValues()
        {
            _statusList = new ObservableCollection<CylinderStatus>();

            //Recorre todos los posibles estados, y crea un nuevo objeto en la lista de estados,
            //para mostrarlos en el combobox de estado
            foreach (CylinderStatus sts in Enum.GetValues(typeof(CylinderStatus)))
            {
                // Only Installed and InStock are offered, whatever other values the enum holds.
                if (sts == CylinderStatus.Installed || sts == CylinderStatus.InStock)
                {
                    _statusList.Add(sts);
                }
            }

            //Si no esta en stock o instalado, no se permite cambiarlo
            if (OriginalCylinder.Status != CylinderStatus.Installed && OriginalCylinder.Status != CylinderStatus.InStock)
            {
                this.StatusReadOnly = true;
            }
        }

        private void InitVisibilitiesLengthFields()
        {
            // The same handler type is called twice, and only the number differs between the two
            // sides.
            this.LengthAVisible = new CylinderLengthCellEditionHandler().CanShowEditor(_cylinderAdapter, 207);
            this.LengthBVisible = new CylinderLengthCellEditionHandler().CanShowEditor(_cylinderAdapter, 208);
            this.LengthAText = LanguageManager["Cylinders__LengthASideText"];
            this.LengthBText = LanguageManager["Cylinders__LengthBSideText"];
            this.LengthBColumn = 2;
            this.LengthBColumnTextBox = 2;
            // With both lengths visible, A sits in column 1 and B in column 2, each with its own
            // side label. If only B is visible, B moves to column 1 with the generic label. If
            // only A is visible, A keeps column 1 with the generic label.
            if (!this.LengthAVisible)
            {
                if (this.LengthBVisible)
                {
                    this.LengthBColumn = 1;
                    this.LengthBColumnTextBox = 1;
                    this.LengthBText = LanguageManager["Cylinders__LengthText"];
                }
            }
            if (!this.LengthBVisible)
            {
                this.LengthAText = LanguageManager["Cylinders__LengthText"];
            }
        }

        private void InitVisibilitiesFirmareVersionFields()
        {
            this.FirmwareVersionAVisible = new CylinderFirmwareVersionCellEditionHandler().CanShowEditor(_cylinderAdapter, 209);
            this.FirmwareVersionBVisible = new CylinderFirmwareVersionCellEditionHandler().CanShowEditor(_cylinderAdapter, 210);
            this.ASICVersionVisible = new CylinderASICVersionCellEditionHandler().CanShowEditor(_cylinderAdapter, 211);
            this.FirmwareVersionAText = LanguageManager["Cylinders__FirmwareVersionASideText"];
            this.FirmwareVersionBText = LanguageManager["Cylinders__FirmwareVersionBSideText"];
            this.FirmwareVersionBColumn = 1;
            // With both versions visible, B sits in column 1. If only B is visible, it moves to
            // column 0 and takes the single-field label.
            if (!this.FirmwareVersionAVisible)
            {
                if (this.FirmwareVersionBVisible)
                {
                    //En este caso se utiliza el campo del lado A, pues el del B esta oculto
                    this.FirmwareVersionBColumn = 0;
                    this.FirmwareVersionBText = LanguageManager["Cylinders__FirmwareVersionBText"];
                }
            }
            if (!this.FirmwareVersionBVisible)
            {
                // When B is hidden, A's label is the same Cylinders__FirmwareVersionBText key used
                // for the single-field case above.
                this.FirmwareVersionAText = LanguageManager["Cylinders__FirmwareVersionBText"];
            }
        }

        private void InitializeControlledSubscriptors()
        {
            //En esta vista de tarjeta no se gestiona el cierre por mensaje, pues siempre habra que cerrarla
            //desde el boton de cerrar, pues se informara los estado previos, se debe tener acceso a la instancia
            //de la vista
            this.CloseVisible = true;
        }

        private void InitCylinderGroupList()
        {
            //El primer valor sera un valor en blanco, para que no sea obligatoria la asignacion de un grupo
            _cylinderGroupList = new ObservableCollection<CylinderGroup>();
            // The blank entry goes first so index 0 always means no group. That lets a group be
            // left unassigned.
            CylinderGroup cylinderGroup = new CylinderGroup();
            cylinderGroup.Name = LanguageManager["ViewModelCylinderList_NoCylinderGroup"];
            _cylinderGroupList.Add(cylinderGroup);

            //Recupera los grupos de un sistema, y los añade a la coleccion
            foreach (CylinderGroup cg in ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(OriginalCylinder.IDSystem))
            {
                _cylinderGroupList.Add(cg);
            }

            //Si no tiene grupo seleccionado, establece el primero, que esta en blanco
            //por defecto
            if (OriginalCylinder.IDCylinderGroup == 0)
            {
                _selectedCylinderGroup = _cylinderGroupList[0];
            }
            else
            {
                //Si tiene un grupo ya asignado, recupera el grupo de la coleccion y lo establece como el
                //seleccionado
                foreach (CylinderGroup cg in _cylinderGroupList)
                {
                    if (cg.ID == OriginalCylinder.IDCylinderGroup)
                    {
                        _selectedCylinderGroup = cg;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Inicializa las columnas de llaveros con accesos.
        /// Se puede hacer tan tarde, para poder recuperar la geometria del sistema.
        /// Se hace al lanzar la consulta de llaveros con acceso.
        /// Las columnas no estan cargadas cuando la instancia, pues las columnas estan asociadas a la vista
        /// de la lista de cilindros.
        /// Si se requieren siempre, es posible gestionarlo de manera diferente inicializando las columnas al construir, desde otro punto de 
        /// la aplicacion
        /// </summary>
        private void InitializeKeyAccessesColumns()
        {
            //Solo se recuperan las columnas si aun no se han cargado
            if (_columnsDataModel == null)
            {
                //Estraccion de columnas needo como criterio de filtro el sistema, la seccion de la lista de llaves y accesos,
                // y el usuario
                Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.KeyAccesesCylinderList,
                    ProgramContext.Current.System.CurrentSystem.ID,
                    ProgramContext.Current.Authentication.AuthenticatedUser.ID
                );
            }
        }

        /// <summary>
        /// Inicializacion de las acciones de dependeancy property asociadas a esta ventana
        /// </summary>
        private void InitializeCommands()
        {
            //Nuevo comando de cierre de vista, muestra siempre cerrado
            CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, true);

            // The save button's enabled state follows the same card validation that UpdateCylinder
            // repeats before persisting.
            UpdateCylinderCommand = new RelayCommand(UpdateCylinder, CanUpdateCylinder);
            CmdChangeColumns = new ChangeColumnsCommand();
            ShowSelectColumnsViewCommand = new RelayCommand(ShowSelectColumnsView);
            ListSettingsCommand = new RelayCommand(ApplyGridListSettings);
            GenerateReportCommand = new RelayCommand(GenerateReport);
            CloseViewCommand = new RelayCommand(OnCloseView);
        }

        #endregion

        #region Commands

        public ICommand UpdateCylinderCommand { get; set; }
        public ICommand CmdChangeColumns { get; set; }
        public ICommand ShowSelectColumnsViewCommand { get; set; }
        public ICommand ListSettingsCommand { get; set; }
        public ICommand GenerateReportCommand { get; set; }

        #endregion

        #region Command Actions

        public void OnCloseView(object data)
        {
            //Modificacion del comando de cierre de la vista
            if (!Cylinder.Compare(OriginalCylinder, Cylinder))
            {
                CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, true);

                //Invocacion del comando de cierre de vista
                CloseViewCommand closeViewCommand = new CloseViewCommand();
                closeViewCommand.Execute(CloseViewCommandParams);

                return;
            }

            CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, false);

            CloseViewCommand closeViewCommand2 = new CloseViewCommand();
            closeViewCommand2.Execute(CloseViewCommandParams);
        }

        /// <summary>
        /// Comprueba si el cilindro es reado, y si cumple todos los criterios de validacion para
        /// guardar el cilindro
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool CanUpdateCylinder(object data)
        {
            // A new validator runs on every CanExecute query and checks the edited copy, not the
            // original.
            return new CylinderValidator().ValidateCard(this.Cylinder).Validated;
        }

        /// <summary>
        /// Persiste el cilindro, en la clase de acciones y en la persistencia
        /// </summary>
        /// <param name="data"></param>
        private void UpdateCylinder(object data)
        {
            // This pushes the value of the editor that still has focus into Cylinder before
            // validating. Without it, the last edit could be missed by both validation and the
            // save.
            ForceToSaveFocusedElement();

            //Validacion del cilindro a guardar en la tarjeta.
            //Se hace el ultimo, pues en otros sistemas, puede ser que via interfaz se haya modificado la tarjeta
            //si embargo via bd puede ser que este pendiente alguna llave por asignar, y que los limites se hayan superado
            CustomValidationResult validationResult = new CylinderValidator().ValidateCard(this.Cylinder);
            if (!validationResult.Validated)
            {
                MessageDialogManager.ShowError(validationResult.ValidationErrorMessage);
                return;
            }

            // The blank first entry in the group list is a freshly constructed CylinderGroup, so
            // choosing it stores that object's default ID.
            Cylinder.IDCylinderGroup = SelectedCylinderGroup.ID;

            //Si el estado es distinto se invoca parametrizacion en el cambio forzado
            bool forceCylinderStatusChangedParameter = (Cylinder.Status != OriginalCylinder.Status);

            // The edited values are copied into the adapter's underlying object, so the list
            // showing that item sees the change. That same object is what gets persisted.
            OriginalCylinder.AssignEntity(Cylinder);

            //Invocacion de persistencia mediante clase de acciones
            ServiceLocator.Current.GetService<ICylinderActions>().UpdateCylinder(OriginalCylinder,
                false,
                forceCylinderStatusChangedParameter);

            // The card closes only after a successful save. A failed validation returns earlier
            // and leaves the card open.
            ViewManager.CloseView(this.ViewID);
        }

        /// <summary>
        /// Muestra un informe de la lista de llaves con acceso al cilindro
        /// </summary>
        /// <param name="data"></param>
        private void GenerateReport(object data)
        {
            // The report is built from the edited copy, so unsaved changes on the card are
            // included.
            ServiceLocator.Current.GetService<ICylinderActions>().ShowCylinderAccessKeyListReport(this.Cylinder);
        }

        #endregion

        #region Gestion de columnas

        private void InitializeControlledMessages()
        {
            MessageManager.Subscribe<ColumnsChangedMessage>(OnColumnsChanged, false);
        }

        private void UnsubscribeMessages()
        {
            MessageManager.Unsubscribe<ColumnsChangedMessage>(OnColumnsChanged);
        }

        private void OnColumnsChanged(ColumnsChangedMessage message)
        {
            //Control de secciones desde la que han llegado los mensajes
            if (message.ColumnsDataModel.Collection != ColumnsSection.KeyAccesesCylinderList)
                return;

            //Se validan a que seccion pertenecen las columnas, y si es la propia, se establecen aqui
            //Para que la vista de llaves tenga reflejado el nuevo orden
            if (message.ColumnsDataModel.Collection == ColumnsSection.KeyAccesesCylinderList)
            {
                // Replacing the model makes the access grid pick up the new column order and
                // visibility.
                Columns = message.ColumnsDataModel;
                Changed(nameof(Columns));
            }
        }

        /// <summary>
        /// Invoca la vista de configuracion de columnas, controlando que solo puede invocarse desde la pestaña
        /// de configuración, pues la de accesos, contiene unas columnas, que se recuperan lanzando la consulta cuando
        /// la pestaña es seleccionada, desde ahi se lanza este comando, pero se gestiona el command aqui, para 
        /// tenerlo modelado igual que en las otras tarjetas de llaves y sistemas de cilindros
        /// </summary>
        /// <param name="data"></param>
        private void ShowSelectColumnsView(object data)
        {
            // The section is fixed, so this always edits the access-list columns, whichever
            // command triggered it.
            ColumnsActions.ShowColumnsView(ColumnsSection.KeyAccesesCylinderList, null);
        }

        /// <summary>
        /// Controla desde que pestaña se ha invocado el cambio de columnas
        /// </summary>
        /// <param name="data"></param>
        private void ApplyGridListSettings(object data)
        {
            //Control de columnas seleccionadas para no invocar a la vista, si no es sobre las llaves con acceso
            if (AccessesListTabSelected)
            {
                ShowSelectColumnsView(null);
            }
        }

        #endregion

        #region Acceso de usuario

        /// <summary>
        /// Recupera las llaves con acceso al cilindro, excluyendo las planificadas
        /// </summary>
        private void InitLOAKUserAccesses()
        {
            // This collection is replaced on the next line, so only the one from GetKeyAccesses
            // and the filtered copy below are used.
            _keyAccessList = new ObservableCollection<KeyPersonAccessItem>();

            _keyAccessList = ServiceLocator.Current.GetService<ICylinderActions>().GetKeyAccesses(OriginalCylinder);

            // Keys with Planned status are dropped. The result is a new collection, so the
            // instance returned by GetKeyAccesses is not modified.
            _keyAccessList = new ObservableCollection<KeyPersonAccessItem>(
                _keyAccessList.ToList().FindAll(item => item.Status != KeyStatus.Planned)
            );
        }

        #endregion
    }
}
