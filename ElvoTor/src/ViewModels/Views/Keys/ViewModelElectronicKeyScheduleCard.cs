/*
 * Edits an electronic key's schedule and writes it either to a key inserted in the programming
 * port or, under a remote license when the key is not inserted, as controller jobs.
 * AssignParameterValues clones the key into ElectronicKey, so edits never touch
 * OriginalElectronicKey, and feeds the schedule fragment. The update command copies the fragment's
 * active tab into the clone, validates it, then takes one of two paths. The remote path creates or
 * resets jobs and sends them. The local path shows a progress view that runs c_CurrentOperation
 * (read sizes, program schedule, authenticate and set time) and reports success through
 * mScheduleSent. Only after either path succeeds is the clone copied into the original and
 * persisted; Dispose removes the validation cases the update command adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Commands.Updates;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.DataModel.Validators;
using ElvoTor.Fragments.Schedule;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Parameters.Keys;
using ElvoTor.Parameters.KeySchedules;
using ElvoTor.Parameters.ScheduleTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.Validations;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.KeySchedules;
using ElvoTor.Utils.Lockchart;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Fragments.Schedule;
using ElvoTor.Managers.License.Interfaces;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Card view model; DeferredConstructor must run before the commands are used, since they read
    /// ElectronicKey and the fragment it sets up.
    /// </summary>
    public class ViewModelElectronicKeyScheduleCard : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Created on first access through FragmentKeySchedule and disposed in Dispose.
        /// </summary>
        private FragmentSchedule mFragmentKeySchedule;
        private IProgressViewActions mProgressViewActions;
        /// <summary>
        /// Set to false at the start of c_CurrentOperation and to true only after all three device
        /// steps succeed; the update command reads it immediately after the ShowProgressView call.
        /// </summary>
        private bool mScheduleSent;

        /// <summary>
        /// Working copy that the card edits; it is validated and written to the device before being
        /// copied back.
        /// </summary>
        private ElectronicKey mElectronicKey;
        /// <summary>
        /// Key held by the list adapter; overwritten through AssignEntity only after a successful
        /// local or remote update.
        /// </summary>
        private ElectronicKey mOriginalElectronicKey;

        private KeyListItemElectronicKeyAdapter mKeyListItemElectronicKeyAdapter;

        private ICommand mSaveTemplateCommand;
        private ICommand mLoadTemplateCommand;
        private ICommand mUpdateElectronicKeyCommand;
        private ICommand mAddAdvancedSlotCommand;
        private ICommand mDeleteAdvancedSlotCommand;

        /// <summary>
        /// Resolved from the service locator on first use through CLIQAPIActions.
        /// </summary>
        private ICLIQAPIActions mCLIQAPIActions;

        #endregion

        #region Constructor

        /// <summary>
        /// Create a new instance of ViewModelElectronicKeyScheduleCard
        /// </summary>
        public ViewModelElectronicKeyScheduleCard()
        {

        }

        #endregion

        #region Override methods

        /// <summary>
        /// Deferred constructor
        /// </summary>
        public override void DeferredConstructor()
        {
            // AssignParameterValues comes first because the update command's CanExecute reads
            // ElectronicKey, which is set there.
            AssignParameterValues();
            SetupCommands();
            SetupViewParameters();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // Reading FragmentKeySchedule here creates the fragment if it was never accessed, so
            // Dispose always disposes a fragment instance.
            FragmentKeySchedule.Dispose();

            //Remove validation cases
            ProgramContext.Current.Validation.SpecialValidationCases.RemoveCaseType(SpecialValidationCaseType.KeyStandardSchedule);
            // Both case types are removed whichever one the update command added, because the
            // standard and advanced branches each add a different one and either may have run.
            ProgramContext.Current.Validation.SpecialValidationCases.RemoveCaseType(SpecialValidationCaseType.KeyAdvancedSchedule);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Electronic key data part
        /// </summary>
        public ElectronicKey ElectronicKey
        {
            get => mElectronicKey;
            set => mElectronicKey = value;
        }

        /// <summary>
        /// Original electronic key data part
        /// </summary>
        public ElectronicKey OriginalElectronicKey
        {
            get => mOriginalElectronicKey;
            set => mOriginalElectronicKey = value;
        }

        /// <summary>
        /// Adapter wrapping the electronic key data element
        /// </summary>
        public KeyListItemElectronicKeyAdapter KeyListItemElectronicKeyAdapter
        {
            get => mKeyListItemElectronicKeyAdapter;
            set => mKeyListItemElectronicKeyAdapter = value;
        }

        /// <summary>
        /// Fragment used to show the key schedule
        /// </summary>
        public FragmentSchedule FragmentKeySchedule
        {
            get
            {
                // Lazy creation; every caller in this class casts the fragment's DataContext to
                // ViewModelFragmentSchedule, so that cast relies on the fragment this line
                // creates.
                if (mFragmentKeySchedule == null)
                    mFragmentKeySchedule = new FragmentSchedule(FragmentIDs.FragmentKeySchedule);

                return mFragmentKeySchedule;
            }
        }

        /// <summary>
        /// Get progress view actions
        /// </summary>
        private IProgressViewActions ProgressViewActions
        {
            get
            {
                if (mProgressViewActions == null)
                    mProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

                return mProgressViewActions;
            }
        }

        /// <summary>
        /// CLIQ API actions
        /// </summary>
        private ICLIQAPIActions CLIQAPIActions
        {
            get
            {
                if (mCLIQAPIActions == null)
                    mCLIQAPIActions = ServiceLocator.Current.GetService<ICLIQAPIActions>();

                return mCLIQAPIActions;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assign the parameter values
        /// </summary>
        private void AssignParameterValues()
        {
            // Get the parameter
            ShowKeyScheduleCardParameter parameter = ParameterManager.GetParameter<ShowKeyScheduleCardParameter>();

            // Store the electronic key
            KeyListItemElectronicKeyAdapter = parameter.KeyListItemElectronicKeyAdapter;
            // The adapter's key becomes the original; edits are kept off it until the schedule is
            // written.
            OriginalElectronicKey = KeyListItemElectronicKeyAdapter.UnderlyingElectronicKey;
            // Later steps edit and validate this clone, and the schedule fragment is also set up
            // from its ScheduleMode and ScheduleData.
            ElectronicKey = OriginalElectronicKey.CloneEntity();

            // Check the firmware version of the key
            ServiceLocator.Current.GetService<IFirmwareActions>().UpdateFirmwareVersionIfNeeded(OriginalElectronicKey);

            // Whether the fragment offers the advanced schedule is decided from the original key's
            // ASIC and firmware versions, read after the firmware check call above; the result
            // goes into the SetupKeyScheduleParameter consumed by the fragment's SetupParameter.
            bool supportsAdvancedSchedule = new CLIQFirmwareUtils().SupportsAdvancedSchedule(OriginalElectronicKey.ASICVersion, OriginalElectronicKey.FirmwareVersion);

            // Setup the schedule fragment
            ParameterManager.AddParameter(new SetupKeyScheduleParameter(KeyScheduleDesignMode.Edit, supportsAdvancedSchedule, ElectronicKey.ScheduleMode, ElectronicKey.ScheduleData));
            (FragmentKeySchedule.DataContext as ViewModelFragmentSchedule).SetupParameter();
        }

        /// <summary>
        /// Setup view parameters
        /// </summary>
        private void SetupViewParameters()
        {
            // Close command always visible
            CloseVisible = true;
        }

        /// <summary>
        /// Read key sizes
        /// </summary>
        /// <returns>The read information or NULL if was not possible to retrieve</returns>
        private CLIQAPIReadKeyListSizes ReadKeySizes()
        {
            // Check if the electronic key has been inserted
            if (CLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, ElectronicKey, silentMode: true) == false)
                return null;

            // Returns null both when the key is not inserted (silent check, so no dialog) and when
            // reading fails (logged and shown as a dialog); c_CurrentOperation stops on null.
            try
            {
                // The ScheduleMaxSize in this result becomes the slot limit passed to
                // ProgramKeySchedule.
                return ServiceLocator.Current.GetService<ICLIQAPI>().Information.ReadKeyListSizes(CLIQAPIPDPort.Key);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[MessageDialogStringID.ErrorReadingKey]);
                return null;
            }
        }

        /// <summary>
        /// Authenticate with the ASIC
        /// </summary>
        /// <returns>True if success, false if not</returns>
        private bool AuthenticateWithASIC()
        {
            // Check if the electronic key has been inserted
            if (CLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, ElectronicKey, silentMode: true) == false)
                return false;

            // Runs after ProgramKeySchedule in c_CurrentOperation and authenticates again before
            // writing the clock; returns false, with no dialog, if indirect authentication does
            // not report Authenticated.
            try
            {
                // Authenticate with the ASIC
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateIndirect(CLIQAPIPDPort.Key) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                    return false;

                // Check the firmware version of the key
                ServiceLocator.Current.GetService<IFirmwareActions>().UpdateFirmwareVersionIfNeeded(ElectronicKey);
                // Update the progressview
                ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ProgramKeySchedule, true, true);
                // Switches the progress view from the slot counter used by ProgramKeySchedule to a
                // plain text message while the time is written.
                ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ProgramKeySchedule, LanguageManager[MessageDialogStringID.ProgrammingKeyScheduleTime]);
                // Program the time and date
                ServiceLocator.Current.GetService<ICLIQAPI>().Time.SetTime(CLIQAPIPDPort.Key, DateTime.Now);


                // True only when authentication succeeded and SetTime wrote the host's local
                // DateTime.Now without throwing; any exception is logged, shown as a programming
                // error and yields false.
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[MessageDialogStringID.ErrorProgrammingSchedule]);
                return false;
            }
        }

        /// <summary>
        /// Program key schedule
        /// </summary>
        /// <param name="maxScheduleSlots">Maximum number of schedule slots</param>
        /// <returns>True if success, false if not</returns>
        private bool ProgramKeySchedule(ushort maxScheduleSlots)
        {
            // Check if the electronic key has been inserted
            if (CLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, ElectronicKey, silentMode: true) == false)
                return false;

            // Checks the key is inserted and authenticates first; with either check failing, the
            // method returns false without touching the device schedule.
            try
            {
                // Authenticate with the ASIC
                if (ServiceLocator.Current.GetService<IAuthenticationActions>().AuthenticateIndirect(CLIQAPIPDPort.Key) != CLIQAPIIndirectAuthenticationResult.Authenticated)
                    return false;

                // Set the key max schedule size
                if (maxScheduleSlots != ElectronicKey.ScheduleMaxSize)
                    ElectronicKey.ScheduleMaxSize = maxScheduleSlots;

                // Get the CLIQ API
                ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

                // Defaults to Standard; only an active advanced tab switches it.
                var mode = KeyScheduleMode.Standard;
                // The fragment's tab state is read synchronously through the application
                // dispatcher, so the view model property is accessed on the UI thread whichever
                // thread calls this method.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if ((FragmentKeySchedule.DataContext as ViewModelFragmentSchedule).AdvancedTabActive)
                        mode = KeyScheduleMode.Advanced;
                });

                KeyAdvancedSchedule keyAdvancedSchedule = null;
                KeyStandardSchedule keyStandardSchedule = null;

                // The cast of ScheduleData below must match the tab read above: a standard tab
                // expects KeyStandardSchedule, an advanced tab KeyAdvancedSchedule. A mismatch
                // throws and ends in the catch at the bottom with an error dialog.
                var cliqFirmwareUtils = new CLIQFirmwareUtils();

                //Determine the program mode
                if (mode == KeyScheduleMode.Standard)
                {
                    // On firmware that supports advanced schedules, a standard schedule is not
                    // written as such but converted into advanced slots, so it goes through the
                    // slot loops below.
                    Boolean keySupportsAdvancedSchedules = cliqFirmwareUtils.SupportsAdvancedSchedule(ElectronicKey.ASICVersion, ElectronicKey.FirmwareVersion);

                    KeyStandardSchedule electroKeyKeyStandardSchedule = (KeyStandardSchedule)ElectronicKey.ScheduleData;

                    if (keySupportsAdvancedSchedules)
                    {
                        keyAdvancedSchedule = new KeyScheduleUtils().SimulateKeyStandardScheduleForKeyAdvancedSchedule(electroKeyKeyStandardSchedule);
                    }

                    else
                    {
                        // Only keys without advanced support get a standard schedule write;
                        // exactly one of the two locals is non-null after this block.
                        keyStandardSchedule = (KeyStandardSchedule)ElectronicKey.ScheduleData;
                    }
                }
                //Advanced schedule
                else
                {
                    keyAdvancedSchedule = (KeyAdvancedSchedule)ElectronicKey.ScheduleData;
                }

                //Program advanced schedule
                if (keyAdvancedSchedule != null)
                {
                    // Number of slots the schedule holds before any limit is applied.
                    int totalSlotsUsed = keyAdvancedSchedule.Slots.Count;

                    // The question and the clamp apply only in Advanced mode; a schedule converted
                    // from a standard one is written with its full slot count.
                    if (mode == KeyScheduleMode.Advanced)
                    {
                        if (totalSlotsUsed > maxScheduleSlots)
                        {
                            if (MessageDialogManager.ShowQuestion_No_Yes(string.Format(LanguageManager[MessageDialogStringID.ProgrammingKeyScheduleMoreInformationThanSupported], totalSlotsUsed, maxScheduleSlots)) == MessageDialogButtonType.No)
                                return false;
                        }

                        // Example: 12 slots and a key limit of 8; answering Yes gives 8, so slots
                        // 9 to 12 are not written. Answering No returns false and leaves the key's
                        // slots untouched.
                        totalSlotsUsed = Math.Min(totalSlotsUsed, maxScheduleSlots);
                    }


                    // Counts both written and cleared slots, so the progress bar always ends at
                    // maxScheduleSlots.
                    int slotsProgrammed = 0;

                    ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ProgramKeySchedule, true, false);
                    // The bar range is 0 to maxScheduleSlots, not the used count, because the
                    // clearing loop below also advances it.
                    ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ProgramKeySchedule, string.Format(LanguageManager[MessageDialogStringID.ProgrammingKeyScheduleSlotsProgress], slotsProgrammed, maxScheduleSlots), 0, maxScheduleSlots, 0);

                    //Program each slot
                    for (int i = 0; i < totalSlotsUsed; i++)
                    {
                        slotsProgrammed++;
                        ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ProgramKeySchedule, string.Format(LanguageManager[MessageDialogStringID.ProgrammingKeyScheduleSlotsProgress], slotsProgrammed, maxScheduleSlots), 0, maxScheduleSlots, slotsProgrammed);

                        KeyAdvancedScheduleSlot currentSlot = keyAdvancedSchedule.Slots[i];

                        // Device slot numbers start at 1, so list index i is written to slot i +
                        // 1.
                        cliqAPI.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, currentSlot, (byte)(i + 1));
                    }

                    //Delete not used schedules
                    var keyScheduleUtils = new KeyScheduleUtils();

                    // Slots from the used count up to the key's limit are overwritten with a null
                    // slot so entries left from an earlier, longer schedule are cleared. Example:
                    // 5 used, limit 8, so slots 1 to 5 are written and 6 to 8 cleared.
                    for (int i = totalSlotsUsed; i < maxScheduleSlots; i++)
                    {
                        slotsProgrammed++;
                        ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ProgramKeySchedule, string.Format(LanguageManager[MessageDialogStringID.ProgrammingKeyScheduleSlotsProgress], slotsProgrammed, maxScheduleSlots), 0, maxScheduleSlots, slotsProgrammed);

                        KeyAdvancedScheduleSlot keyAdvancedScheduleSlotToDelete = keyScheduleUtils.CreateNullKeyAdvancedScheduleSlot();

                        cliqAPI.Time.SetKeyAdvancedScheduleSlot(CLIQAPIPDPort.Key, keyAdvancedScheduleSlotToDelete, (byte)(i + 1));
                    }
                }

                // Program standard schedule
                else
                {
                    ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ProgramKeySchedule, true, true);

                    // Whole standard schedule in one call; the progress bar mode set just above
                    // replaces the slot counter.
                    cliqAPI.Time.SetKeyStandardSchedule(CLIQAPIPDPort.Key, keyStandardSchedule);
                }

                // Reached only if every device call succeeded; the caller then proceeds to
                // AuthenticateWithASIC.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a schedule type that does not match the active tab, is
                // logged and shown as a programming error, and yields false.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[MessageDialogStringID.ErrorProgrammingSchedule]);
                return false;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command to save the schedule as a template
        /// </summary>
        public ICommand SaveTemplateCommand
        {
            get => mSaveTemplateCommand;
            set => mSaveTemplateCommand = value;
        }

        /// <summary>
        /// Command to load a schedule template
        /// </summary>
        public ICommand LoadTemplateCommand
        {
            get => mLoadTemplateCommand;
            set => mLoadTemplateCommand = value;
        }

        /// <summary>
        /// Command to update the electronic key schedule
        /// </summary>
        public ICommand UpdateElectronicKeyCommand
        {
            get => mUpdateElectronicKeyCommand;
            set => mUpdateElectronicKeyCommand = value;
        }

        /// <summary>
        /// Command to add new advanced slot
        /// </summary>
        public ICommand AddAdvancedSlotCommand
        {
            get => mAddAdvancedSlotCommand;
            set => mAddAdvancedSlotCommand = value;
        }

        /// <summary>
        /// Command to delete an advanced slot
        /// </summary>
        public ICommand DeleteAdvancedSlotCommand
        {
            get => mDeleteAdvancedSlotCommand;
            set => mDeleteAdvancedSlotCommand = value;
        }

        /// <summary>
        /// Setup commands
        /// </summary>
        private void SetupCommands()
        {
            // Set the close command params
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);

            // Setup commands
            UpdateElectronicKeyCommand = new RelayCommand(c_OnUpdateElectronicKeyCommandExecute, c_OnUpdateElectronicKeyCommandCanExecute);

            // These four commands have no CanExecute, so they are always enabled.
            AddAdvancedSlotCommand = new RelayCommand(c_OnAddAdvancedSlotCommandExecute);
            DeleteAdvancedSlotCommand = new RelayCommand(c_OnDeleteAdvancedSlotCommandExecute);
            SaveTemplateCommand = new RelayCommand(c_OnSaveTemplateCommandCommandExecute);
            LoadTemplateCommand = new RelayCommand(c_OnLoadTemplateCommandCommandExecute);

        }

        /// <summary>
        /// Builds a template from the fragment's current mode and data, not from the key, so
        /// unsaved edits on the card are included.
        /// </summary>
        private void c_OnSaveTemplateCommandCommandExecute(object obj)
        {
            var fragment = (ViewModelFragmentSchedule)FragmentKeySchedule.DataContext;
            var template = new ScheduleTemplate();
            template.ScheduleMode = fragment.ScheduleMode;
            template.ScheduleData = fragment.ScheduleData;

            var clonedTemplate = new ScheduleTemplate();

            // The new-template card is given the ScheduleData and ScheduleMode taken from
            // CloneEntity's result instead of the fragment's own objects.
            clonedTemplate = template.CloneEntity();
            //Show the card
            ParameterManager.AddParameter(new ShowNewScheduleTemplateCardParameter(clonedTemplate.ScheduleData, clonedTemplate.ScheduleMode));
            ServiceLocator.Current.GetService<IScheduleTemplatesActions>().ShowNewScheduleTemplateCard();
        }



        private void c_OnLoadTemplateCommandCommandExecute(object obj)
        {

            // After the selection list call, the choice is read from a
            // ScheduleTemplateSelectedParameter; if none exists, the fragment keeps its current
            // schedule.
            ServiceLocator.Current.GetService<IScheduleTemplatesActions>().ShowScheduleTemplateSelectionList();

            // Check the parameter
            if (ParameterManager.ExistsParameter<ScheduleTemplateSelectedParameter>() == true)
            {
                // Get the parameter
                ScheduleTemplateSelectedParameter parameter = ParameterManager.GetParameter<ScheduleTemplateSelectedParameter>();

                // Advanced support follows the key's stored firmware version, as when the card
                // opens.
                bool supportsAdvancedSchedule = new CLIQFirmwareUtils().SupportsAdvancedSchedule(OriginalElectronicKey.ASICVersion, OriginalElectronicKey.FirmwareVersion);
                // The fragment is reloaded in Edit mode with the template's schedule;
                // ElectronicKey itself is not changed until the update command copies the fragment
                // back.
                ParameterManager.AddParameter(new SetupKeyScheduleParameter(KeyScheduleDesignMode.Edit, supportsAdvancedSchedule, parameter.ScheduleTemplate.ScheduleMode, parameter.ScheduleTemplate.ScheduleData));
                (FragmentKeySchedule.DataContext as ViewModelFragmentSchedule).SetupParameter();
            }
        }

        /// <summary>
        /// Method called to check if update electronic key command can be executed
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        /// <returns>True if can be executed, false if not</returns>
        private bool c_OnUpdateElectronicKeyCommandCanExecute(object parameter)
        {
            // Enabled only for keys in functional programming mode whose device type is QuartzKey
            // or DynamicKey; every other combination disables the update.
            if (ElectronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                return false;

            if (ElectronicKey.DeviceType != KeyDeviceType.QuartzKey && ElectronicKey.DeviceType != KeyDeviceType.DynamicKey)
                return false;

            return true;
        }

        /// <summary>
        /// Method called to execute the update electronic key command
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private async void c_OnUpdateElectronicKeyCommandExecute(object parameter)
        {
            // Check if it can be executed
            if (c_OnUpdateElectronicKeyCommandCanExecute(parameter) == false)
                return;

            // Called before the fragment's schedule is read below.
            ForceToSaveFocusedElement();

            var viewModelFragmentSchedule = (ViewModelFragmentSchedule)FragmentKeySchedule.DataContext;

            // Check if the active tab is the standard or advanced one
            if ((FragmentKeySchedule.DataContext as ViewModelFragmentSchedule).StandardTabActive)
            {
                // Check if we are loosing information
                if (viewModelFragmentSchedule.InformationWillBeLost(KeyScheduleMode.Advanced))
                {
                    // Standard tab active: if switching loses advanced information, any answer
                    // other than Yes aborts with the key unchanged.
                    if (MessageDialogManager.ShowQuestion_No_Yes(string.Format(LanguageManager[MessageDialogStringID.SwitchingBetweenSchedulesModeLooseInformation], LanguageManager[ModelStringID.ElectronicKey_KeyScheduleModeAdvanced], LanguageManager[ModelStringID.ElectronicKey_KeyScheduleModeStandard])) != MessageDialogButtonType.Yes)
                        return;
                }

                // Set the validation case
                ProgramContext.Current.Validation.SpecialValidationCases.AddCaseType(SpecialValidationCaseType.KeyStandardSchedule);

                // Store the standard schedule
                ElectronicKey.ScheduleMode = KeyScheduleMode.Standard;
                // From here the clone holds the new schedule even if validation fails below;
                // OriginalElectronicKey is not touched until a write succeeds.
                ElectronicKey.ScheduleData = viewModelFragmentSchedule.KeyStandardSchedule;
            }
            else
            {
                // Check if we are loosing extension information
                if (viewModelFragmentSchedule.InformationWillBeLost(KeyScheduleMode.Standard))
                {
                    // Advanced tab active: same confirmation in the opposite direction; declining
                    // returns before anything is stored.
                    if (MessageDialogManager.ShowQuestion_No_Yes(string.Format(LanguageManager[MessageDialogStringID.SwitchingBetweenSchedulesModeLooseInformation], LanguageManager[ModelStringID.ElectronicKey_KeyScheduleModeStandard], LanguageManager[ModelStringID.ElectronicKey_KeyScheduleModeAdvanced])) != MessageDialogButtonType.Yes)
                        return;
                }

                // Set the validation case
                ProgramContext.Current.Validation.SpecialValidationCases.AddCaseType(SpecialValidationCaseType.KeyAdvancedSchedule);

                // Store the extended schedule
                ElectronicKey.ScheduleMode = KeyScheduleMode.Advanced;
                // The advanced branch stores KeyAdvancedSchedule, which is the type
                // ProgramKeySchedule expects when the advanced tab is active.
                ElectronicKey.ScheduleData = viewModelFragmentSchedule.KeyAdvancedSchedule;
            }

            // Refresh the key bindings
            (FragmentKeySchedule.DataContext as ViewModelFragmentSchedule).RefreshBindings();

            // Validate the electronic key schedule
            var validationResult = new ElectronicKeyValidator().ValidateKeySchedule(ElectronicKey.ScheduleMode, ElectronicKey.ScheduleData);
            // On a failed validation the error is shown and the card stays open. The special
            // validation case added above stays registered until Dispose.
            if (validationResult.Validated == false)
            {
                // Show an information dialog
                MessageDialogManager.ShowError(validationResult.ValidationErrorMessage);
                return;
            }
            else
            {
                // Get the CLIQ API
                ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

                // Check if the key is in remote mode
                if (ServiceLocator.Current.GetService<ICLIQLicenseManager>().IsRemoteLicensed() == true && CLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, ElectronicKey, true) == false)
                {
                    //Check if there are any update schedule jobs pending
                    DataModel.Job jobPendingUpdateSchedule = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(ElectronicKey.IDSystem, ElectronicKey.ID, JobType.Schedule, JobReason.UpdateSchedule, 0, LockchartAccessSide.None);

                    // Remote path (remote license and key not in the port): declining here returns
                    // with no job changes, and the edited clone is not copied back.
                    if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[MessageDialogStringID.UpdateSchedulesInformationInRemoteMode]) == MessageDialogButtonType.Yes)
                    {
                        // If an update-schedule job has already been sent to the controller, it is
                        // not duplicated. The sent job whose LinkedJobs lists it is removed from
                        // the controller, and its linked jobs are set back to Pending. Otherwise a
                        // new update-schedule job is created, carrying the original key's schedule
                        // as serialized extra data.
                        if (jobPendingUpdateSchedule != null && jobPendingUpdateSchedule.Status == JobStatus.SentToController)
                        {
                            var keyJobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJobsByDynamicKey(ElectronicKey);
                            var jobsIDToRemove = new List<int>();

                            for (int i = 0; i < keyJobs.Count; i++)
                            {
                                if (keyJobs[i].Status == JobStatus.SentToController)
                                {
                                    if (string.IsNullOrEmpty(keyJobs[i].LinkedJobs) == false)
                                    {
                                        // LinkedJobs holds job IDs separated by commas.
                                        // Empty entries are skipped, but int.Parse throws on
                                        // any entry that is not a number.
                                        var jobsIDList = keyJobs[i].LinkedJobs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                                        // Each comma-separated entry is compared with the ID text
                                        // as a whole.
                                        if (jobsIDList.Contains(jobPendingUpdateSchedule.ID.ToString()))
                                        {
                                            // The job that links the pending one is queued for
                                            // deletion from the controller.
                                            jobsIDToRemove.Add(keyJobs[i].ID);

                                            for (int x = 0; x < jobsIDList.Length; x++)
                                            {
                                                // Every linked ID, including the pending job's own
                                                // ID, is looked up in the pending job's system.
                                                var jobID = int.Parse(jobsIDList[x]);
                                                DataModel.Job job = new DynamicKeyJobLazyFinder().Get(jobPendingUpdateSchedule.IDSystem, jobID);

                                                // IDs that resolve to no job are skipped; found jobs
                                                // are set to Pending and saved.
                                                if (job != null)
                                                {
                                                    job.Status = JobStatus.Pending;
                                                    ServiceLocator.Current.GetService<IDynamicKeyJobsService>().UpdateDynamicJob(job);
                                                }
                                            }

                                            // Only the first sent job that links the pending
                                            // update is handled.
                                            break;
                                        }
                                    }
                                }
                            }

                            // The jobs collected above are deleted from the controller in one
                            // asynchronous call; if none matched, the list passed is empty.
                            var jobsDeleted = await ServiceLocator.Current.GetService<IControllerActions>().DeleteJobsFromControllerAsync(jobsIDToRemove);
                        }
                        else
                        {
                            // Create JobExtraDataOriginalSchedule
                            var jobOriginalSchedule = new JobExtraDataOriginalSchedule(OriginalElectronicKey);
                            // Create an edit electronic key job
                            ServiceLocator.Current.GetService<IJobActions>().CreateElectronicKeyUpdateScheduleJob(OriginalElectronicKey, JobType.Schedule, JobReason.UpdateSchedule, jobOriginalSchedule.Serialize());
                        }


                        // Check if current is the edited key
                        if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                            ChangeJobStatusToCILInKeyAndPutKeyInPendingState(ElectronicKey, JobElementStatus.DynamicKeyPending);
                        else if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID == ElectronicKey.ID)
                            ChangeJobStatusToCILInKeyAndPutKeyInPendingState(ElectronicKey, JobElementStatus.CurrentDynamicKeyPending);
                        else
                            ChangeJobStatusToCILInKeyAndPutKeyInPendingState(ElectronicKey, JobElementStatus.DynamicKeyPending);

                        // Update the electronic key
                        OriginalElectronicKey.AssignEntity(ElectronicKey);

                        // New command
                        UpdateElectronicKeyCommand updateElectronicKeyCommand = new UpdateElectronicKeyCommand();
                        // The key's job status has been set just above; the clone is then copied
                        // into the original, and the original is persisted through
                        // UpdateElectronicKeyCommand before jobs are gathered, so the jobs reflect
                        // the stored key.
                        updateElectronicKeyCommand.Execute(OriginalElectronicKey);

                        // Try to send the jobs
                        var jobs = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetKeyJobsNotInControllerByKey(OriginalElectronicKey, true);

                        // Jobs for this key that are not yet in the controller are sent
                        // asynchronously.
                        var jobsSent = await ServiceLocator.Current.GetService<IControllerActions>().SendJobsToControllerAsync(jobs, false);

                        // The information dialog is shown and the card closed right after the send
                        // call, whatever it returned.
                        MessageDialogManager.ShowInformation(LanguageManager[MessageDialogStringID.KeyScheduleUpdatedRemoteMustTouchKeyToActivateIt]);
                        ViewManager.CloseView(ViewID);

                        return;
                    }
                    else
                        return;
                }
                else
                {
                    // Check the firmware version
                    try
                    {
                        // Check and update the firmware version and if needed synchronize the time and date
                        if (CheckAndUpdateFirmwareVersionAndSynchronizeTimeAndDate() == false)
                            return;

                        // Programming starts only after the firmware check returned true.
                        // ProgrammingKeyMessage(false) is sent after the attempt on both the
                        // normal and the exception path.
                        MessageManager.Process(new ProgrammingKeyMessage(true));

                        // The progress view gets c_CurrentOperation as its work delegate; that
                        // delegate sets mScheduleSent, which is checked next.
                        ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ProgramKeySchedule, LanguageManager[MessageDialogStringID.ProgrammingKeyScheduleSchedule], false, LanguageManager[MessageDialogStringID.ButtonCancel], () => { c_CurrentOperation(); }, true);

                        // Check result
                        if (mScheduleSent == true)
                        {
                            //Check if there are paused jobs that were pending
                            DataModel.Job jobPendingUpdateSchedule = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().GetDynamicKeyJob(ElectronicKey.IDSystem, ElectronicKey.ID, JobType.Schedule, JobReason.UpdateSchedule, 0, LockchartAccessSide.None);

                            // After a successful local write, an update-schedule job not yet sent
                            // to the controller is deleted, and the key's job status is
                            // recomputed. A job already sent to the controller is left as it is.
                            if (jobPendingUpdateSchedule != null)
                            {
                                if (jobPendingUpdateSchedule.Status != JobStatus.SentToController)
                                {
                                    //Delete the job
                                    ServiceLocator.Current.GetService<IDynamicKeyJobsService>().DeleteJob(jobPendingUpdateSchedule);

                                    //In this case the job is missplaced abd lost because of pause. We need to revert to locally executed
                                    c_UpdateJobStatus(ElectronicKey);
                                }
                            }

                            // Update the electronic key
                            OriginalElectronicKey.AssignEntity(ElectronicKey);

                            // New command
                            UpdateElectronicKeyCommand updateElectronicKeyCommand = new UpdateElectronicKeyCommand();
                            // Only on a successful local write is the clone copied into the
                            // original and persisted, followed by the business log entry.
                            updateElectronicKeyCommand.Execute(OriginalElectronicKey);

                            // Add log
                            LogManager.LogBusiness(new LogBusinessUpdateElectronicKeyMessage(LogManager.GetCurrentUserInformation(),
                                                                                            new LogBusinessCLIQEntityIDInformation(ServiceLocator.Current.GetService<IConfigurationService>().Configuration.AACode.ToLogBusiness(),
                                                                                                                                                                        ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                                                                                                                                        CLIQ.CLIQObjects.FCode.FromCLIQAPIFCode(ElectronicKey.CLIQFCode).ToLogBusiness(),
                                                                                                                                                                        ElectronicKey.CLIQGroup,
                                                                                                                                                                        ElectronicKey.CLIQUID), string.Empty, LogBusinessAction.SetKeySchedule));

                            //Save the confirmation if needed
                            ParameterManager.AddParameter(new ScheduleUpdatedParameter());

                            // Success dialog and closing happen only when mScheduleSent is true;
                            // otherwise the card stays open with the edited clone.
                            MessageDialogManager.ShowInformation(LanguageManager[MessageDialogStringID.KeyScheduleUpdatedSuccessfully]);
                            ViewManager.CloseView(ViewID);
                        }

                        // Sent whether or not the schedule was written, so listeners always see
                        // the end of programming.
                        MessageManager.Send(new ProgrammingKeyMessage(false));
                    }
                    catch (Exception ex)
                    {
                        // Exceptions here, including a failed firmware read, are logged only, with
                        // no dialog from this method.
                        MessageManager.Send(new ProgrammingKeyMessage(false));
                        LogManager.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Update job status
        /// </summary>
        /// <param name="electronicKey">Electronic key</param>
        private void c_UpdateJobStatus(ElectronicKey electronicKey)
        {
            // Recomputes the key's job element status after a local write made a queued schedule
            // job unnecessary.
            IDynamicKeyJobsService dynamicKeyService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();
            ILOTJobsService lotKeyService = ServiceLocator.Current.GetService<ILOTJobsService>();

            bool anyJobs = dynamicKeyService.AreTherePendingJobsForDynamicKey(electronicKey.IDSystem, electronicKey.ID, null);
            bool anyReplacementKeyJobs = lotKeyService.AreThereJobsForReplacementKey(electronicKey.IDSystem, electronicKey.ID);

            // Status is changed only when no pending dynamic-key jobs remain: CurrentKey if this
            // key is the one being edited in the lockchart, otherwise None. With pending jobs the
            // status is left untouched and no message is sent.
            if (anyJobs == false)
            {
                if (ProgramContext.Current.Lockchart.KeyBeingEdited == null)
                    electronicKey.JobElementStatus = JobElementStatus.None;
                else
                {
                    if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID != electronicKey.ID)
                        electronicKey.JobElementStatus = JobElementStatus.None;
                    else
                        electronicKey.JobElementStatus = JobElementStatus.CurrentKey;
                }

                // Notifies listeners once the status has been reassigned.
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(electronicKey));
            }
        }

        /// <summary>
        /// Change job element status to CIL in key
        /// </summary>
        /// <param name="electronicKey">Electronic key</param>
        /// <param name="jobElementStatus">Job element status</param>
        private void ChangeJobStatusToCILInKeyAndPutKeyInPendingState(ElectronicKey electronicKey, JobElementStatus jobElementStatus)
        {
            // The status is assigned, and the change message sent, only when the value actually
            // differs, so repeated calls with the same status send nothing.
            if (electronicKey.JobElementStatus != jobElementStatus)
            {
                electronicKey.JobElementStatus = jobElementStatus;
                MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(electronicKey));
            }
        }

        /// <summary>
        /// Method called to execute the add advanced slot command
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void c_OnAddAdvancedSlotCommandExecute(object parameter)
        {
            // Check if the advanced scheduler is the active one
            if ((FragmentKeySchedule.DataContext as ViewModelFragmentSchedule).AdvancedTabActive)
                ((ViewModelFragmentSchedule)FragmentKeySchedule.DataContext).AddKeyAdvancedScheduleSlotCommand.Execute(null);
        }

        /// <summary>
        /// Method called to execute the delete advanced slot command
        /// </summary>
        /// <param name="parameter">Command parameter</param>
        private void c_OnDeleteAdvancedSlotCommandExecute(object parameter)
        {
            // Check if the advanced scheduler is the active one
            if ((FragmentKeySchedule.DataContext as ViewModelFragmentSchedule).AdvancedTabActive)
                ((ViewModelFragmentSchedule)FragmentKeySchedule.DataContext).DeleteKeyAdvancedScheduleSlotCommand.Execute(null);
        }

        /// <summary>
        /// Check and update firmware version and synchronize time and date
        /// </summary>
        /// <returns>True if success, false if not</returns>
        private bool CheckAndUpdateFirmwareVersionAndSynchronizeTimeAndDate()
        {
            // Get the cliq api
            ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

            // Check if the electronic key has been inserted
            if (CLIQAPIActions.CheckIfElectronicKeyInserted(CLIQAPIPDPort.Key, ElectronicKey, silentMode: true) == false)
                return false;

            // Read the firmware version
            var firmwareVersion = cliqAPI.Information.ReadFirmwareVersion(CLIQAPIPDPort.Key);
            string firmwareVersionDataBaseDescription = firmwareVersion.Major.ToString() + "." + firmwareVersion.Minor.ToString() + "." + firmwareVersion.Stamp.ToString();
            int firmwareVersionMajorDataBase = firmwareVersion.Major;

            //Get electronic key
            ElectronicKey electronicKey = ElectronicKey;

            string firmwareVersionElectronicKeyDescription = electronicKey.FirmwareVersion.Major.ToString() + "." + electronicKey.FirmwareVersion.Minor.ToString() + "." + electronicKey.FirmwareVersion.Stamp.ToString();

            // Update the firmware version stored in our database if it does not match the key
            if (firmwareVersion.Major != electronicKey.FirmwareVersion.Major || firmwareVersion.Minor != electronicKey.FirmwareVersion.Minor || firmwareVersion.Stamp != electronicKey.FirmwareVersion.Stamp)
            {
                // Runs when major, minor or stamp differs between the device and the stored key;
                // the returned key is assigned only to the local variable, not to ElectronicKey.
                electronicKey = ServiceLocator.Current.GetService<IFirmwareActions>().UpdateFirmwareVersion(electronicKey);

                return true;
            }

            // The method returns false only when the key is not inserted; a throwing firmware read
            // propagates to the caller's catch instead.
            return true;
        }

        private void c_CurrentOperation()
        {
            // The device calls below run within this transaction, which is disposed when the block
            // ends, including on an early return.
            using (CLIQAPICommunicationTransaction transaction = new CLIQAPICommunicationTransaction())
            {
                try
                {
                    // Get the CLIQ API
                    ICLIQAPI cliqAPI = ServiceLocator.Current.GetService<ICLIQAPI>();

                    // Reset first so a success from an earlier run cannot be reported when this
                    // run fails.
                    mScheduleSent = false;

                    // Read key sizes
                    CLIQAPIReadKeyListSizes readKeySizesResult = ReadKeySizes();
                    // Each step returns early with mScheduleSent still false. The order is fixed:
                    // sizes supply the slot limit for programming, and the time is written last
                    // after a fresh authentication.
                    if (readKeySizesResult == null)
                        return;

                    // Program the schedule
                    if (ProgramKeySchedule(readKeySizesResult.ScheduleMaxSize) == false)
                        return;

                    // Authenticate with the ASIC and program the time
                    if (AuthenticateWithASIC() == false)
                        return;

                    // Store the success
                    mScheduleSent = true;

                    // Close the progress
                    ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ProgramKeySchedule);
                }
                catch (Exception ex)
                {
                    // Exceptions that the step methods did not catch themselves are handed to the
                    // progress view for its task.
                    ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.ProgramKeySchedule, ex);
                }
                finally
                {
                    // Runs on every path, so the progress view is closed whether the steps
                    // succeeded, returned early or threw.
                    ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ProgramKeySchedule);
                }
            }
        }

        #endregion
    }
}
