/*
 * Backs the context menu for one cylinder chosen in the cylinder list. DeferredConstructor does
 * the setup in a set order. It subscribes to audit-trail switch messages, reads the selected list
 * element to fill Cylinder and IsElectronic, builds the commands, and then looks up existing
 * reprogram jobs. The order matters because the handlers, the job lookup and the
 * AuditTrailActivated getter all read Cylinder, which is null until FetchParameters runs. Enabled
 * flags check user rights on each read. Handlers add their own rights and read-only checks before
 * passing the cylinder to the ICylinderActions service, and Dispose drops the message
 * subscription.
 */
using System.Windows.Input;
using ElvoTor.Utils;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.UserRights;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Messages.AuditTrails;
using ElvoTor.Parameters.ContextMenu;
using ElvoTor.ViewModels.Bases;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
            
namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// The constructor does nothing, so Cylinder and the commands stay null until
    /// DeferredConstructor has run.
    /// </summary>
    public class ViewModelContextMenuCylinder : ViewModelBase
    {
        #region Private Fields (Parameters)

        /// <summary>
        /// Set once in FetchParameters from CylinderUtils; it is the only input to
        /// CanExecuteReadAuditTrails.
        /// </summary>
        private bool _isElectronic;
        private Cylinder _cylinder;

        #endregion

        #region Private Fields (Services, Actions, ...)

        /// <summary>
        /// Starts true, but the AuditTrailActivated getter returns false for any cylinder whose
        /// CLIQGroupA is 65530 or more, whatever this field holds.
        /// </summary>
        private bool _auditTrailActivated = true;
        /// <summary>
        /// Once true, CanExecuteReprogram returns false, which disables the reprogram entry.
        /// </summary>
        private bool _reprogramJobCreated = false;
        /// <summary>
        /// The list element the menu was opened on; its UnderlyingCylinder becomes Cylinder.
        /// </summary>
        private CylinderListItemCylinderAdapter _cylinderListAdapter;

        #endregion

        #region Commands

        private ICommand _showCardCommand;
        private ICommand _readAuditTrailsCommand;
        private ICommand _reprogramCommand;
        private ICommand _copyAuthorisationsCommand;
        private ICommand _viewAuditTrailCommand;
        private ICommand _viewEventLogsCommand;
        private ICommand _viewAccessReportCommand;
        private ICommand _markAsLostCommand;
        private ICommand _markAsBrokenCommand;
        private ICommand _returnToSystemCommand;
        
        private ICommand _switchAuditTrailCommand;
        private ICommand _upgradeFirmwareCommand;

        #endregion

        #region Constructors

        public ViewModelContextMenuCylinder()
        {
            
        }

        #endregion

        #region Deferred Constructor

        public override void DeferredConstructor()
        {
            SubscribeMessages();
            // Must come before CheckReprogramJobExists, which reads Cylinder.Type, IDSystem and ID
            // directly.
            FetchParameters();
            InitializeCommands();
            
            // Runs last so the job lookup uses the fetched Cylinder, and ReprogramJobCreated is
            // set before the reprogram command is first queried.
            CheckReprogramJobExists();
        }

        #endregion

        #region Dispose

        public override void Dispose()
        {
            // Removes the handler added in SubscribeMessages so switch messages no longer reach
            // this instance.
            UnsubscribeMessages();
        }

        #endregion

        #region Public Properties (Parameters)

        public bool IsElectronic
        {
            get { return _isElectronic; }
            set { _isElectronic = value; }
        }

        public Cylinder Cylinder
        {
            get { return _cylinder; }
            set { _cylinder = value; }
        }

        #endregion

        #region Public Properties (Listeners)

        /// <summary>
        /// Each enabled flag asks the user-rights actions again on every read and passes false. The
        /// matching command handlers pass true. Nothing is cached, so a change in rights shows up
        /// on the next read.
        /// </summary>
        public bool CylinderReprogramEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ReprogramCylinder, false);
            }
        }

        public bool CylinderLostEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CylinderLost, false);
            }
        }

        public bool CylinderBrokenEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CylinderBroken, false);
            }
        }

        public bool CylinderViewAuditTrailEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CylinderAuditTrail, false);
            }
        }
        
        public bool CylinderEventsEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CylinderEvent, false);
            }
        }

        public bool PrintCylinderReportEnabled
        {
            get
            {
                return ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.PrintCylinderReport, false);
            }
        }
        
        #endregion

        #region Public Properties (Shared Properties)

        /// <summary>
        /// The getter reads Cylinder, so it throws if used before FetchParameters. Example: with
        /// CLIQGroupA 65530 it returns false even when the field is true; with 65529 it returns the
        /// field.
        /// </summary>
        public bool AuditTrailActivated
        {
            get
            {
                if (Cylinder.CLIQGroupA >= 65530)
                    return false;

                return _auditTrailActivated;
            }
            set 
            { 
                _auditTrailActivated = value;

                // Raises the change notification under a key taken from the global string table,
                // so bindings refresh after FetchParameters or a switch message.
                Changed(Globals.Array._769(75318));
            }
        }


        /// <summary>
        /// Uses the same 65530 bound as AuditTrailActivated, so a cylinder at or above it reads
        /// false for both.
        /// </summary>
        public bool IsNotFreeOutputCylinder
        {
            get
            {
                return (Cylinder.CLIQGroupA < 65530);
            }
        }

        /// <summary>
        /// Written by CheckReprogramJobExists and OnReprogram, and read by CanExecuteReprogram.
        /// </summary>
        public bool ReprogramJobCreated
        {
            get { return _reprogramJobCreated; }
            set { _reprogramJobCreated = value; }
        }

        public CylinderListItemCylinderAdapter CylinderListAdapter
        {
            get { return _cylinderListAdapter; }
            set { _cylinderListAdapter = value; }
        }

        #endregion

        #region Private Methods (Utils)

        /// <summary>
        /// Looks up reprogram jobs with reason Reprogramming and index 0 for the cylinder's access
        /// side. For a Both cylinder the flag is set to true only when jobs exist on side A and on
        /// side B; finding one side alone leaves the flag unchanged. For a single-side cylinder the
        /// flag follows whether that side's job exists. The method also makes the close button
        /// visible.
        /// </summary>
        private void CheckReprogramJobExists()
        {
            CloseVisible = true;
            
            if (GetLockchartAccessSide() == LockchartAccessSide.Both)
            {
                // The side B lookup runs only after a side A job has been found.
                if (ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(Cylinder.IDSystem, Cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.A) != null)
                {
                    if (ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(Cylinder.IDSystem, Cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.B) != null)
                    {
                        ReprogramJobCreated = true;
                    }
                }
            }
            else
            {
                if (ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(Cylinder.IDSystem, Cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, GetLockchartAccessSide()) != null)
                {
                    ReprogramJobCreated = true;
                }
                else
                {
                    ReprogramJobCreated = false;
                }
            }
        }
        
        #endregion
        
        #region Messageing

        private void SubscribeMessages()
        {
            MessageManager.Subscribe<SwitchCylinderAuditTrailChangedMessage>(OnSwitchCylinderAuditTrailChanged, false);            
        }

        private void UnsubscribeMessages()
        {
            MessageManager.Unsubscribe<SwitchCylinderAuditTrailChangedMessage>(OnSwitchCylinderAuditTrailChanged);
        }

        /// <summary>
        /// Goes through the property setter so the change notification fires. For cylinders with
        /// CLIQGroupA of 65530 or more, the getter still reports false.
        /// </summary>
        private void OnSwitchCylinderAuditTrailChanged(SwitchCylinderAuditTrailChangedMessage message)
        {
            AuditTrailActivated = message.Activated;
        }

        #endregion
        
        #region Public Properties (Commands)

        public ICommand ShowCardCommand
        {
            get { return _showCardCommand; }
            set { _showCardCommand = value; }
        }

        public ICommand ReadAuditTrailsCommand
        {
            get { return _readAuditTrailsCommand; }
            set { _readAuditTrailsCommand = value; }
        }

        public ICommand ReprogramCommand
        {
            get { return _reprogramCommand; }
            set { _reprogramCommand = value; }
        }

        public ICommand CopyAuthorizationsCommand
        {
            get { return _copyAuthorisationsCommand; }
            set { _copyAuthorisationsCommand = value; }
        }

        public ICommand ViewAuditTrailCommand
        {
            get { return _viewAuditTrailCommand; }
            set { _viewAuditTrailCommand = value; }
        }

        public ICommand ViewEventLogsCommand
        {
            get { return _viewEventLogsCommand; }
            set { _viewEventLogsCommand = value; }
        }

        public ICommand ViewAccessReportCommand
        {
            get { return _viewAccessReportCommand; }
            set { _viewAccessReportCommand = value; }
        }

        /// <summary>
        /// These five commands have private setters, so only this class can assign them; the
        /// commands above can also be replaced from outside.
        /// </summary>
        public ICommand MarkAsLostCommand
        {
            get { return _markAsLostCommand; }
            private set { _markAsLostCommand = value; }
        }

        public ICommand MarkAsBrokenCommand
        {
            get { return _markAsBrokenCommand; }
            private set { _markAsBrokenCommand = value; }
        }

        public ICommand ReturnToSystemCommand
        {
            get { return _returnToSystemCommand; }
            private set { _returnToSystemCommand = value; }
        }

        public ICommand SwitchAuditTrailCommand
        {
            get { return _switchAuditTrailCommand; }
            private set { _switchAuditTrailCommand = value; }
        }

        public ICommand UpgradeFirmwareCommand
        {
            get { return _upgradeFirmwareCommand; }
            private set { _upgradeFirmwareCommand = value; }
        }

        #endregion

        #region Initialization

        private void InitializeCommands()
        {
            // Binds the close parameters to this view's ViewID.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            
            // Unlike the others, this is a dedicated command type rather than a RelayCommand
            // around a method of this class.
            ShowCardCommand = new ShowCardCommand();

            // Only this command and the reprogram command get a can-execute predicate; the other
            // relay commands are built without one.
            ReadAuditTrailsCommand = new RelayCommand(p => OnReadAuditTrails(p), p => CanExecuteReadAuditTrails(p));

            ReprogramCommand = new RelayCommand(p => OnReprogram(p), p => CanExecuteReprogram(p));

            CopyAuthorizationsCommand = new RelayCommand(p => OnCopyAuthorizations(p));

            ViewAuditTrailCommand = new RelayCommand(p => OnViewAuditTrail(p));

            ViewEventLogsCommand = new RelayCommand(p => OnViewEventLogs(p));

            ViewAccessReportCommand = new RelayCommand(p => OnViewAccessReport(p));

            MarkAsLostCommand = new RelayCommand(p => OnMarkAsLost(p));

            MarkAsBrokenCommand = new RelayCommand(p => OnMarkAsBroken(p));

            ReturnToSystemCommand = new RelayCommand(p => OnReturnToSystem(p));
            
            SwitchAuditTrailCommand = new RelayCommand(p => OnSwitchAuditTrail(p));
            
            UpgradeFirmwareCommand = new RelayCommand(p => OnUpgradeFirmware(p));
        }

        private void OnUpgradeFirmware(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }
        }

        /// <summary>
        /// Passes the cylinder straight to the actions service, with no rights or read-only check
        /// here.
        /// </summary>
        private void OnSwitchAuditTrail(object obj)
        {
            ServiceLocator.Current.GetService<ICylinderActions>().ShowSwitchAuditTrailCard(Cylinder);
        }

        /// <summary>
        /// Returns IsElectronic, which FetchParameters sets through CylinderUtils.
        /// </summary>
        private bool CanExecuteReadAuditTrails(object obj)
        {
            if (!IsElectronic)
                return false;

            return true;
        }

        private void OnReadAuditTrails(object obj)
        {
            // Checks again inside the handler, so a direct Execute call for a non-electronic
            // cylinder does nothing.
            if (!CanExecuteReadAuditTrails(obj))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<ICylinderActions>().ReadAuditTrail(Cylinder);
        }

        /// <summary>
        /// Returns false once ReprogramJobCreated is set by the lookup in DeferredConstructor or
        /// after a reprogram.
        /// </summary>
        private bool CanExecuteReprogram(object obj)
        {
            if (ReprogramJobCreated)
                return false;

            return true;
        }

        /// <summary>
        /// Maps the cylinder type to the lockchart side that reprogram jobs are stored under. ME
        /// and _E give B, EM and E_ give A, and EE gives Both. Any other type keeps the starting
        /// value A.
        /// </summary>
        private LockchartAccessSide GetLockchartAccessSide()
        {
            var result = LockchartAccessSide.A;

            switch (Cylinder.Type)
            {
                case CylinderType.ME:
                case CylinderType._E:
                    result = LockchartAccessSide.B;
                    break;
                case CylinderType.EM:
                case CylinderType.E_:
                    result = LockchartAccessSide.A;
                    break;
                case CylinderType.EE:
                    result = LockchartAccessSide.Both;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Checks the right with true, then read-only mode, and only then asks the actions service
        /// to reprogram. The flag is then recomputed from the job service with the same rules as
        /// CheckReprogramJobExists. So a Both cylinder is flagged only when sides A and B both have
        /// jobs.
        /// </summary>
        private void OnReprogram(object obj)
        {
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.ReprogramCylinder, true))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            var createdJob = ServiceLocator.Current.GetService<ICylinderActions>().ReprogramCylinder(Cylinder);

            if (GetLockchartAccessSide() == LockchartAccessSide.Both)
            {
                if (ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(Cylinder.IDSystem, Cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.A) != null)
                {
                    if (ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(Cylinder.IDSystem, Cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.B) != null)
                    {
                        ReprogramJobCreated = true;
                    }
                }
            }
            else
            {
                if (ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(Cylinder.IDSystem, Cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, GetLockchartAccessSide()) != null)
                {
                    ReprogramJobCreated = true;
                }
                else
                {
                    ReprogramJobCreated = false;
                }
            }
        }

        private void OnCopyAuthorizations(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<ICylinderActions>().CopyCylinderAuthorizations(Cylinder);
        }

        /// <summary>
        /// In read-only mode only a Support login gets through; any other login sees the read-only
        /// dialog. This handler makes no rights check of its own.
        /// </summary>
        private void OnViewAuditTrail(object obj)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                if (ProgramContext.Current.LoginMode != Types.Login.LoginMode.Support)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }
            }

            ServiceLocator.Current.GetService<ICylinderActions>().ViewAuditTrail(Cylinder);
        }

        private void OnViewEventLogs(object obj)
        {
            // The rights check comes first, so a user without the right is stopped there even in
            // read-only mode. Support logins may still open event logs in read-only mode.
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CylinderEvent, true))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                if (ProgramContext.Current.LoginMode != Types.Login.LoginMode.Support)
                {
                    MessageDialogManager.ShowReadOnlyMode();
                    return;
                }
            }

            ServiceLocator.Current.GetService<ICylinderActions>().ShowEventLogsCard(Cylinder);
        }

        /// <summary>
        /// Runs in every mode, with no read-only or rights check.
        /// </summary>
        private void OnViewAccessReport(object obj)
        {
            ServiceLocator.Current.GetService<ICylinderActions>().ShowCylinderAccessKeyListReport(Cylinder);
        }

        private void OnMarkAsLost(object obj)
        {
            // Same guard order as OnReprogram: the right is checked with true, then read-only mode
            // blocks the action.
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CylinderLost, true))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<ICylinderActions>().MarkAsLost(Cylinder);
        }

        private void OnMarkAsBroken(object obj)
        {
            // Guarded like OnMarkAsLost, but with the CylinderBroken right.
            if (!ServiceLocator.Current.GetService<IUserRightsActions>().CheckEditUserRight(UserRightItemType.CylinderBroken, true))
                return;

            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<ICylinderActions>().MarkAsBroken(Cylinder);
        }

        private void OnReturnToSystem(object obj)
        {
            // Read-only mode is the only block here; this handler makes no rights check.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            ServiceLocator.Current.GetService<ICylinderActions>().ReturnToSystem(Cylinder);
        }

        #endregion

        #region Private Methods (Commands Executions)

        /// <summary>
        /// Master keys pass at once. Otherwise the cylinder's AccessesIndex and side are looked up
        /// in the authenticated CKey access table. CKeyOFF returns false and shows a
        /// language-manager message unless silent is true. Any other access type returns true.
        /// </summary>
        bool CheckCKeyAccess(CKey ckey, Cylinder cylinder, LockchartAccessSide side, bool silent)
        {
            if (ckey.Type == ElvoTor.Types.CKeys.CKeyType.Master)
                return true;

            if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, side) == ElvoTor.Types.Accesses.AccessType.CKeyOFF)
            {
                if (!silent)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Globals.Array._769(75357)]);
                }

                return false;
            }

            return true;
        }
        
        private void FetchParameters()
        {            
            // Expects the parameter's Element to be a CylinderListItemCylinderAdapter. Any other
            // element type makes the cast throw. A null element passes the cast but throws when
            // UnderlyingCylinder is read.
            ShowContextMenuParameter showContextMenuParam = ParameterManager.GetParameter<ShowContextMenuParameter>();
            
            CylinderListAdapter = (CylinderListItemCylinderAdapter)showContextMenuParam.Element;

            Cylinder = CylinderListAdapter.UnderlyingCylinder;

            // Computed once here; IsElectronic is not refreshed if the cylinder changes later.
            IsElectronic = new CylinderUtils().IsElectronic(Cylinder);

            // Resets the flag to true through the setter, which also raises the change
            // notification for this property.
            AuditTrailActivated = true;
        }
#endregion
    }
}
