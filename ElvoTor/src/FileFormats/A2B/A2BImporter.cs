/*
 * Reads an A2B migration file, keeps one chosen system from it, and hands the result on to be
 * saved. ParseFile opens a progress view that runs analyze, which builds an SGUFI parser, attaches
 * the event handlers in this class and parses the file. The handlers check the header, creator and
 * target information, keep only the system whose number equals MKSToMigrate, choose which sections
 * to read and feed the progress view. analyze returns nothing directly; it stores the parsed
 * context in the parameter manager as a ParseA2BFileResultParameter, and ParseFile reads it back
 * after the progress view call returns. MKSToMigrate must therefore be set before ParseFile, and
 * InsertedCKey before SaveSystem, which passes the context and key to SGUFIA2BSaveAdapter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Context;
using ElvoTor.FileFormats.A2B.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.EventArguments;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Types.Login;
using ElvoTor.UIModel.Migration;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.FileFormats.A2B
{

    public class A2BImporter : IA2BImporter
    {
        #region Members

        /// <summary>
        /// Service references stay null until first use; the matching private properties below fill
        /// them from the ServiceLocator on first access.
        /// </summary>
        private ILogManager logManager = null;
        private IProgressViewActions progressTasksActions = null;
        private ILanguageManager languageManager = null;
        private IMessageDialogManager messageDialogManager = null;
        private IParameterManager parameterManager = null;

        /// <summary>
        /// Progress state written by sgufi_DecideReadSection for each section; detailText is
        /// rebuilt from currentIndex and numberIndex each time a new section starts.
        /// </summary>
        string detailText = "";
        int currentIndex;
        int numberIndex;

        /// <summary>
        /// Set to true by ParseFile before parsing starts. sgufi_ReadCreatorInformation runs its
        /// minimum-version check and its technical log only while this is false.
        /// </summary>
        bool progressTaskTryToCloseNotAllowed = false;

        /// <summary>
        /// Key inserted by the user
        /// </summary>
        private CLIQAPIElementIdentity _insertedCKey = null;

        /// <summary>
        /// Determine the system number to import in migration mode
        /// </summary>
        private string _mksToMigrate = null;

        #endregion

        #region Properties

        /// <summary>
        /// Lazy getter: the first read asks the ServiceLocator for the service and caches it, so
        /// later reads reuse the same instance. The four properties that follow work the same way.
        /// </summary>
        private ILogManager LogManager
        {
            get
            {
                if (logManager == null)
                {
                    logManager = ServiceLocator.Current.GetService<ILogManager>();
                }
                return logManager;
            }
        }

        private IProgressViewActions ProgressTasksActions
        {
            get
            {
                if (progressTasksActions == null)
                {
                    progressTasksActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return progressTasksActions;
            }
        }

        private ILanguageManager LanguageManager
        {
            get
            {
                if (languageManager == null)
                {
                    languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return languageManager;
            }
        }

        private IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (messageDialogManager == null)
                {
                    messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }
                return messageDialogManager;
            }
        }

        private IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }
                return parameterManager;
            }
        }

        /// <summary>
        /// Passed unchanged to SGUFIA2BSaveAdapter.Save by SaveSystem. It stays null unless a
        /// caller sets it.
        /// </summary>
        public CLIQAPIElementIdentity InsertedCKey 
        {
            get { return _insertedCKey; }
            set { _insertedCKey = value; }
        }

        /// <summary>
        /// Compared with the system text in each system entry of the file. While it is null no
        /// entry can match, because Substring never returns null, so sgufi_SystemListRead reports
        /// that the system was not found and cancels the read.
        /// </summary>
        public string MKSToMigrate 
        { 
            get { return _mksToMigrate; }
            set { _mksToMigrate = value; }
        }



        #endregion

        #region Methods

        /// <summary>
        /// Parses filePath through analyze inside the MigrateA2B progress view and returns the
        /// context it produced, or null on any failure. Failures never leave this method as
        /// exceptions; each one is logged and shown to the user as a dialog.
        /// </summary>
        public SGUFIImportContext ParseFile(string filePath)
        {
            try
            {
                // Raised before the progress view starts, so the creator-information handler skips
                // its version check for this run.
                progressTaskTryToCloseNotAllowed = true;
                // analyze runs as the work delegate of the progress view. Its result comes back
                // only through the parameter manager, not as a return value.
                ProgressTasksActions.ShowProgressView(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.PleaseWait], true, LanguageManager[Languages.ViewSGUFIManager.ReadingSystem], delegate { this.analyze(filePath); }, true);

                // An absent result parameter means analyze produced no context, for example
                // because a handler cancelled the read. In that case the login mode is reset to
                // None in both the program context and the authentication actions before null is
                // returned.
                if (ParameterManager.ExistsParameter<ParseA2BFileResultParameter>() == false)
                {
                    ProgramContext.Current.LoginMode = LoginMode.None;
                    ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.None);
                    return null;
                }
                else
                {
                    ParseA2BFileResultParameter parameter = ParameterManager.GetParameter<ParseA2BFileResultParameter>();
                    // The context is always marked as a Migration import here, whatever mode the
                    // parser set.
                    parameter.ImportContext.ImportMode = SGUFIImportMode.Migration;
                    return parameter.ImportContext;
                }                
            }
            catch (TargetInvocationException ex)
            {
                // Only the inner exception is logged and examined. Its type picks the dialog: a
                // CustomException shows its own user text, a cancellation shows an information
                // message instead of an error, and any other type shows the generic SGUFI error
                // text.
                LogManager.LogException(ex.InnerException);

                if (ex.InnerException is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)ex.InnerException).ToUserText());

                }
                else if (ex.InnerException is OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[Languages.ViewSGUFIManager.OperationCanceled]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[Languages.ViewSGUFIManager.ErrorInSGUFIProcess]);
                }
                return null;
            }
            catch (CustomException ex)
            {
                // A CustomException raised directly by this method, rather than through the
                // progress delegate, shows its own user text.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(ex.ToUserText());
                return null;
            }
            catch (Exception ex)
            {
                // Any other exception is logged and mapped to the generic SGUFI error message.
                LogManager.LogException(ex);
                MessageDialogManager.ShowError(LanguageManager[Languages.ViewSGUFIManager.ErrorInSGUFIProcess]);
                return null;
            }            
        }


        /// <summary>
        /// Returns one MigrationSystemListItem for each system number the parser finds in the file,
        /// in file order. A file with no systems gives an empty collection. On any exception the
        /// error is logged, no dialog is shown, and null is returned.
        /// </summary>
        public ObservableCollection<MigrationSystemListItem> GetListOfSystemsInMigratonFile(string filePath)
        {
            try
            {
                // Only the header, creator and target handlers are attached, so the same checks
                // run as in a full parse. Their rejection dialogs can therefore also appear while
                // the list is being built.
                ISGUFI sgufi = new SGUFI();
                sgufi.ReadHeaderEvent += sgufi_ReadHeader;
                sgufi.ReadCreatorInformationEvent += sgufi_ReadCreatorInformation;
                sgufi.ReadTargetInformationEvent += sgufi_ReadTargetInformation;

                ObservableCollection<string> systemNumbers = sgufi.ParsetSystemNumbersFromA2BFile(filePath);

                ObservableCollection<MigrationSystemListItem> systems = new ObservableCollection<MigrationSystemListItem>();

                // Each parsed number becomes the SystemNumber of a new item; no other item field
                // is set here.
                int systemsCount = systemNumbers.Count();
                for (int i = 0; i < systemsCount; i++)
                {
                    MigrationSystemListItem itemToAdd = new MigrationSystemListItem();
                    itemToAdd.SystemNumber = systemNumbers[i];
                    systems.Add(itemToAdd);
                }

                return systems;
            }
            catch (Exception ex)
            {    
                LogManager.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// A new SGUFIA2BSaveAdapter is created on each call. The return value is whatever Save
        /// reports, and InsertedCKey may still be null at this point.
        /// </summary>
        public bool SaveSystem(SGUFIImportContext importContext, bool supportMode = false)
        {
            SGUFIA2BSaveAdapter adapter = new SGUFIA2BSaveAdapter();
            // The key is always passed together with the SystemKey port; supportMode is forwarded
            // unchanged.
            return adapter.Save(importContext, InsertedCKey, CLIQAPIPDPort.SystemKey, supportMode);
        }


        #region Private methods

        /// <summary>
        /// Maps a section type to its localized display name for the progress text. Any type
        /// without a case here, such as WindowSchedules, is shown with the localized Unknown text.
        /// </summary>
        private string ParseSectionName(SGUFISectionType sectionType)
        {
            switch (sectionType)
            {
                case SGUFISectionType.CatalogHeader:
                    return LanguageManager[Languages.ViewSGUFIManager.CatalogHeader];
                case SGUFISectionType.CatalogFamilies:
                    return LanguageManager[Languages.ViewSGUFIManager.CatalogFamilies];
                case SGUFISectionType.CatalogProducts:
                    return LanguageManager[Languages.ViewSGUFIManager.CatalogProducts];
                case SGUFISectionType.Systems:
                    return LanguageManager[Languages.ViewSGUFIManager.Systems];
                case SGUFISectionType.SystemFreeInfo:
                    return LanguageManager[Languages.ViewSGUFIManager.SystemFreeInfo];
                case SGUFISectionType.SystemCounters:
                    return LanguageManager[Languages.ViewSGUFIManager.SystemCounters];
                case SGUFISectionType.SystemPersons:
                    return LanguageManager[Languages.ViewSGUFIManager.SystemPersons];
                case SGUFISectionType.SystemCLIQInfo:
                    return LanguageManager[Languages.ViewSGUFIManager.SystemCLIQInfo];
                case SGUFISectionType.Security:
                    return LanguageManager[Languages.ViewSGUFIManager.Security];
                case SGUFISectionType.CKeys:
                    return LanguageManager[Languages.ViewSGUFIManager.CKeys];
                case SGUFISectionType.Cylinders:
                    return LanguageManager[Languages.ViewSGUFIManager.Cylinders];
                case SGUFISectionType.MechanicalPositions:
                    return LanguageManager[Languages.ViewSGUFIManager.MechanicalPositions];
                case SGUFISectionType.MechanicalKeys:
                    return LanguageManager[Languages.ViewSGUFIManager.MechanicalKeys];
                case SGUFISectionType.Groups:
                    return LanguageManager[Languages.ViewSGUFIManager.Groups];
                case SGUFISectionType.ElectronicKeys:
                    return LanguageManager[Languages.ViewSGUFIManager.ElectronicKeys];
                case SGUFISectionType.Firmwares:
                    return LanguageManager[Languages.ViewSGUFIManager.Firmwares];
                case SGUFISectionType.ElectronicProducts:
                    return LanguageManager[Languages.ViewSGUFIManager.ElectronicProducts];
                case SGUFISectionType.Downloaders:
                    return LanguageManager[Languages.ViewSGUFIManager.Downloaders];
                case SGUFISectionType.RemotePDs:
                    return LanguageManager[Languages.ViewSGUFIManager.RemotePDs];
                case SGUFISectionType.Doors:
                    return LanguageManager[Languages.ViewSGUFIManager.Doors];
                case SGUFISectionType.CylsDoors:
                    return LanguageManager[Languages.ViewSGUFIManager.CylsDoors];
                case SGUFISectionType.DoorCylPositions:
                    return LanguageManager[Languages.ViewSGUFIManager.DoorCylPositions];
                case SGUFISectionType.CylsPositions:
                    return LanguageManager[Languages.ViewSGUFIManager.CylinderPositions];
                case SGUFISectionType.DoorByKey:
                    return LanguageManager[Languages.ViewSGUFIManager.DoorByKey];
                case SGUFISectionType.SystemProducts:
                    return LanguageManager[Languages.ViewSGUFIManager.SystemProducts];
                case SGUFISectionType.Accesses:
                    return LanguageManager[Languages.ViewSGUFIManager.Accesses];
                case SGUFISectionType.Maps:
                    return LanguageManager[Languages.ViewSGUFIManager.Maps];
                case SGUFISectionType.EncryptedFirmwares:
                    return LanguageManager[Languages.ViewSGUFIManager.EncriptedFirmwares];
                case SGUFISectionType.HandOuts:
                    return LanguageManager[Languages.ViewSGUFIManager.HandOuts];
                case SGUFISectionType.Persons:
                    return LanguageManager[Languages.ViewSGUFIManager.Persons];
                case SGUFISectionType.PersonBySystem:
                    return LanguageManager[Languages.ViewSGUFIManager.PersonBySystem];
                case SGUFISectionType.DoorByPerson:
                    return LanguageManager[Languages.ViewSGUFIManager.DoorByPerson];
                case SGUFISectionType.HandOutsHistoricDetails:
                    return LanguageManager[Languages.ViewSGUFIManager.HandOutsHistoricDetails];
                case SGUFISectionType.HandOutsHistoricHeader:
                    return LanguageManager[Languages.ViewSGUFIManager.HandOutsHistoricHeader];
                case SGUFISectionType.CKeysNotInCylinder:
                    return LanguageManager[Languages.ViewSGUFIManager.CKeysNotInCylinder];
                case SGUFISectionType.PreviousTaskList:
                    return LanguageManager[Languages.ViewSGUFIManager.PreviousTaskList];
                case SGUFISectionType.TaskList:
                    return LanguageManager[Languages.ViewSGUFIManager.TaskList];
                case SGUFISectionType.CKeysMissingWithTasks:
                    return LanguageManager[Languages.ViewSGUFIManager.CKeysMissingWithTasks];
                case SGUFISectionType.Schedules:
                    return LanguageManager[Languages.ViewSGUFIManager.Schedules];
                case SGUFISectionType.ExtendedSchedules:
                    return LanguageManager[Languages.ViewSGUFIManager.ExtendedSchedules];
                case SGUFISectionType.Company:
                    return LanguageManager[Languages.ViewSGUFIManager.Company];
                case SGUFISectionType.SecureFirmwareUpgradeLogs:
                    return LanguageManager[Languages.ViewSGUFIManager.SecureFirmwareUpgradeLogs];
                default:
                    return LanguageManager[Languages.ViewSGUFIManager.Unknown];
            }

        }

        /// <summary>
        /// Runs on behalf of the progress view. It wires every parser event to this class, parses
        /// the file, and stores a non-null result as a ParseA2BFileResultParameter for ParseFile to
        /// pick up.
        /// </summary>
        private void analyze(string filePath)
        {
            try
            {
                // A fresh parser is built for each call, so its handlers are attached only for
                // this parse.
                ISGUFI sgufi = new SGUFI();
                sgufi.ReadHeaderEvent += sgufi_ReadHeader;
                sgufi.ReadCreatorInformationEvent += sgufi_ReadCreatorInformation;
                sgufi.ReadTargetInformationEvent += sgufi_ReadTargetInformation;
                sgufi.SystemListReadEvent += sgufi_SystemListRead;
                sgufi.DecideReadSystemEvent += sgufi_DecideReadSystem;
                sgufi.DecideReadSectionEvent += sgufi_DecideReadSection;
                sgufi.RecordReadEvent += sgufi_RecordRead;
                sgufi.ReadSystemEvent += sgufi_ReadSystem;
                sgufi.ResolveGeneralTrickEvent += sgufi_ResolveGeneralTrick;
                // If a handler sets Cancel on its event, the parser can return null. In that case
                // nothing is stored, and ParseFile treats the missing parameter as a failed
                // import.
                SGUFIImportContext resultContext = sgufi.ParsetA2BFile(filePath);

                if (resultContext != null)
                {
                    ParameterManager.AddParameter(new ParseA2BFileResultParameter(resultContext));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are passed to the progress view for the MigrateA2B task rather than
                // rethrown here. ParseFile then sees them through its catch blocks.
                ProgressTasksActions.ThrowProgressException(ViewProgressTaskIDs.MigrateA2B, ex);
            }
            finally
            {
                //Close ProgressView               
                ProgressTasksActions.CloseViewProgress(ViewProgressTaskIDs.MigrateA2B);
            }
        }

        #endregion

        #endregion

        #region "Events"

        /// <summary>
        /// Accepts only files whose header says A2B at format version exactly 2.0. The type is
        /// checked first, so a file of the wrong type shows only the format message even if its
        /// version also differs.
        /// </summary>
        void sgufi_ReadHeader(object sender, SGUFIReadHeaderEventArgs e)
        {
            // Each handler begins with this call, so a pending cancel request for the MigrateA2B
            // task is checked at every parser callback.
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);
            if (e.Header.FileType != SGUFIFileType.A2B)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Languages.ViewSGUFIManager.NOTA2BPROTOCOLFILEFORMAT]);
                e.Cancel = true;
            }
            else if (e.Header.Version.Major != 2 || e.Header.Version.Minor != 0)
            {
                // Both Major and Minor must match. A 2.1 or 3.0 header is rejected with the
                // version message and the read is cancelled.
                MessageDialogManager.ShowInformation(LanguageManager[Languages.ViewSGUFIManager.SoftwareVersionDontMatch]);
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Rejects files not created by ElvoTor software. When the version check is active, it also
        /// rejects creator versions older than 3.6.10 and logs the creator name and version.
        /// </summary>
        void sgufi_ReadCreatorInformation(object sender, SGUFIReadCreatorInformationEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);
            ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.ReadingSystem], "");

            // Files must come from ElvoTor software. Any other creator model cancels the read.
            if (e.CreatorInformation.SoftwareModel != SGUFISoftwareModel.ElvoTor)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Languages.ViewSGUFIManager.A2BNotElvoTorSoftware]);
                e.Cancel = true;
            }
            else
            {
                // ParseFile always sets the flag before parsing, so on that path only the creator
                // model is checked. The version check can run only when this handler fires while
                // the flag is still false.
                if (!progressTaskTryToCloseNotAllowed)
                {
                    SGUFICreatorInformation creatorInfo = e.CreatorInformation;
                    SGUFIVersionExtended ver = creatorInfo.SoftwareVersion;
                    // Passes when the version is at least 3.6.10. For example, 3.6.10 passes on
                    // the third test, 3.7.0 on the second, 4.0.0 on the first, and 3.6.9 and
                    // 2.9.99 fail every test.
                    if (!(ver.Version1 > 3 || (ver.Version1 == 3 && ver.Version2 > 6) || (ver.Version1 == 3 && ver.Version2 == 6 && ver.Version3 >= 10)))
                    {
                        this.MessageDialogManager.ShowInformation(this.LanguageManager[Languages.ViewSGUFIManager.A2B_SoftVersionNeedUpdate]);
                        e.Cancel = true;
                        return;
                    }
                    // Builds a dotted version string such as "3.6.10" for the technical log line.
                    string versionStr = ver.Version1.ToString() + "." + ver.Version2.ToString() + "." + ver.Version3.ToString();
                    this.LogManager.LogTechnical("A2B Desde: " + (creatorInfo.SoftwareName) + " Version " + versionStr);
                }
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Cancels the read when the target information list is empty. The message shown covers
        /// both an empty list and a failed decryption.
        /// </summary>
        void sgufi_ReadTargetInformation(object sender, SGUFIReadTargetInformationEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);
            ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.ReadingSystem], "");

            if (e.TargetInformation.TargetInformationList.Count == 0)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Languages.ViewSGUFIManager.TargetInfoEmptyOrDecypryptionFailed]);
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Shows a progress text that depends on the kind of processing the parser reports. It
        /// never sets any cancel or decision value on the event.
        /// </summary>
        void sgufi_ResolveGeneralTrick(object sender, SGUFIResolveTrickEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);
            // Trick events set the bar mode with the second flag true, while section events set it
            // with false. Each time a section starts, the bar is switched back.
            ProgressTasksActions.SetProgressViewBarMode(ViewProgressTaskIDs.MigrateA2B, true, true);

            // Trick types not listed in the switch leave the current progress text unchanged.
            switch (e.TrickType)
            {
                case SGUFITrickType.TargetInfoCoded:
                case SGUFITrickType.CreatorInfoCoded:
                case SGUFITrickType.PreviewInfo:
                    ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.ReadingSystem], "");
                    break;

                case SGUFITrickType.Comment:
                case SGUFITrickType.Noise:
                case SGUFITrickType.ASCIIChange:
                case SGUFITrickType.CesarTable:
                case SGUFITrickType.Ghost:
                    ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.Scrambling], "");
                    break;

                case SGUFITrickType.Compression:
                    ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.Compressing], "");
                    break;

                case SGUFITrickType.CRC:
                    ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.Integrity], "");
                    break;

                case SGUFITrickType.DES:
                case SGUFITrickType.TripleDES:
                    ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.Encrypting], "");
                    break;

                case SGUFITrickType.Password:
                    ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.UnknownProcess], "");
                    break;
            }
        }

        /// <summary>
        /// Checks the file's system table before any system is read. The read is cancelled unless
        /// at least one entry with an ID other than -1 has system text equal to MKSToMigrate.
        /// </summary>
        void sgufi_SystemListRead(object sender, SGUFISystemListReadEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);
            ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.ReadingSystem], "");

            // The default is to continue. The read is cancelled only after the loop has found no
            // match.
            e.Cancel = false;
            
            bool systemFound = false;
            // NumberOfSystems bounds the loop, so the Systems array must hold at least that many
            // entries.
            for (int i = 0, count = e.TableOfSystems.NumberOfSystems; i < count; i++)
            {
                // Entries with ID -1 are skipped in this search, although sgufi_DecideReadSystem
                // always reads them.
                if (e.TableOfSystems.Systems[i].IDSystem != -1)
                {
                    // The system number is the text from index 25 on, with trailing spaces
                    // removed. An IDText shorter than 25 characters makes Substring throw
                    // ArgumentOutOfRangeException, which analyze hands to the progress view.
                    string systemNumberInFile = e.TableOfSystems.Systems[i].IDText.Substring(25).TrimEnd();
                    if (systemNumberInFile == MKSToMigrate)
                    {
                        systemFound = true;
                        break;
                    }
                }
            }

            // Matching stops at the first hit; duplicates further down the table do not change the
            // outcome.
            if(!systemFound)
            {
                MessageDialogManager.ShowInformation(LanguageManager[Languages.ViewSGUFIManager.SystemToMigrateNotFound]);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Decides for each system whether the parser reads it. Entries with ID -1 are always read,
        /// and any other entry is read only when its text from index 25 on, trimmed at both ends,
        /// equals MKSToMigrate.
        /// </summary>
        void sgufi_DecideReadSystem(object sender, SGUFIDecideReadSystemEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);
            ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.ReadingSystem], "");

            if (e.System.IDSystem == -1)
            {
                e.Read = true;
            }
            else if (e.System.IDText.Substring(25).Trim() != MKSToMigrate)
            {
                // Any system with a different number is skipped, so only the chosen system and the
                // -1 entries reach the import context.
                e.Read = false;
            }
            else
            {
                e.Read = true;
            }
        }

        /// <summary>
        /// Starts progress reporting for a new section and decides whether the parser reads it.
        /// </summary>
        void sgufi_DecideReadSection(object sender, SGUFIDecideReadSectionEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);

            // SectionIndex1B is one-based, so the last section shows as "N of N" rather than "N-1
            // of N".
            currentIndex = e.SectionIndex1B;
            numberIndex = e.NumberOfSections;

            ProgressTasksActions.SetProgressViewBarMode(ViewProgressTaskIDs.MigrateA2B, true, false);

            // With SectionIndex1B 3, NumberOfSections 12 and a Cylinders section, the text is the
            // localized Section word, then "3", the localized Of word, "12:", and the localized
            // Cylinders name.
            detailText = LanguageManager[Languages.ViewSGUFIManager.Section] + " " + currentIndex.ToString() + " " + LanguageManager[Languages.ViewSGUFIManager.Of] + " " + numberIndex.ToString() + ": " + ParseSectionName(e.Section.SectionType); 
            // The bar is reset to run from 0 to the section's record count with value 0.
            // sgufi_RecordRead then advances it one record at a time.
            ProgressTasksActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.MigrateA2B, detailText, 0, e.Section.Records, 0);
           
            // Each listed section type is read. EncryptedFirmwares, RemotePDs and any type not
            // listed are skipped.
            switch (e.Section.SectionType)
            {
                case SGUFISectionType.CatalogHeader:
                case SGUFISectionType.CatalogFamilies:
                case SGUFISectionType.CatalogProducts:
                case SGUFISectionType.CKeys:
                case SGUFISectionType.CKeysNotInCylinder:
                case SGUFISectionType.Company:
                case SGUFISectionType.Cylinders:
                case SGUFISectionType.CylsDoors:
                case SGUFISectionType.DoorByKey:
                case SGUFISectionType.DoorByPerson:
                case SGUFISectionType.DoorCylPositions:
                case SGUFISectionType.Doors:
                case SGUFISectionType.ElectronicKeys:
                case SGUFISectionType.ElectronicProducts:
                case SGUFISectionType.Groups:
                case SGUFISectionType.HandOuts:
                case SGUFISectionType.HandOutsHistoricDetails:
                case SGUFISectionType.HandOutsHistoricHeader:
                case SGUFISectionType.Maps:
                case SGUFISectionType.MechanicalKeys:
                case SGUFISectionType.MechanicalPositions:
                case SGUFISectionType.Persons:
                case SGUFISectionType.PreviousTaskList:
                case SGUFISectionType.Schedules:
                case SGUFISectionType.SystemCLIQInfo:
                case SGUFISectionType.SystemCounters:
                case SGUFISectionType.SystemFreeInfo:
                case SGUFISectionType.Systems:
                case SGUFISectionType.SystemPersons:
                case SGUFISectionType.TaskList:
                case SGUFISectionType.Accesses:
                case SGUFISectionType.Security:
                case SGUFISectionType.Firmwares:
                case SGUFISectionType.Downloaders:
                case SGUFISectionType.SystemProducts:
                case SGUFISectionType.PersonBySystem:
                case SGUFISectionType.CylsPositions:
                case SGUFISectionType.CKeysMissingWithTasks:
                case SGUFISectionType.WindowSchedules:
                case SGUFISectionType.ExtendedSchedules:
                case SGUFISectionType.SecureFirmwareUpgradeLogs:
                    e.Read = true;
                    break;
                case SGUFISectionType.EncryptedFirmwares:
                case SGUFISectionType.RemotePDs:
                default:
                    e.Read = false;
                    break;
            }
        }

        /// <summary>
        /// Moves the bar to the current record. Since RecordIndex1B is one-based, the last record
        /// fills the bar, for example record 50 of 50.
        /// </summary>
        void sgufi_RecordRead(object sender, SGUFIRecordReadEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);

            ProgressTasksActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.MigrateA2B, 0, e.NumberOfRecords, e.RecordIndex1B);
        }

        /// <summary>
        /// Marks the system as handled by setting Done, and shows the please-wait text while the
        /// parser finishes.
        /// </summary>
        void sgufi_ReadSystem(object sender, SGUFIReadSystemEventArgs e)
        {
            ProgressTasksActions.CancelIfNeeded(ViewProgressTaskIDs.MigrateA2B);
            ProgressTasksActions.SetProgressViewText(ViewProgressTaskIDs.MigrateA2B, LanguageManager[Languages.ViewSGUFIManager.PleaseWait], "");

            e.Done = true;
        }
        #endregion
    }
}
