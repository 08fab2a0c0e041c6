/*
 * Loads the audit trail of one electronic key and turns each raw record into a display row for a
 * column-configurable list, with report and CSV export commands. DeferredConstructor sets up the
 * commands, then the view flags, then the data, then the licence flag. InitializeViewModel reads
 * the key and filter options from ParameterManager, fetches the records and passes them to
 * SynchronizeModel. SynchronizeModel resolves each record's element type, name and holder, and
 * caches looked-up elements for the length of one call. The resulting collection is built once and
 * shared by Items and by both export commands, which read it as it stands.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Keys;
using ElvoTor.Types.UserRights;
using ElvoTor.Conversions;

namespace ElvoTor.ViewModels.Views.AuditTrail
{
    public class ViewModelKeyAuditTrailList : ViewModels.Bases.ViewModelBase
    {
        #region fields
        /// <summary>
        /// Column layout for the grid; loaded per user and system the first time InitializeColumns
        /// runs, and kept after that.
        /// </summary>
        private ColumnsDataModel m_ColumnsDataModel;

        /// <summary>
        /// Rows shown by the view; replaced as a whole by InitializeViewModel, never edited in
        /// place here.
        /// </summary>
        private ObservableCollection<ViewAuditTrailKeyItem> m_ColAccesos;

        /// <summary>
        /// Resolved lazily through the ColumnsActions getter; read that property rather than this
        /// field.
        /// </summary>
        private IColumnsActions m_ColumnsActions;

        /// <summary>
        /// Backing value for CanHandleImportExport, set from the licence check at the end of
        /// DeferredConstructor.
        /// </summary>
        private bool m_bCanHandleImportExport;

        //Parameters
        private ElectronicKey m_ElectronicKey;

        /// <summary>
        /// Command backing fields; all three stay null until InitializeCommands runs in
        /// DeferredConstructor.
        /// </summary>
        private ICommand m_CmdChangeColumns;
        private ICommand m_cmdGenerateReport;
        private ICommand m_cmdExportCSV;
        #endregion fields

        #region constructors

        public ViewModelKeyAuditTrailList()
        {
        }
        #endregion constructors

        #region properties

        /// <summary>
        /// Order matters: the commands and view flags exist before data loading, so they are in
        /// place even if loading fails and shows its error dialog.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeCommands();
            InitializeViewProperties();
            InitializeViewModel();

            // Runs after loading, so the licence check is made even when InitializeViewModel
            // caught an exception.
            InitializeImportExportFunctionality();
        }
        /// <summary>
        /// Property that aids in the integration with the control used from the Telerik library
        /// <para>Propiedad que sirve auxilio en la integración con el control utilizado de la librería de Telerik</para>
        /// </summary>
        private IColumnsActions ColumnsActions
        {
            get
            {
                // The service is fetched on first use and reused afterwards.
                if (this.m_ColumnsActions == null)
                {
                    this.m_ColumnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
                }

                return this.m_ColumnsActions;
            }
        }
        /// <summary>
        /// Register collection
        /// <para>Collección de Accesos</para>
        /// </summary>
        public ObservableCollection<ViewAuditTrailKeyItem> Items
        {
            get
            {
                return this.m_ColAccesos;
            }
        }
        /// <summary>
        /// Electronic key
        /// </summary>
        public ElectronicKey ElectronicKey
        {
            get
            {
                return this.m_ElectronicKey;
            }
            set
            {
                this.m_ElectronicKey = value;
            }
        }
        /// <summary>
        /// Columns
        /// <para>Columnas</para>
        /// </summary>
        public ColumnsDataModel Columns
        {
            get
            {
                return this.m_ColumnsDataModel;
            }
            set
            {
                this.m_ColumnsDataModel = value;

                Changed(() => Columns);
            }
        }

        public bool PrintKeyReportEnabled
        {
            get
            {
                // Checked on every read with no caching, so a change in the user's rights shows up
                // the next time the binding reads this property.
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.PrintKeyReport, false);
            }
        }

        public bool CanHandleImportExport 
        {
            get
            {
                return m_bCanHandleImportExport;
            }
            set
            {
                m_bCanHandleImportExport = value;
                Changed(() => CanHandleImportExport);
            }
        }
        #endregion properties

        #region initialization
        /// <summary>
        /// Inicalization of the viewmodel
        /// <para>Inicialización de ViewModel</para>
        /// </summary>
        private void InitializeViewModel()
        {
            try
            {
                // Both parameters must already be registered with ParameterManager; if either
                // lookup throws, the catch below shows the load error.
                var paramKeyAuditTrailKey = ParameterManager.GetParameter<KeyAuditTrailKeyParameter>();
                var paramAuditTrailOptions = ParameterManager.GetParameter<AuditTrailOptionsParameter>();
            
                this.ElectronicKey = paramKeyAuditTrailKey.ElectronicKey;

                // The options parameter is passed through to the service unchanged; any filtering
                // of the records happens there.
                ObservableCollection<KeyAuditTrailItem> accesses = ServiceLocator.Current.GetService<IAuditTrailKeysService>().GetAuditTrailByKey(this.ElectronicKey, paramAuditTrailOptions);

                // The field is assigned directly because Items has no setter; the Changed call
                // below does the notification.
                m_ColAccesos = SynchronizeModel(accesses);

                // Columns load only after the records convert without error; a failure above skips
                // them.
                InitializeColumns();

                // Raised last, so the view reads Items only once the collection and the columns
                // are both ready.
                Changed(() => Items);
            }
            catch
            {
                // Any exception from the parameters, the service or the conversion lands here;
                // Items keeps its earlier value, which is null on first load.
                MessageDialogManager.ShowError(LanguageManager[FromTo.To_the_data_could_not_be_loaded]);
            }
        }
        /// <summary>
        /// Builds one row per record, in the input order. Three dictionaries hold the elements
        /// found by ID, so repeated IDs hit the service once: for two records with IDCKey 7, the
        /// first calls GetCKeyByID and caches the result, and the second reads it from the
        /// dictionary. An ID that resolves to null is not cached, so it is queried again for each
        /// record that carries it.
        /// </summary>
        private ObservableCollection<ViewAuditTrailKeyItem> SynchronizeModel(ObservableCollection<KeyAuditTrailItem> list)
        {
            // These caches are local, so every call starts empty and nothing outlives one
            // conversion.
            Dictionary<int, CKey> dictOpeningCKeys = new Dictionary<int, CKey>();
            Dictionary<int, Cylinder> dictOpeningCylinders = new Dictionary<int, Cylinder>();
            Dictionary<int, RemotePD> dictOpeningRemotePDs = new Dictionary<int, RemotePD>();

            AuditTrailConversions auditTrailConversions = new AuditTrailConversions();

            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            ICylindersService cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
            IRemotePDsService remotePDService = ServiceLocator.Current.GetService<IRemotePDsService>();

            ObservableCollection<ViewAuditTrailKeyItem> result = new ObservableCollection<ViewAuditTrailKeyItem>();

            // The count is read once before the loop; the list is only read here, not changed.
            for (int i = 0, c = list.Count; i < c; i++)
            {
                KeyAuditTrailItem auditTrailItem = list[i];

                ViewAuditTrailKeyItem viewAuditTrailItem = new ViewAuditTrailKeyItem();

                //Element Type

                if (auditTrailItem.IDCKey != 0)
                {
                    // Precedence is CKey, then cylinder, then remote PD: a record with IDCKey 0
                    // and IDCylinder 5 becomes NormalLock and takes its name from cylinder 5.
                    viewAuditTrailItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.Level3CKey);

                    // These two fixed IDs override the Level3CKey type set just above; any other
                    // nonzero IDCKey keeps Level3CKey.
                    if (auditTrailItem.IDCKey == 100001)
                    {
                        viewAuditTrailItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.AAKeyAES);
                    }
                    if (auditTrailItem.IDCKey == 100002)
                    {
                        viewAuditTrailItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.CSoftware);
                    }
                }
                else if (auditTrailItem.IDCylinder != 0)
                {
                    viewAuditTrailItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.NormalLock);
                }
                else if (auditTrailItem.IDRemotePD != 0)
                {
                    viewAuditTrailItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.WallPD);
                }
                else
                {
                    // Reached only when all three IDs are 0.
                    viewAuditTrailItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.None);
                }

                //Element Name
                if (auditTrailItem.IDCKey != 0)
                {
                    CKey cKey;

                    // The name branch repeats the same precedence as the type branch, so each
                    // row's name and type come from the same element.
                    if (dictOpeningCKeys.TryGetValue(auditTrailItem.IDCKey, out cKey))
                    {
                        viewAuditTrailItem.ElementName = cKey.Name;
                        viewAuditTrailItem.ElementMarking = cKey.Marking;
                    }
                    else
                    {
                        // Looked up in the current system only; an element from another system
                        // resolves to null and is shown as deleted.
                        cKey = cKeysService.GetCKeyByID(ProgramContext.Current.System.CurrentSystem.ID, auditTrailItem.IDCKey);

                        if (cKey != null)
                        {
                            // Cached under the returned object's ID rather than the record's ID,
                            // so later lookups hit only when the two match.
                            dictOpeningCKeys.Add(cKey.ID, cKey);

                            viewAuditTrailItem.ElementName = cKey.Name;
                            viewAuditTrailItem.ElementMarking = cKey.Marking;
                        }
                        else
                        {
                            // A null result fills both name and marking with the same localized
                            // text.
                            viewAuditTrailItem.ElementName = LanguageManager[FromTo.LockOrCKeyDeleted];
                            viewAuditTrailItem.ElementMarking = LanguageManager[FromTo.LockOrCKeyDeleted];
                        }
                    }
                }
                else if (auditTrailItem.IDCylinder != 0)
                {
                    Cylinder cylinder;

                    if (dictOpeningCylinders.TryGetValue(auditTrailItem.IDCylinder, out cylinder))
                    {
                        viewAuditTrailItem.ElementName = cylinder.Name;
                        viewAuditTrailItem.ElementMarking = cylinder.Marking;
                        viewAuditTrailItem.ElementAltMarking = cylinder.AltMarking;
                    }
                    else
                    {
                        // Cylinders also carry AltMarking, which is filled in all three cylinder
                        // cases, including the deleted one.
                        cylinder = cylinderService.GetCylinderByID(ProgramContext.Current.System.CurrentSystem.ID, auditTrailItem.IDCylinder);
                        
                        if(cylinder != null)
                        {
                            dictOpeningCylinders.Add(cylinder.ID, cylinder);

                            viewAuditTrailItem.ElementName = cylinder.Name;
                            viewAuditTrailItem.ElementMarking = cylinder.Marking;
                            viewAuditTrailItem.ElementAltMarking = cylinder.AltMarking;
                        }
                        else
                        {
                            viewAuditTrailItem.ElementName = LanguageManager[FromTo.LockOrCKeyDeleted];
                            viewAuditTrailItem.ElementMarking = LanguageManager[FromTo.LockOrCKeyDeleted];
                            viewAuditTrailItem.ElementAltMarking = LanguageManager[FromTo.LockOrCKeyDeleted];
                        }
                    }
                }
                else if (auditTrailItem.IDRemotePD != 0)
                {
                    RemotePD remotePD;

                    if (dictOpeningRemotePDs.TryGetValue(auditTrailItem.IDRemotePD, out remotePD))
                    {
                        viewAuditTrailItem.ElementName = remotePD.Name;
                        viewAuditTrailItem.ElementMarking = remotePD.Marking;
                    }
                    else
                    {
                        // Remote PDs follow the same lookup-or-deleted pattern but set no
                        // AltMarking.
                        remotePD = remotePDService.GetRemotePDByID(ProgramContext.Current.System.CurrentSystem.ID, auditTrailItem.IDRemotePD);
                    
                        if(remotePD != null)
                        {
                            dictOpeningRemotePDs.Add(remotePD.ID, remotePD);

                            viewAuditTrailItem.ElementName = remotePD.Name;
                            viewAuditTrailItem.ElementMarking = remotePD.Marking;
                        }
                        else
                        {
                            viewAuditTrailItem.ElementName = LanguageManager[FromTo.LockOrCKeyDeleted];
                            viewAuditTrailItem.ElementMarking = LanguageManager[FromTo.LockOrCKeyDeleted];
                        }
                    }
                }
                else
                {
                    // No referenced element: the row gets the deleted text even though no lookup
                    // was made.
                    viewAuditTrailItem.ElementName = LanguageManager[FromTo.LockOrCKeyDeleted];
                    viewAuditTrailItem.ElementMarking = LanguageManager[FromTo.LockOrCKeyDeleted];
                }

                //Additional data
                viewAuditTrailItem.KeyHolderCompleteName = "";

                //Additional information for authorization CKeys
                if (viewAuditTrailItem.ElementType == LanguageManager[FromTo.Level3CKey])
                {
                    // The check above compares ElementType with localized text, so it holds only
                    // when the conversion returned exactly that string; the item's CKey must then
                    // be non-null for this read.
                    if (auditTrailItem.CKey.Status == CKeyStatus.HandedOut)
                    {
                        // Reached only for handed-out keys; a missing user or person leaves the
                        // holder name empty.
                        User user = ServiceLocator.Current.GetService<IUsersService>().GetUserByID(ProgramContext.Current.System.CurrentSystem.ID, auditTrailItem.CKey.IDUser);

                        // If the user is not found, the holder name stays at the empty string set
                        // above.
                        if (user != null)
                        {
                            // The employee ID stored on the user selects the person whose full
                            // name is shown.
                            Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(ProgramContext.Current.System.CurrentSystem.ID, user.IDEmployee);

                            viewAuditTrailItem.KeyHolderCompleteName = new PersonUtils().GetPersonCompleteName(person);
                        }
                    }
                }

                //Additional information for electronic keys
                if (viewAuditTrailItem.ElementType == LanguageManager[FromTo.AAKeySoftware])
                {
                    // For electronic-key rows, the holder comes straight from IDKeyHolder on the
                    // key, with no user lookup in between.
                    if (auditTrailItem.ElectronicKey.Status == KeyStatus.HandedOut)
                    {
                        Person person = ServiceLocator.Current.GetService<IPersonsService>().GetPersonByID(ProgramContext.Current.System.CurrentSystem.ID, auditTrailItem.ElectronicKey.IDKeyHolder);

                        viewAuditTrailItem.KeyHolderCompleteName = new PersonUtils().GetPersonCompleteName(person);
                    }
                }

                // Time, command and result are copied for every row, whatever element type it has.
                viewAuditTrailItem.DateTime = auditTrailItem.DateTime;
                viewAuditTrailItem.Command = auditTrailConversions.CommandToString(auditTrailItem.Command);
                viewAuditTrailItem.CommandResult = auditTrailConversions.CommandResultToString(auditTrailItem.CommandResult);

                // Rows are appended in input order, so the list shows the records as the service
                // returned them.
                result.Add(viewAuditTrailItem);
            }

            return result;
        }
        private void InitializeColumns()
        {
            // Guards against reloading, so columns already set through the Columns setter are
            // kept.
            if (m_ColumnsDataModel == null)
            {
                // Columns are looked up by section, current system and logged-in user, so each
                // user gets their own layout.
                this.Columns = this.ColumnsActions.GetColumnsByUser(ColumnsSection.KeyAuditTrailList, ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
            }
        }

        private void InitializeViewProperties()
        {
            this.CloseVisible = true;
            this.IsResizable = true;
        }

        private void InitializeImportExportFunctionality()
        {
            // Bound by the view to show or hide import and export, following the licence.
            this.CanHandleImportExport = ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsImportExportLicensed();
        }
        #endregion initialization

        #region commands

        public ICommand CmdChangeColumns
        {
            get
            {
                return m_CmdChangeColumns;
            }
            set
            {
                m_CmdChangeColumns = value;
            }
        }

        /// <summary>
        /// Command to generate report
        /// </summary>
        public ICommand GenerateReportCommand
        {
            get
            {
                return m_cmdGenerateReport;
            }
            set
            {
                m_cmdGenerateReport = value;
            }
        }
        /// <summary>
        /// Command to export csv
        /// </summary>
        public ICommand ExportCsvCommand
        {
            get
            {
                return m_cmdExportCSV;
            }
            set
            {
                m_cmdExportCSV = value;
            }
        }

        private void InitializeCommands()
        {
            // Built from ViewID, which the base class must supply before DeferredConstructor runs.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            CmdChangeColumns = new ChangeColumnsCommand();
            // With no can-execute delegate passed, both commands are offered even when Items is
            // null or empty.
            GenerateReportCommand = new RelayCommand(GenerateKeyAuditTrailReport, null);
            ExportCsvCommand = new RelayCommand(ExportAuditTrailCSV, null);
        }

        private void GenerateKeyAuditTrailReport(object param)
        {
            // Hands over the live row collection and the key; the true argument is passed through
            // unchanged.
            ServiceLocator.Current.GetService<IReportManager>().GenerateKeyAuditTrailListReport(this.Items, this.ElectronicKey, true);
        }

        private void ExportAuditTrailCSV(object parameter)
        {
            // Exports the same rows and key that the report uses.
            ServiceLocator.Current.GetService<IElectronicKeyActions>().ExportAuditTrailCSV(this.Items, this.ElectronicKey);
        }

        #endregion commands
    }
}
