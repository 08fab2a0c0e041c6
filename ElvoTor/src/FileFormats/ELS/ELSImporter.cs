/*
 * Imports an ELS file through the SGUFI parser and later saves or updates the parsed system
 * through SGUFI adapters. ParseFile shows a progress view that runs ParseELSFile. ParseELSFile
 * subscribes every handler below to a new parser, and these handlers check the header, creator,
 * targets, preview, system list and sections as the parser raises its events, and each can cancel.
 * A parse that succeeds is handed back through the ParameterManager as a
 * ParseELSFileResultParameter, not as a return value. The preview handler stores the file version
 * in _previewVersionForSave, so SaveSystem or UpdateSystem should run on the same instance after
 * ParseFile. InsertedCKey must be set first, because two handlers read its MKS.
 */
using System;
using System.Linq;
using System.Text;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.Exceptions;
using System.Reflection;
using ElvoTor.Context;
using ElvoTor.Types.Login;
using ElvoTor.Actions.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.EventArguments;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.FileFormats.ELS.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers.MessageDialogs.Types;

namespace ElvoTor.FileFormats.ELS
{
    public class ELSImporter : IELSImporter
    {
        /// <summary>
        /// Set only by the preview handler, and only after every preview check has passed. Until
        /// then it keeps the default of 0. SaveSystem and UpdateSystem pass this value to their
        /// adapters.
        /// </summary>
        private long _previewVersionForSave;
        /// <summary>
        /// Backing field for the lazy _ProgressViewActions property. Use the property so the
        /// service is resolved before its first use.
        /// </summary>
        private IProgressViewActions _progressViewActions;

        /// <summary>
        /// Both section counters are overwritten on each section by
        /// SGUFIParser_DecideReadSectionEvent and are read only to build the section label.
        /// </summary>
        private int _progressViewActualSectionCounter;
        private int _progressViewNumberOfSections;
        /// <summary>
        /// The mode of the current parse, set by ParseFile. The preview handler branches on it, and
        /// ParseFile copies it onto the returned context.
        /// </summary>
        private SGUFIImportMode _importMode;

        /// <summary>
        /// These services are resolved from ServiceLocator.Current once, when the importer is
        /// constructed, not when each call is made.
        /// </summary>
        private readonly ILanguageManager LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
        private readonly IMessageDialogManager MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
        private readonly ILogManager LogManager = ServiceLocator.Current.GetService<ILogManager>();
        private readonly IParameterManager ParameterManager = ServiceLocator.Current.GetService<IParameterManager>();

        /// <summary>
        /// Progress label of the section being read. It is rebuilt for each section and shown with
        /// that section's record range.
        /// </summary>
        private string _progressViewActualSectionText = "";

        public ELSImporter()
        {
            // Default mode for callers that never go through ParseFile; ParseFile replaces it with
            // its own argument.
            this.ImportMode = SGUFIImportMode.FirstImport;
        }

        /// <summary>
        /// Its MKS must equal the preview's system number, and it also selects which system in the
        /// file is read. Set it before ParseFile.
        /// </summary>
        public CLIQAPIElementIdentity InsertedCKey { get; set; }
        /// <summary>
        /// CKeyPDPort and SupportMode are only passed through to the adapters; SupportMode reaches
        /// the save adapter only.
        /// </summary>
        public CLIQAPIPDPort CKeyPDPort { get; set; }
        public bool SupportMode { get; set; }

        /// <summary>
        /// Resolves the progress-view service on first access and reuses it afterwards. Every
        /// handler reaches the ImportELS task through here.
        /// </summary>
        private IProgressViewActions _ProgressViewActions
        {
            get
            {
                if (this._progressViewActions == null)
                {
                    this._progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return this._progressViewActions;
            }
        }

        private SGUFIImportMode ImportMode
        {
            get
            {
                return this._importMode;
            }
            set
            {
                this._importMode = value;
            }
        }

        /// <summary>
        /// ParseFile gets its result indirectly. The parse runs as the progress view's task, and
        /// success is known only by whether that task left a ParseELSFileResultParameter behind. A
        /// missing parameter, from a handler cancelling or the parser returning null, resets the
        /// login mode and yields null. Every failure path logs or shows a dialog and then returns
        /// null, so a null result tells the caller the import did not happen.
        /// </summary>
        public SGUFIImportContext ParseFile(string filePath, SGUFIImportMode importMode)
        {
            this.ImportMode = importMode;

            try
            {
                this._ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2006"], true, this.LanguageManager["CLIQ2011"], () => ParseELSFile(filePath), true);

                // No result parameter means the import was cancelled or produced nothing. Both the
                // context's login mode and the authentication start mode are set back to None
                // before returning null.
                if (!this.ParameterManager.ExistsParameter<ParseELSFileResultParameter>())
                {
                    ProgramContext.Current.LoginMode = LoginMode.None;
                    ServiceLocator.Current.GetService<IAuthenticationActions>().SetStartLoginMode(LoginMode.None);

                    return null;
                }

                ParseELSFileResultParameter parseFileResult = this.ParameterManager.GetParameter<ParseELSFileResultParameter>();
                // Stamps the mode used for this parse onto the context, so later save or update
                // steps can see how it was imported.
                parseFileResult.ImportContext.ImportMode = this.ImportMode;

                return parseFileResult.ImportContext;
            }
            catch (System.Reflection.TargetInvocationException exc)
            {
                this.LogManager.LogException(exc.InnerException);

                if (exc.InnerException is CustomException)
                {
                    this.MessageDialogManager.ShowError(((CustomException)exc.InnerException).ToUserText());
                }
                else if (exc.InnerException is OperationCanceledException)
                {
                    this.MessageDialogManager.ShowInformation(this.LanguageManager["CLIQ2023"]);
                }
                else
                {
                    this.MessageDialogManager.ShowError(this.LanguageManager["CLIQ2025"]);
                }

                return null;
            }
            catch (CustomException exc)
            {
                this.LogManager.LogException(exc);
                this.MessageDialogManager.ShowError(exc.ToUserText());

                return null;
            }
            catch (Exception exc)
            {
                this.LogManager.LogException(exc);
                this.MessageDialogManager.ShowError(this.LanguageManager["CLIQ2025"]);

                return null;
            }
        }

        /// <summary>
        /// Reads only the system number from a file. It subscribes just the header, creator and
        /// target handlers, so those three checks, with their dialogs and cancellations, still
        /// apply, but no preview confirmation or database check happens. Any exception is logged
        /// and turned into null without an error dialog.
        /// </summary>
        public string ParseSystemNumberFromFile(string filePath)
        {
            try
            {
                ISGUFI sgufiParser = new SGUFI();
                sgufiParser.ReadHeaderEvent += new SGUFIReadHeaderEventHandler(SGUFIParser_ReadHeaderEvent);
                sgufiParser.ReadCreatorInformationEvent += new SGUFIReadCreatorInformationEventHandler(SGUFIParser_ReadCreatorInformationEvent);
                sgufiParser.ReadTargetInformationEvent += new SGUFIReadTargetInformationEventHandler(SGUFIParser_ReadTargetInformationEvent);

                return sgufiParser.ParsetSystemNumberFromELSFile(filePath);
            }
            catch (Exception exc)
            {
                this.LogManager.LogException(exc);

                return null;
            }
        }

        /// <summary>
        /// Each call uses a new save adapter. The preview version stored during the last parse is
        /// passed with the key identity, the port and SupportMode.
        /// </summary>
        public bool SaveSystem(SGUFIImportContext importContext)
        {
            var saver = new SGUFIELSSaveAdapter();

            return saver.Save(importContext, this._previewVersionForSave, this.InsertedCKey, this.CKeyPDPort, this.SupportMode);
        }

        /// <summary>
        /// Same as SaveSystem, but through the update adapter and without SupportMode.
        /// </summary>
        public bool UpdateSystem(SGUFIImportContext importContext)
        {
            var saver = new SGUFIELSUpdateAdapter();

            return saver.Update(importContext, this._previewVersionForSave, this.InsertedCKey, this.CKeyPDPort);
        }

        /// <summary>
        /// Like every parser handler here, this first calls CancelIfNeeded on the ImportELS task,
        /// so each parser event is a point where the progress task can be stopped.
        /// </summary>
        private void SGUFIParser_ReadHeaderEvent(object sender, SGUFIReadHeaderEventArgs e)
        {
            _ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);

            if (e.Header.FileType != SGUFIFileType.ELS)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["CLIQ2037"]);
                e.Cancel = true;
                return;
            }

            // Only version 2.0 exactly is accepted. A 2.1 or a 1.0 header is refused and the parse
            // is cancelled.
            if (e.Header.Version.Major != 2 || e.Header.Version.Minor != 0)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["CLIQ2036"]);
                e.Cancel = true;
                return;
            }

            e.Cancel = false;
        }

        /// <summary>
        /// Accepts the file only if it was created by one of three software models; any other
        /// creator cancels with a message.
        /// </summary>
        private void SGUFIParser_ReadCreatorInformationEvent(object sender, SGUFIReadCreatorInformationEventArgs e)
        {
            _ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            _ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");

            if (
                    (e.CreatorInformation.SoftwareModel != SGUFISoftwareModel.CLIQFactory) &&
                    (e.CreatorInformation.SoftwareModel != SGUFISoftwareModel.DPlus) &&
                    (e.CreatorInformation.SoftwareModel != SGUFISoftwareModel.DPlusUSA)
                )
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["CLIQ2027"]);
                e.Cancel = true;
                return;
            }

            e.Cancel = false;
        }

        /// <summary>
        /// Checks that the file was exported for ElvoTor. An empty list and a list without an
        /// ElvoTor entry are refused with different messages.
        /// </summary>
        private void SGUFIParser_ReadTargetInformationEvent(object sender, SGUFIReadTargetInformationEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");

            // An empty target list is refused with its own message, before the search for a
            // ElvoTor target.
            if (e.TargetInformation.TargetInformationList.Count == 0)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["CLIQ2034"]);
                e.Cancel = true;
                return;
            }

            Int32 numberOfTargetInformations = e.TargetInformation.TargetInformationList.Count;
            bool foundCLIQAccessManager = false;
            // One ElvoTor entry anywhere in the target list is enough to accept the file.
            // Other targets beside it are ignored.
            for (int i = 0; i < numberOfTargetInformations; i++)
            {
                if (e.TargetInformation.TargetInformationList[i].SoftwareModel == SGUFISoftwareModel.ElvoTor)
                {
                    foundCLIQAccessManager = true;
                    break;
                }
            }

            if (!foundCLIQAccessManager)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["CLIQ2027"]);
                e.Cancel = true;
                return;
            }

            e.Cancel = false;
        }

        /// <summary>
        /// Runs the checks in a fixed order: user confirmation, key match, database existence for
        /// the mode, and version for extensions. The version is stored only when all of them pass,
        /// so a cancelled preview leaves _previewVersionForSave unchanged. For example, in
        /// Extension mode with version 5 stored locally, a file at version 4 is refused and a file
        /// at version 5 or 6 is accepted.
        /// </summary>
        private void SGUFIParser_ReadPreviewInformationEvent(object sender, SGUFIReadPreviewInformationEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");

            string confirmationText = GenerateContentForConfirmELSImportDialog(e.PreviewInformation);

            // Any answer other than Yes, including closing the dialog, cancels before any key or
            // database check runs.
            if (this.MessageDialogManager.ShowQuestion_No_Yes(confirmationText) != MessageDialogButtonType.Yes)
            {
                e.Cancel = true;
                return;
            }

            // The inserted key's MKS must equal the file's system number exactly. The comparison
            // is an ordinal string comparison, with no trimming.
            if (this.InsertedCKey.MKS != e.PreviewInformation.SystemNumber)
            {
                this.MessageDialogManager.ShowError(this.LanguageManager["CLIQ2029"]);
                e.Cancel = true;
                return;
            }

            bool systemExists = this.ExistsSystemInDatabase(e.PreviewInformation.SystemNumber);

            // An extension needs the base system already in the local database.
            if(this.ImportMode == SGUFIImportMode.Extension && systemExists == false)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["No se puede ampliar la instalación, porque no se dispone de la instalación base en la base de datos local"]);
                e.Cancel = true;
                return;
            }

            // A first import is refused when the system already exists locally. Modes other than
            // these two skip both existence checks.
            if( this.ImportMode == SGUFIImportMode.FirstImport && systemExists == true) 
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["No se puede importar la instalación, porque ya existe en la base de datos local"]);
                e.Cancel = true;
                return;
            }

            if (this.ImportMode == SGUFIImportMode.Extension)
            {
                // The helper returns true only if the system exists and the new version is at
                // least the stored one. An equal version therefore passes.
                if (
                        this.ExistsSystemAndNewSystemVersionIsgraterInDatabaseBySystemNumber
                        (e.PreviewInformation.SystemNumber, e.PreviewInformation.Version) == false
                )
                {
                    this.MessageDialogManager.ShowInformation(this.LanguageManager["Ya existe una versión de la instalación extendida en la base de datos con un número de versión mayor o igual"]);
                    e.Cancel = true;
                    return;
                }
            }

            this._previewVersionForSave = e.PreviewInformation.Version;
            e.Cancel = false;
        }

        /// <summary>
        /// Cancel is first cleared and then set again only for more than one system. A list with
        /// zero or one system passes.
        /// </summary>
        private void SGUFIParser_SystemListReadEvent(object sender, SGUFISystemListReadEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");
            e.Cancel = false;

            if (e.TableOfSystems.NumberOfSystems > 1)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["Esta aplicación no da soporte a la importación de más de una instalación en un mismo fichero. La aplicación no va a procesar el fichero."]);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The password is checked with a maximum length of 3. e.OK is set to true only on success;
        /// on failure a message is shown and e.OK is not touched here.
        /// </summary>
        private void SGUFIParser_CheckPasswordEvent(object sender, SGUFICheckPasswordEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");
            const int passwordMaxLength = 3;
            bool checkPasswordOK = ServiceLocator.Current.GetService<IPasswordActions>().CheckPassword(e.Password, passwordMaxLength);
            if (!checkPasswordOK)
            {
                this.MessageDialogManager.ShowInformation(this.LanguageManager["CLIQ2020"]);
                return;
            }

            e.OK = true;
        }

        private void SGUFIParser_ShowCommentEvent(object sender, SGUFIShowCommentEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");

            // Builds the dialog text as the title, one blank line, then the comment body.
            string commentTxt = e.CommentInformation.Title;
            commentTxt += Environment.NewLine;
            commentTxt += Environment.NewLine;
            commentTxt += e.CommentInformation.Comment;

            // The comment type picks the dialog kind. Unknown types fall back to an information
            // dialog, the same as Info.
            switch (e.CommentInformation.CommentType)
            {
                case SGUFICommentType.Info:
                    this.MessageDialogManager.ShowInformation(commentTxt);
                    break;
                case SGUFICommentType.Warning:
                    this.MessageDialogManager.ShowWarning(commentTxt);
                    break;
                case SGUFICommentType.Question:
                    this.MessageDialogManager.ShowQuestion(commentTxt);
                    break;
                default:
                    this.MessageDialogManager.ShowInformation(commentTxt);
                    break;
            }
            return;
        }

        /// <summary>
        /// Decides whether the parser reads a system entry. It reads the entry only when the system
        /// number in its ID text matches the inserted key's MKS.
        /// </summary>
        private void SGUFIParser_DecideReadSystemEvent(object sender, SGUFIDecideReadSystemEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");

            string systemNumberStr = "";
            // The system number is taken from the first 15 characters of IDText and trimmed. For
            // example, "123456789012345EXTRA" gives "123456789012345", and a shorter text such as
            // "  9876  " is trimmed whole to "9876".
            if (e.System.IDText.Length >= 15)
            {
                systemNumberStr = e.System.IDText.Substring(0, 15).Trim();
            }
            else
            {
                systemNumberStr = e.System.IDText.Trim();
            }

            if (systemNumberStr != this.InsertedCKey.MKS)
            {
                e.Read = false;
                return;
            }

            e.Read = true;
        }

        /// <summary>
        /// Sets the bar mode to (true, true) and then a progress text for each trick type the
        /// parser resolves. Free and unlisted types keep the current text.
        /// </summary>
        private void SGUFIParser_ResolveGeneralTrickEvent(object sender, SGUFIResolveTrickEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ImportELS, true, true);

            switch (e.TrickType)
            {
                case SGUFITrickType.Free:
                    return;
                case SGUFITrickType.Password:
                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2039"], "");
                    return;
                case SGUFITrickType.Noise:
                case SGUFITrickType.ASCIIChange:
                case SGUFITrickType.CesarTable:
                case SGUFITrickType.Comment:
                case SGUFITrickType.Ghost:
                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2032"], "");
                    return;
                case SGUFITrickType.Compression:
                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2038"], "");
                    return;
                case SGUFITrickType.DES:
                case SGUFITrickType.TripleDES:
                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2040"], "");
                    return;
                case SGUFITrickType.CRC:
                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2035"], "");
                    return;
                case SGUFITrickType.CreatorInfoCoded:
                case SGUFITrickType.TargetInfoCoded:
                case SGUFITrickType.PreviewInfo:
                    this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Rebuilds the progress label and bar for each section, then reads only the sections in
        /// the list below. Any other section is skipped, including some, such as RemotePDs,
        /// EncryptedFirmwares and CylGroups, that PrintSectionName still has names for.
        /// </summary>
        private void SGUFIParser_DecideReadSectionEvent(object sender, SGUFIDecideReadSectionEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);

            // SectionIndex1B is 1-based, so the label shows positions such as 3 of 12, not 2 of
            // 12.
            this._progressViewActualSectionCounter = e.SectionIndex1B;
            this._progressViewNumberOfSections = e.NumberOfSections;
            this._ProgressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.ImportELS, true, false);

            // The label has the form "<key>: 3 <key> 12 <key> <section name>", with localized text
            // at each key.
            this._progressViewActualSectionText =
                this.LanguageManager["CLIQ2042"] + ": " +
                this._progressViewActualSectionCounter.ToString() +
                " " + this.LanguageManager["CLIQ2043"] + " " +
                this._progressViewNumberOfSections.ToString() +
                " " + this.LanguageManager["CLIQ2044"] + " " +
                this.PrintSectionName(e.Section.SectionType);

            // The bar is reset to a range of 0 to this section's record count, starting at 0.
            // SGUFIParser_RecordReadEvent then advances it.
            this._ProgressViewActions.SetProgressViewTextAndProgressBarData(ViewProgressTaskIDs.ImportELS, this._progressViewActualSectionText, 0, e.Section.Records, 0);

            switch (e.Section.SectionType)
            {
                // secciones que nos interesan port temas legacies
                case SGUFISectionType.CatalogHeader:
                case SGUFISectionType.CatalogFamilies:
                case SGUFISectionType.CatalogProducts:
                case SGUFISectionType.CKeys:
                case SGUFISectionType.Cylinders:
                case SGUFISectionType.CylsDoors:
                case SGUFISectionType.DoorByKey:
                case SGUFISectionType.DoorCylPositions:
                case SGUFISectionType.Doors:
                case SGUFISectionType.ElectronicKeys:
                case SGUFISectionType.Groups:
                case SGUFISectionType.ElectronicProducts:
                case SGUFISectionType.Firmwares:
                case SGUFISectionType.MechanicalKeys:
                case SGUFISectionType.MechanicalPositions:
                case SGUFISectionType.SystemFreeInfo:
                case SGUFISectionType.SystemProducts:
                case SGUFISectionType.Systems:
                case SGUFISectionType.SystemCounters:
                case SGUFISectionType.SystemPersons:
                case SGUFISectionType.SystemCLIQInfo:
                case SGUFISectionType.Security:
                case SGUFISectionType.Accesses:
                case SGUFISectionType.Downloaders:
                case SGUFISectionType.Maps:
                case SGUFISectionType.CylsPositions:
                    e.Read = true;
                    return;
                default:

                    break;
            }

            // Reached only from the default branch, so unlisted section types are not read.
            e.Read = false;
        }

        /// <summary>
        /// Moves the bar to the 1-based index of each record within the range set for the section.
        /// Record 7 of 40 shows as 7 out of 40.
        /// </summary>
        private void SGUFIParser_RecordReadEvent(object sender, SGUFIRecordReadEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.ImportELS, 0, e.NumberOfRecords, e.RecordIndex1B);
        }

        /// <summary>
        /// Marks the system as handled once the parser has read it; nothing else is done with it
        /// here.
        /// </summary>
        private void SGUFIParser_ReadSystemEvent(object sender, SGUFIReadSystemEventArgs e)
        {
            this._ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ImportELS);
            this._ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.ImportELS, this.LanguageManager["CLIQ2011"], "");
            e.Done = true;
        }

        /// <summary>
        /// Builds the text of the Yes/No question shown by the preview handler: an opening line, a
        /// blank line, one line each for system number, project, version and export date, an
        /// optional modify-date line, another blank line, and a closing line.
        /// </summary>
        private string GenerateContentForConfirmELSImportDialog(SGUFIPreviewInformationStandard psi)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this.LanguageManager["CLIQ2024"]); // IMPORT_EXTENSION_STARTING
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);
            sb.Append(string.Format(this.LanguageManager["CLIQ2021"], psi.SystemNumber)); // IMPORT_EXTENSION_IN_SYSTEM_NUMBER
            sb.Append(Environment.NewLine);
            sb.Append(string.Format(this.LanguageManager["CLIQ2019"], psi.Project)); // IMPORT_EXTENSION_IN_SYSTEM_PROJECT
            sb.Append(Environment.NewLine);
            sb.Append(string.Format(this.LanguageManager["CLIQ2022"], psi.Version.ToString())); // IMPORT_EXTENSION_IN_SYSTEM_VERSION
            sb.Append(Environment.NewLine);
            sb.Append(string.Format(this.LanguageManager["CLIQ2017"], (new ElvoTor.Utils.DateAndTimes.DateAndTimeUtils()).PrintDateAndTime(psi.ExportDate))); // IMPORT_EXTENSION_IN_EXPORT_DATE
            sb.Append(Environment.NewLine);
            // DateTime.MinValue is taken to mean no modify date, so the line is left out of the
            // dialog.
            if (psi.ModifyDate != DateTime.MinValue)
            {
                sb.Append(string.Format(this.LanguageManager["CLIQ2018"], (new ElvoTor.Utils.DateAndTimes.DateAndTimeUtils()).PrintDateAndTime(psi.ModifyDate))); // IMPORT_EXTENSION_IN_MODIFY_DATE
                sb.Append(Environment.NewLine);
            }
            sb.Append(Environment.NewLine);

            sb.Append(this.LanguageManager["CLIQ2025"]); // IMPORT_EXTENSION_ENDING
            return sb.ToString();
        }

        /// <summary>
        /// The parameter name says the number is expected without its check character, and the
        /// preview's system number is passed unchanged.
        /// </summary>
        private bool ExistsSystemInDatabase(string systemNumberWithoutCheckCharacter)
        {
            return ServiceLocator.Current.GetService<ISystemsService>().ExistsSystemInDatabaseBySystemNumber(systemNumberWithoutCheckCharacter);
        }

        /// <summary>
        /// Three outcomes: not found, shown by -1, gives false; new version at least the stored one
        /// gives true; a lower version gives false. For example, stored 5 with new 5 is true,
        /// stored 5 with new 4 is false.
        /// </summary>
        private bool ExistsSystemAndNewSystemVersionIsgraterInDatabaseBySystemNumber(string systemNumberWithoutCheckCharacter, int newSystemVersionLong)
        {
            long lastVersionLongInDatabase = ServiceLocator.Current.GetService<ISystemsService>().GetSystemVersionInDatabaseBySystemNumber(systemNumberWithoutCheckCharacter);

            if (lastVersionLongInDatabase == -1) // !existe en la base de datos
                return false;

            if (newSystemVersionLong >= lastVersionLongInDatabase) // si la nueva versión de la instalación es mayor o igual a la instalación que existe en la base de datos
                return true;

            return false; // si existe la instalación y la nueva versión es inferior
        }

        /// <summary>
        /// Maps a section type to its localized name for the progress label. Types without a name
        /// of their own, listed or not, share the fallback key.
        /// </summary>
        private string PrintSectionName(SGUFISectionType sectionType)
        {
            switch (sectionType)
            {
                case SGUFISectionType.CatalogHeader:
                    return this.LanguageManager["CLIQ2052"];
                case SGUFISectionType.CatalogFamilies:
                    return this.LanguageManager["CLIQ2053"];
                case SGUFISectionType.CatalogProducts:
                    return this.LanguageManager["CLIQ2054"];
                case SGUFISectionType.Systems:
                    return this.LanguageManager["CLIQ2055"];
                case SGUFISectionType.SystemFreeInfo:
                    return this.LanguageManager["CLIQ2056"];
                case SGUFISectionType.SystemCounters:
                    return this.LanguageManager["CLIQ2057"];
                case SGUFISectionType.SystemPersons:
                    return this.LanguageManager["CLIQ2058"];
                case SGUFISectionType.SystemCLIQInfo:
                    return this.LanguageManager["CLIQ2059"];
                case SGUFISectionType.Security:
                    return this.LanguageManager["CLIQ2060"];
                case SGUFISectionType.CKeys:
                    return this.LanguageManager["CLIQ2061"];
                case SGUFISectionType.Cylinders:
                    return this.LanguageManager["CLIQ2062"];
                case SGUFISectionType.MechanicalPositions:
                    return this.LanguageManager["CLIQ2063"];
                case SGUFISectionType.MechanicalKeys:
                    return this.LanguageManager["CLIQ2064"];
                case SGUFISectionType.Groups:
                    return this.LanguageManager["CLIQ2065"];
                case SGUFISectionType.ElectronicKeys:
                    return this.LanguageManager["CLIQ2066"];
                case SGUFISectionType.Firmwares:
                    return this.LanguageManager["CLIQ2067"];
                case SGUFISectionType.ElectronicProducts:
                    return this.LanguageManager["CLIQ2068"];
                case SGUFISectionType.Downloaders:
                    return this.LanguageManager["CLIQ2069"];
                case SGUFISectionType.RemotePDs:
                    return this.LanguageManager["CLIQ2070"];
                case SGUFISectionType.Doors:
                    return this.LanguageManager["CLIQ2071"];
                case SGUFISectionType.CylsDoors:
                    return this.LanguageManager["CLIQ2072"];
                case SGUFISectionType.DoorCylPositions:
                    return this.LanguageManager["CLIQ2073"];
                case SGUFISectionType.CylsPositions:
                    return this.LanguageManager["CLIQ2074"];
                case SGUFISectionType.DoorByKey:
                    return this.LanguageManager["CLIQ2075"];
                case SGUFISectionType.SystemProducts:
                    return this.LanguageManager["CLIQ2076"];
                case SGUFISectionType.Accesses:
                    return this.LanguageManager["CLIQ2077"];
                case SGUFISectionType.Maps:
                    return this.LanguageManager["CLIQ2078"];
                case SGUFISectionType.EncryptedFirmwares:
                    return this.LanguageManager["CLIQ2079"];
                case SGUFISectionType.CylGroups:
                    return this.LanguageManager["CLIQ2080"];
                case SGUFISectionType.PreviousTaskList:
                case SGUFISectionType.TaskList:
                case SGUFISectionType.Schedules:
                case SGUFISectionType.CKeysNotInCylinder:
                case SGUFISectionType.Company:
                case SGUFISectionType.HandOuts:
                case SGUFISectionType.HandOutsHistoricHeader:
                case SGUFISectionType.HandOutsHistoricDetails:
                case SGUFISectionType.Persons:
                case SGUFISectionType.DoorByPerson:
                default:
                    return this.LanguageManager["CLIQ2046"];
            }
        }

        /// <summary>
        /// Runs as the progress view's task. It creates a new parser, subscribes all twelve
        /// handlers, and parses the file. Because the task returns nothing, a non-null context is
        /// published as a ParseELSFileResultParameter, which is what ParseFile looks for. A null
        /// context publishes nothing, so ParseFile treats it as cancelled.
        /// </summary>
        private void ParseELSFile(string filePath)
        {
            try
            {
                ISGUFI sgufiParser = new SGUFI();
                sgufiParser.ReadHeaderEvent += new SGUFIReadHeaderEventHandler(SGUFIParser_ReadHeaderEvent);
                sgufiParser.ReadCreatorInformationEvent += new SGUFIReadCreatorInformationEventHandler(SGUFIParser_ReadCreatorInformationEvent);
                sgufiParser.ReadTargetInformationEvent += new SGUFIReadTargetInformationEventHandler(SGUFIParser_ReadTargetInformationEvent);
                sgufiParser.ReadPreviewInformationEvent += new SGUFIReadPreviewInformationEventHandler(SGUFIParser_ReadPreviewInformationEvent);
                sgufiParser.SystemListReadEvent += new SGUFISystemListReadEventHandler(SGUFIParser_SystemListReadEvent);
                sgufiParser.CheckPasswordEvent += new SGUFICheckPasswordEventHandler(SGUFIParser_CheckPasswordEvent);
                sgufiParser.ShowCommentEvent += new SGUFIShowCommentEventHandler(SGUFIParser_ShowCommentEvent);
                sgufiParser.DecideReadSystemEvent += new SGUFIDecideReadSystemEventHandler(SGUFIParser_DecideReadSystemEvent);
                sgufiParser.DecideReadSectionEvent += new SGUFIDecideReadSectionEventHandler(SGUFIParser_DecideReadSectionEvent);
                sgufiParser.RecordReadEvent += new SGUFIRecordReadEventHandler(SGUFIParser_RecordReadEvent);
                sgufiParser.ReadSystemEvent += new SGUFIReadSystemEventHandler(SGUFIParser_ReadSystemEvent);
                sgufiParser.ResolveGeneralTrickEvent += new SGUFIResolveTrickEventHandler(SGUFIParser_ResolveGeneralTrickEvent);
                // The parse drives the handlers above in the parser's own event order. Any handler
                // that sets Cancel stops the import.
                SGUFIImportContext importContext = sgufiParser.ParsetELSFile(filePath);
                if (importContext != null)
                {
                    this.ParameterManager.AddParameter(new ParseELSFileResultParameter(importContext));
                }
            }
            catch (Exception exc)
            {
                // On failure the view is closed, the exception is handed to
                // ThrowProgressException, and an error dialog follows if that call returns.
                this._ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ImportELS);
                this._ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.ImportELS, exc);

                this.MessageDialogManager.ShowError(this.LanguageManager["CLIQ2025"]);
                return;
            }
            finally
            {
                // Closes the progress view on every path, success included, so the view never
                // stays open after the task ends.
                this._ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.ImportELS);
            }
        }
    }
}
