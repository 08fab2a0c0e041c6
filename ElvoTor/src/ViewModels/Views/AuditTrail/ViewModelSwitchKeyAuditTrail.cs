/*
 * Turns the audit trail on or off on an electronic key. GetParameters takes the key and its C
 * options from SetupSwitchKeyAuditTrailParameter and seeds the toggle from them. Saving first
 * requires the key to be inserted on the key port and indirect authentication to succeed. It then
 * writes the modified options to the device, shows a success message, records a business log entry
 * and closes the view. A failed write logs the exception and keeps the view open.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Cylinders;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages;
using ElvoTor.Messages.AuditTrails;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Management;
using System.Windows;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.AuditTrail;

public class ViewModelSwitchKeyAuditTrail : ViewModelBase
{
    #region private Fields

    private bool _enableAuditTrail;
    /// <summary>
    /// The options object from the parameter. Save changes its AuditTrailEnabled and writes the
    /// whole object back.
    /// </summary>
    private CLIQAPICOptions _cOptions;

    #endregion private Fields

    #region public Constructors

    public ViewModelSwitchKeyAuditTrail()
        : base()
    {
    }

    #endregion public Constructors

    #region public Methods

    public override void DeferredConstructor()
    {
        GetParameters();
        SetBasicConfiguration();
        ConstructCommands();
    }

    public override void Dispose()
    {

    }
    #endregion public Methods

    #region public Properties     

    /// <summary>
    /// Seeded from _cOptions.AuditTrailEnabled; bound to the user's toggle.
    /// </summary>
    public bool EnableAuditTrail
    {
        get
        {
            return _enableAuditTrail;
        }

        set
        {
            _enableAuditTrail = value;

            Changed(nameof(EnableAuditTrail));

            OnPropertyChanged();
        }
    }

    public ElectronicKey ElectronicKey { get; set; }

    #endregion public Properties

    #region private Methods        

    private void OnPropertyChanged()
    {
        Changed(nameof(EnableAuditTrail));
    }

    private void SetBasicConfiguration()
    {
        CloseVisible = true;
    }

    private void GetParameters()
    {
        SetupSwitchKeyAuditTrailParameter parameter = ParameterManager.GetParameter<SetupSwitchKeyAuditTrailParameter>();
        ElectronicKey = parameter.ElectronicKey;
        // Kept so the save writes back every other option unchanged.
        _cOptions = parameter.COptions;
        EnableAuditTrail = _cOptions.AuditTrailEnabled;
    }

    /// <summary>
    /// Returns the result of the inserted-key check for this ElectronicKey on the key port.
    /// </summary>
    private bool LoadElectronicKeyCommand()
    {
        ICLIQAPIActions cliqApiActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

        if (!cliqApiActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, ElectronicKey, false))
        {
            return false;
        }

        return true;
    }


    #endregion private Methods

    #region Commands

    #region private Methods

    private void ConstructCommands()
    {
        CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
        SaveOptionsCommand = new RelayCommand(SaveOptionsCommandExecuted);
    }

    

    /// <summary>
    /// The steps run in a fixed order: key check, authentication, write. A failed check or
    /// authentication returns here, leaving the view open and the options untouched.
    /// </summary>
    private void SaveOptionsCommandExecuted(Object obj)
    {
        ICLIQAPI api = ServiceLocator.Current.GetService<ICLIQAPI>();

        IAuthenticationActions authenticationActions = ServiceLocator.Current.GetService<IAuthenticationActions>();

        if (!LoadElectronicKeyCommand())
        {
            return;
        }

        // Any result other than Authenticated ends the save.
        if (authenticationActions.AuthenticateIndirect(CLIQAPIPDPort.Key, true)
            != CLIQAPIIndirectAuthenticationResult.Authenticated)
        {
            return;
        }

        try
        {
            // Set before the write. If WriteCOptions throws, _cOptions keeps the new value and a
            // later save writes it again.
            _cOptions.AuditTrailEnabled = EnableAuditTrail;
            api.DeviceOptions.WriteCOptions(CLIQAPIPDPort.Key, _cOptions);
            MessageDialogManager.ShowInformation(LanguageManager[ElvoTorStrings.AuditTrailSwitch.SwitchElectronicKeyAuditTrailSuccessMessage]);
            // The log entry identifies the key by AA code, system number, F code, group and UID.
            LogManager.LogBusiness(new LogBusinessSwitchElectronicKeyAuditTrail(LogManager.GetCurrentUserInformation(),
            new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                   ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                   FCode.FromCLIQAPIFCode(ElectronicKey.CLIQFCode).ToLogBusiness(),
                                                   ElectronicKey.CLIQGroup,
                                                   ElectronicKey.CLIQUID),
            LogManagerStrings.AuditTrail.SwitchElectronicKeyAuditTrail));
            // Reached only after a successful write.
            CloseViewCommand.Execute(this.CloseViewCommandParams);
        }
        catch (Exception ex)
        {
            // The device error is logged and the user sees a generic message.
            LogManager.LogException(ex);
            MessageDialogManager.ShowError(LanguageManager[ElvoTorStrings.AuditTrailSwitch.SwitchElectronicKeyAuditTrailErrorMessage]);
        }

    }
    #endregion private Methods

    #region public Properties

    public ICommand SaveOptionsCommand { get; private set; }

    #endregion public Properties

    #endregion Commands
}
