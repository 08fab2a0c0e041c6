/*
 * Shows one cylinder's audit trail as a list of display rows. DeferredConstructor builds the
 * commands and window flags first. GetParameters then reads the cylinder, picks side 1 or 2,
 * fetches that side's entries from the audit trail service and converts each one into a row with
 * element type, name, marking, key holder, date, command and result. The column layout is loaded
 * once, keyed by the current system and user. The license check decides CanHandleImportExport. The
 * report and CSV commands pass the loaded Items and Cylinder on to other services unchanged.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.Conversions;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Notifications;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.AuditTrail;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Notifications;
using ElvoTor.UIModel;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;



namespace ElvoTor.ViewModels.Views.AuditTrail;

public class ViewModelCylinderAuditTrailList : ViewModelBase
{

    #region private Fields

    /// <summary>
    /// Loaded by SetColumns only while still null, so a layout set through the Columns setter is
    /// kept.
    /// </summary>
    private ColumnsDataModel _columns;
    /// <summary>
    /// Backing field for ColumnsActions; filled on first use.
    /// </summary>
    private IColumnsActions _columnsActions;
    private bool _canHandleImportExport;

    #endregion private Fields

    #region public Constructors

    public ViewModelCylinderAuditTrailList()
        : base ()
    {
    }

    #endregion public Constructors

    #region public Methods

    /// <summary>
    /// Commands are built before GetParameters runs, so GenerateReportCommand and ExportCsvCommand
    /// exist even when loading fails. In that case Items stays unset.
    /// </summary>
    public override void DeferredConstructor()
    {
        ConstructCommands();

        SetBasicConfiguration();
        GetParameters();
        CheckLicenses();
    }                           

    public override void Dispose()
    {
        
    }

    #endregion public Methods

    #region private Properties

    private IColumnsActions ColumnsActions
    {
        get
        {
            // The service is resolved from the locator on first access and reused afterwards.
            if (_columnsActions is null)
            {
                _columnsActions = ServiceLocator.Current.GetService<IColumnsActions>();
            }

            return _columnsActions;
        }
    }

    #endregion private Properties

    #region public Properties

    /// <summary>
    /// Replaced as a whole by GetParameters. The private setter raises no notification, so
    /// GetParameters calls Changed(nameof(Items)) itself.
    /// </summary>
    public ObservableCollection<ViewAuditTrailCylinderItem> Items { get; private set; }
    public Cylinder Cylinder { get; set; }

    public ColumnsDataModel Columns
    {
        get
        {
            return _columns;
        }

        set
        {
            _columns = value;

            Changed(nameof(Columns));
        }
    }

    public bool CanHandleImportExport
    {
        get
        {
            return _canHandleImportExport;
        }

        set
        {
            _canHandleImportExport = value;

            Changed(nameof(CanHandleImportExport));
        }
    }
    
    #endregion public Properties

    #region private Methods    

    /// <summary>
    /// Any exception in this block shows one error dialog and leaves Items and Columns as they
    /// were. That includes a missing CylinderAuditTrailCylinderParameter or a null cylinder.
    /// </summary>
    private void GetParameters()
    {
        try
        {
            CylinderAuditTrailCylinderParameter parameterAuditTrail = ParameterManager.GetParameter<CylinderAuditTrailCylinderParameter>();
            Cylinder = parameterAuditTrail.Cylinder;

            // Side 1 is the default. When a CylinderSideSelectedParameter exists: ASide gives 1,
            // BSide gives 2, and BSide wins when both are set because it is checked second. When
            // neither is set, the side stays 1. Without that parameter, ME and _E cylinders use
            // side 2.
            byte side = 1;

            if (ParameterManager.ExistsParameter<CylinderSideSelectedParameter>())
            {
                var cylinderSideSelected = ParameterManager.GetParameter<CylinderSideSelectedParameter>();

                if (cylinderSideSelected.ASide)
                {
                    side = 1;
                }

                if (cylinderSideSelected.BSide)
                {
                    side = 2;
                }
            }
            else if (Cylinder.Type is CylinderType.ME or CylinderType._E)
            {
                side = 2;
            }

            // The side chosen above selects which half of the cylinder's audit trail the service
            // returns.
            ObservableCollection<CylinderAuditTrailItem> engineItems = ServiceLocator.Current.GetService<IAuditTrailCylindersService>()
                .GetAuditTrailByCylinder(Cylinder, side);

            Items = ConvertAuditTrailItems(engineItems);               

            SetColumns();

            // Raised after SetColumns, so the list binding refreshes once the column layout is
            // already in place.
            Changed(nameof(Items));
        }
        catch
        {
            // The catch has no exception filter and logs nothing. Only this localized message
            // reaches the user.
            MessageDialogManager.ShowError(LanguageManager[ElvoTorStrings.AuditTrail.ErrorLoadingAuditTrail]);
        }  
    }


    private void SetColumns()
    {
        if (_columns is null)
        {
            // Column visibility and order are stored per list section, system ID and authenticated
            // user ID.
            Columns = ColumnsActions.GetColumnsByUser(ColumnsSection.CylinderAuditTrailList,
                ProgramContext.Current.System.CurrentSystem.ID,
                ProgramContext.Current.Authentication.AuthenticatedUser.ID);
        }
    }

    private void SetBasicConfiguration()
    {
        CloseVisible = true;
        IsResizable = true;
    }

    /// <summary>
    /// Builds a new collection with one row per engine item, in the same order. Keys are cached per
    /// call by ID, so repeated entries for the same key hit the service once. Example: three
    /// entries for electronic key 7 cause one GetElectronicKeyByID call. A key that is not found is
    /// not cached, so every entry referencing it queries the service again.
    /// </summary>
    private ObservableCollection<ViewAuditTrailCylinderItem> ConvertAuditTrailItems(ObservableCollection<CylinderAuditTrailItem> engineItems)                                                                            
    {
        // These caches live only for this call and are not kept between loads.
        Dictionary<int, CKey> dictionaryCKeys = new();
        Dictionary<int, ElectronicKey> dictionaryElectronicKeys = new();
        AuditTrailConversions auditTrailConversions = new();
        ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
        IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
        IPersonsService personsService = ServiceLocator.Current.GetService<IPersonsService>();
        IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>();

        ObservableCollection<ViewAuditTrailCylinderItem> items = new();

        for (int i = 0, iLen = engineItems.Count; i < iLen; i++)
        {
            CylinderAuditTrailItem item = engineItems[i];
            // A nonzero IDCKey takes precedence over IDElectronicKey for both the type and the
            // name lookup. Example: IDCKey 0 and IDElectronicKey 7 gives the NormalKey type and a
            // lookup of electronic key 7.
            ViewAuditTrailCylinderItem viewItem = new ViewAuditTrailCylinderItem();

            //Set element type
            if (item.IDCKey != 0)
            {
                viewItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.Level3CKey);
            }
            else if (item.IDElectronicKey != 0)
            {
                viewItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.NormalKey);
            }
            else
            {
                viewItem.ElementType = auditTrailConversions.CLIQAPIFCodeAuditTrailElementType(CLIQAPIFCode.None);
            }

            //Set element
            if (item.IDCKey != 0)
            {
                // Cache hit: the name and marking come from the key loaded for an earlier entry.
                if (dictionaryCKeys.TryGetValue(item.IDCKey, out CKey cKey))
                {
                    viewItem.ElementName = cKey.Name;
                    viewItem.ElementMarking = cKey.Marking;
                }
                else
                {
                    cKey = cKeysService.GetCKeyByID(ProgramContext.Current.System.CurrentSystem.ID, item.IDCKey);

                    if (cKey is not null)
                    {
                        // Stored under the ID of the returned key, which the next TryGetValue for
                        // the same ID finds.
                        dictionaryCKeys.Add(cKey.ID, cKey);

                        viewItem.ElementName = cKey.Name;                        
                        viewItem.ElementMarking = cKey.Marking;
                    }
                    else
                    {
                        // Both the name and the marking show the same error text when the key
                        // cannot be loaded.
                        viewItem.ElementName = LanguageManager[ElvoTorStrings.AuditTrail.ErrorLoadingElement];                        
                        viewItem.ElementMarking = LanguageManager[ElvoTorStrings.AuditTrail.ErrorLoadingElement];
                    }
                }
            }
            else if (item.IDElectronicKey != 0)
            {
                if (dictionaryElectronicKeys.TryGetValue(item.IDElectronicKey, out ElectronicKey electronicKey))
                {
                    viewItem.ElementName = electronicKey.Name;
                    viewItem.ElementMarking = electronicKey.Marking;
                }
                else
                {
                    electronicKey = electronicKeysService.GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, item.IDElectronicKey);

                    if (electronicKey is not null)
                    {
                        dictionaryElectronicKeys.Add(electronicKey.ID, electronicKey);

                        viewItem.ElementName = electronicKey.Name;
                        viewItem.ElementMarking = electronicKey.Marking;
                    }
                    else
                    {
                        viewItem.ElementName = LanguageManager[ElvoTorStrings.AuditTrail.ErrorLoadingElement];                        
                        viewItem.ElementMarking = LanguageManager[ElvoTorStrings.AuditTrail.ErrorLoadingElement];
                    }
                }
            }
            else
            {
                // Neither key ID is set, so the element has no name to show.
                viewItem.ElementName = LanguageManager[ElvoTorStrings.AuditTrail.ErrorLoadingElement];                
                viewItem.ElementMarking = LanguageManager[ElvoTorStrings.AuditTrail.ErrorLoadingElement];
            }

            //Set key holder name
            viewItem.KeyHolderCompleteName = "";

            // The key holder is resolved only when the converted type text equals the localized
            // type name. A nonzero holder ID with no person found shows the no-relation text.
            // Otherwise the lookup result goes to GetPersonCompleteName, including when
            // IDKeyHolder is 0.
            if (viewItem.ElementType == LanguageManager[ElvoTorStrings.AuditTrail.ElectronicKeyType])
            {
                Person personQualification = ServiceLocator.Current.GetService<IPersonsService>()
                    .GetPersonByID(ProgramContext.Current.System.CurrentSystem.ID, item.IDKeyHolder);

                if (item.IDKeyHolder != 0 && personQualification is null)
                {
                    viewItem.KeyHolderCompleteName = LanguageManager[ElvoTorStrings.AuditTrail.PersonWithoutRelationName];
                }
                else
                {
                    viewItem.KeyHolderCompleteName = new PersonUtils().GetPersonCompleteName(personQualification);
                }

            }

            // Same key holder rule as above, applied to C-key entries.
            if (viewItem.ElementType == LanguageManager[ElvoTorStrings.AuditTrail.CKeyType])
            {
                
                Person person = ServiceLocator.Current.GetService<IPersonsService>()
                    .GetPersonByID(ProgramContext.Current.System.CurrentSystem.ID, item.IDKeyHolder);

                if (item.IDKeyHolder != 0 && person is null)
                {
                    viewItem.KeyHolderCompleteName = LanguageManager[ElvoTorStrings.AuditTrail.PersonWithoutRelationName];
                }
                else
                {
                    viewItem.KeyHolderCompleteName = new PersonUtils().GetPersonCompleteName(person);
                }
            }                      

            // The command and its result are turned into display text by AuditTrailConversions.
            viewItem.DateTime = item.DateTime;
            viewItem.Command = auditTrailConversions.CommandToString(item.Command);
            viewItem.CommandResult = auditTrailConversions.CommandResultToString(item.CommandResult);

            items.Add(viewItem);
        }

        return items;
    }

    private void CheckLicenses()
    {
        // Asks the license manager whether import/export is licensed; bindings are notified
        // through the setter.
        CanHandleImportExport = ServiceLocator.Current.GetService<Managers.License.Interfaces.ICLIQLicenseManager>().IsImportExportLicensed();
    }

    #endregion private Methods

    #region Commands

    #region private Methods

    private void ConstructCommands()
    {
        // Ties the close command to this view's ID.
        CloseViewCommandParams = new CloseViewCommandParams(ViewID);
        this.CmdChangeColumns = new ChangeColumnsCommand();
        GenerateReportCommand = new RelayCommand(GenerateReport);
        ExportCsvCommand = new RelayCommand(ExportCsv);
    }

    private void GenerateReport(object obj)
    {
        IReportManager reportManager = ServiceLocator.Current.GetService<IReportManager>();
        // Hands over the rows currently in Items, so the report matches what was loaded.
        reportManager.GenerateCylinderAuditTrailListReport(Items, Cylinder, true);
    }
    private void ExportCsv(object obj)
    {
        ICylinderActions cylinderActions = ServiceLocator.Current.GetService<ICylinderActions>();
        // Exports the loaded rows for this cylinder through the cylinder actions service.
        cylinderActions.ExportAuditTrailCSV(Items, Cylinder);
    }

    #endregion private Methods

    #region public Properties

    public ICommand CmdChangeColumns { get; set; }
    public ICommand GenerateReportCommand { get; set; }
    public ICommand ExportCsvCommand { get; set; }

    #endregion public Properties

    #endregion Commands

}
