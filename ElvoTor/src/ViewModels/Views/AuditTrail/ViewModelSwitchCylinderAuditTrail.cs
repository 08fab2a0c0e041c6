/*
 * Lets the user turn the audit trail on or off for each side of a cylinder. GetParameters seeds
 * both toggles from the cylinder's COptionsA and COptionsB. The text and visibility properties are
 * derived from the cylinder type and programmed modes. Saving writes nothing to the cylinder here.
 * When either toggle differs from the stored options, it sends a change message and leaves a
 * SwitchAuditTrailParameter for other code, then closes the view.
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

public class ViewModelSwitchCylinderAuditTrail : ViewModelBase
{
    #region private Fields

    /// <summary>
    /// The two toggles, for the A side and the B side.
    /// </summary>
    private bool _enableAuditTrail;
    private bool _enableAuditTrailB;

    #endregion private Fields

    #region public Constructors

    public ViewModelSwitchCylinderAuditTrail()
        : base()
    {
    }

    #endregion public Constructors

    #region public Methods

    public override void DeferredConstructor()
    {
        // Runs first because every other property reads Cylinder, which GetParameters assigns.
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
    /// Cylinders other than EE always get the plain A text. EE cylinders switch text depending on
    /// whether side A is in functional mode.
    /// </summary>
    public string EnableAuditTrailText
    {
        get
        {
            if(Cylinder.Type is not CylinderType.EE)
            {
                return LanguageManager[ElvoTorStrings.AuditTrailSwitch.EnableAuditTrailContentA];
            }

            if (ASideEnabled)
            {
                return LanguageManager[ElvoTorStrings.AuditTrailSwitch.EnableAuditTrailContentAA];
            }
            else
            {
                return LanguageManager[ElvoTorStrings.AuditTrailSwitch.EnableAuditTrailContentAB];
            }
        }
    }

    public string EnableAuditTrailTextB
    {
        get
        {
            if (BSideEnabled)
            {
                return LanguageManager[ElvoTorStrings.AuditTrailSwitch.EnableAuditTrailContentBA];
            }
            else
            {
                return LanguageManager[ElvoTorStrings.AuditTrailSwitch.EnableAuditTrailContentBB];
            }
        }
    }

    /// <summary>
    /// True only when side A is programmed in functional mode.
    /// </summary>
    public bool ASideEnabled
    {
        get
        {
            return Cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional;
        }
    }

    public bool BSideEnabled
    {
        get
        {
            return Cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional;
        }
    }

    /// <summary>
    /// EE shows both sides, _E and ME show only B, and every other type shows only A.
    /// </summary>
    public bool ASideVisible
    {
        get
        {
            return Cylinder.Type is not CylinderType._E and not CylinderType.ME;
        }
    }

    public bool BSideVisible
    {
        get
        {
            return Cylinder.Type is CylinderType.EE or CylinderType._E or CylinderType.ME;
        }
    }

    public bool EnableAuditTrail
    {
        get
        {
            return _enableAuditTrail;
        }

        set
        {
            // The setter raises Changed for this property and then OnPropertyChanged, which
            // notifies both toggles.
            _enableAuditTrail = value;

            Changed(nameof(EnableAuditTrail));

            OnPropertyChanged();
        }
    }

    public bool EnableAuditTrailB
    {
        get
        {
            return _enableAuditTrailB;
        }

        set
        {
            _enableAuditTrailB = value;

            Changed(nameof(EnableAuditTrailB));

            OnPropertyChanged();
        }
    }

    public Cylinder Cylinder { get; set; }

    #endregion public Properties

    #region private Methods        

    private void OnPropertyChanged()
    {
        // Notifies both toggles together, so bindings that combine the A and B values refresh as a
        // pair.
        Changed(nameof(EnableAuditTrail));
        Changed(nameof(EnableAuditTrailB));
    }

    private void SetBasicConfiguration()
    {
        CloseVisible = true;
    }

    private void GetParameters()
    {
        // The parameter is used without an existence check.
        SetupSwitchCylinderAuditTrailParameter parameter = ParameterManager.GetParameter<SetupSwitchCylinderAuditTrailParameter>();
        Cylinder = parameter.Cylinder;
        EnableAuditTrail = parameter.Cylinder.COptionsA.AuditTrailEnabled;
        EnableAuditTrailB = parameter.Cylinder.COptionsB.AuditTrailEnabled;
    }
    #endregion private Methods

    #region Commands

    #region private Methods

    private void ConstructCommands()
    {
        // Passes false along with the view ID when closing.
        CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
        SaveOptionsCommand = new RelayCommand(SaveOptionsCommandExecuted);
    }

    private void SaveOptionsCommandExecuted(Object obj)
    {
        // Nothing is sent when neither toggle moved from the cylinder's stored values. The message
        // carries only the A toggle, while the parameter carries both values and the cylinder.
        if (Cylinder.COptionsA.AuditTrailEnabled != EnableAuditTrail || Cylinder.COptionsB.AuditTrailEnabled != EnableAuditTrailB)
        {
            MessageManager.Send(new SwitchCylinderAuditTrailChangedMessage(EnableAuditTrail));
            ParameterManager.AddParameter(new SwitchAuditTrailParameter(EnableAuditTrail, EnableAuditTrailB, Cylinder));
        }
        
        // The view closes whether or not anything changed.
        CloseViewCommand.Execute(this.CloseViewCommandParams);        
    }
    #endregion private Methods

    #region public Properties

    public ICommand SaveOptionsCommand { get; private set; }

    #endregion public Properties

    #endregion Commands
}
