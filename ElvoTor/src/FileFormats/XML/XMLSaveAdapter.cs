/*
 * Writes an imported XML system into the application, shows progress while doing so, and undoes
 * the work when it fails. Save builds one XMLAdapterContext and hands SaveProcess to the progress
 * view. SaveProcess first checks or sets the configured AA code, then runs fourteen adapters in a
 * fixed order, then final operations, and last stores the raw data as a backwards-storage
 * document. Every adapter reads and writes the same shared context. When anything throws, Save
 * logs it, shows a message and calls RollBackSaveXML. RollBackSaveXML restores the AA code and
 * deletes the partly saved system, using the flags and ID kept in that context.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.FileFormats.XML.Adapters;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using System;
using System.Reflection;

namespace ElvoTor.FileFormats.XML
{
    public class XMLSaveAdapter
    {
        /// <summary>
        /// Replaced on each Save call. It is the only state that SaveProcess, the adapters and the
        /// rollback methods share, so rollback always acts on the context of the most recent Save.
        /// </summary>
        private XMLAdapterContext _adapterContext;

        /// <summary>
        /// Backing fields for the lazy properties below. Each stays null until its property first
        /// resolves it through ServiceLocator, and is then reused for the life of this instance.
        /// </summary>
        private IProgressViewActions progressViewActions;

        private ILanguageManager languageManager;

        private ILogManager logManager;

        private IMessageDialogManager messageDialogManager;

        private IProgressViewActions _progressViewActions
        {
            get
            {
                if (progressViewActions == null)
                {
                    progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return progressViewActions;
            }
        }

        private ILanguageManager _languageManager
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

        private ILogManager _logManager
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

        private IMessageDialogManager _messageDialogManager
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

        public XMLSaveAdapter()
        { }

        /// <summary>
        /// Returns true only when the progress view returns without throwing. On any exception it
        /// logs, shows one message, rolls back and returns false. supportMode is only passed into
        /// the adapter context.
        /// </summary>
        public bool Save(XMLImportContext context, CLIQAPIElementIdentity insertedCKey, CLIQAPIPDPort cKeyPDPort, bool supportMode = false)
        {
            // The AA company is passed on its own as well as inside insertedCKey. Because this
            // line sits outside the try, a null context or key throws straight to the caller, with
            // no rollback.
            _adapterContext = new XMLAdapterContext(context.Data, context.Issues, insertedCKey.AACompany, insertedCKey, cKeyPDPort, supportMode);

            try
            {
                // SaveProcess is passed as the work delegate. context.IDSystem is copied back only
                // after this call returns normally, so a failed save never updates the caller's
                // context.
                _progressViewActions.ShowProgressView(ViewProgressTaskIDs.SaveXML, _languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_TITLE],
                                                    true, _languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_SAVE_XML_INFO], SaveProcess,
                                                    true);

                // IDSystem is read from the adapter context, which the adapters fill in during the
                // save.
                context.IDSystem = _adapterContext.IDSystem;

                return true;
            }
            catch (TargetInvocationException ex)
            {
                // A failure that arrives wrapped in TargetInvocationException is judged by its
                // InnerException. A CustomException gets its own user text, a cancellation gets an
                // information message rather than an error, and anything else gets the generic
                // error text.
                _logManager.LogException(ex.InnerException);

                if (ex.InnerException is CustomException)
                {
                    _messageDialogManager.ShowError(((CustomException)ex.InnerException).ToUserText());
                }
                else if (ex.InnerException is OperationCanceledException)
                {
                    _messageDialogManager.ShowInformation(_languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_OPERATION_CANCELED]);
                }
                else
                {
                    _messageDialogManager.ShowError(_languageManager[EmbeddedLanguageStrings.UI_EXCEPTION_ERROR]);
                }

                RollBackSaveXML();

                return false;
            }
            catch (CustomException ex)
            {
                _logManager.LogException(ex);

                _messageDialogManager.ShowError(ex.ToUserText());

                RollBackSaveXML();

                return false;
            }
            catch (Exception ex)
            {
                _logManager.LogException(ex);

                _messageDialogManager.ShowError(_languageManager[EmbeddedLanguageStrings.UI_EXCEPTION_ERROR]);

                RollBackSaveXML();

                return false;
            }
        }

        /// <summary>
        /// Runs before any adapter writes data, so an incompatible code stops the import before
        /// anything is saved. The previous code is kept in the context so that rollback can put it
        /// back.
        /// </summary>
        private void UpdateConfigurationAACode()
        {
            IConfigurationService _configurationService = ServiceLocator.Current.GetService<IConfigurationService>();

            _adapterContext.PreviousAACode = _configurationService.GetConfigurationAACode();

            // Parsed before the branch, so a malformed MKSID throws even when the stored code is
            // about to be overwritten.
            byte systemAACode = GetSystemAACodeValue(_adapterContext);

            // When the stored code's Value is 0, the inserted key's company code is written
            // without comparing it to MKSID. The flag is then set so that rollback can undo this
            // change.
            if (_adapterContext.PreviousAACode.Value == 0)
            {
                _configurationService.UpdateConfigurationAACode(AACode.FromCLIQAACompany(_adapterContext.InsertedCKey.AACompany));

                _adapterContext.ConfigurationAACodeUpdated = true;
            }
            else if (_adapterContext.PreviousAACode.Value != AACode.FromByte(systemAACode).Value)
            {
                throw new SystemsImportingAACodeNotCompantibleWithCurrentDatabaseException(null);
            }
        }

        /// <summary>
        /// Takes the text before the first '|' in MKSID and parses it as a byte. "12|ABC" gives 12,
        /// and a string with no '|' is parsed whole. byte.Parse throws on non-numeric text or
        /// values above 255, and a null MKSID throws before parsing.
        /// </summary>
        private byte GetSystemAACodeValue(XMLAdapterContext _adapterContext)
        {
            return byte.Parse(_adapterContext.Data.MKSID.Split(new char[] { '|' })[0]);
        }

        /// <summary>
        /// Every exception is logged and shown, and none is rethrown, so Save can still return
        /// false. Rollback errors never replace the original failure.
        /// </summary>
        private void RollBackSaveXML()
        {
            try
            {
                // The AA code is restored before the SystemSavingStarted check, so it is put back
                // even when no system data was written.
                if (_adapterContext.ConfigurationAACodeUpdated)
                {
                    ServiceLocator.Current.GetService<IConfigurationService>().UpdateConfigurationAACode(_adapterContext.PreviousAACode);
                }

                // This class never sets SystemSavingStarted. Unless the flag has been set on the
                // context, no rollback progress view is opened and nothing is deleted.
                if (!_adapterContext.SystemSavingStarted)
                {
                    return;
                }

                // Runs RollBackSaveXMLProcess under a separate progress task ID from the save,
                // with different boolean options.
                _progressViewActions.ShowProgressView(ViewProgressTaskIDs.RollBackSaveXML, _languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_TITLE],
                                                                    false, _languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_ROLLBACK_SAVE_XML_INFO], RollBackSaveXMLProcess);
            }
            catch (TargetInvocationException ex)
            {
                _messageDialogManager.ShowError(_languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_ROLLBACK_ERROR]);

                _logManager.LogException(ex);
            }
            catch (Exception ex)
            {
                _messageDialogManager.ShowError(_languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_ROLLBACK_ERROR]);

                _logManager.LogException(ex);
            }
        }

        /// <summary>
        /// The step order matters because all adapters share one context. Each step has the same
        /// pattern: increment the counter, set the "n/16" text, run one adapter, then check for
        /// cancellation. Any exception is passed to the progress view through
        /// ThrowProgressException and not handled here.
        /// </summary>
        private void SaveProcess()
        {
            // The format placeholders are the step number, the total, and the name of the section
            // being processed, in that order.
            string progressInfoText = _languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_SAVE_XML_INFO] + @"{0}/{1}: " + _languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_READING] + @"{2}";

            // numberOfProcesses is only used in the progress text. Tracing the counter, the
            // adapter steps show 1/16 through 14/16, final operations show 14/16, and backward
            // storage shows 15/16.
            int numberOfProcesses = 16, processNumber = 0;

            try
            {
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, _languageManager[EmbeddedLanguageStrings.VIEW_PROGRESS_SAVE_XML_PREPARATION], "");

                UpdateConfigurationAACode();

                _progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.SaveXML, true, false);

                // Cancellation is checked between every pair of steps and once before the first
                // adapter.
                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_MKSID]), "");
                // This first adapter handles the MKSID section, the same field
                // UpdateConfigurationAACode has just parsed.
                new XMLMKSInfoAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_KEYCUTTINGS_AND_COMBINATIONSLIST]), "");
                new XMLKeyCuttingsAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_KEYDATAGROUPSLIST]), "");
                new XMLKeyGroupsAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_KEYDATALIST]), "");
                new XMLCKeysAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_KEYOPERATIONLIST]), "");
                new XMLCLIQSecurityAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_MECHANICALKEYLIST]), "");
                new XMLMechanicalKeysAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_ELECTRONICKEYLIST]), "");
                new XMLElectronicKeysAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_CLIQCYLINDERGROUPLIST]), "");
                new XMLCLIQCylinderGroupsAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_CLIQCYLINDERLIST]), "");
                new XMLCylindersAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_PDCONTROLLISTEMLA]), "");
                new XMLRemotePDsAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_CONTROLLEDENTITYLIST]), "");
                new XMLAccessesAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_PERSONLIST]), "");
                new XMLPersonsAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_HANDOUTLIST]), "");
                new XMLHandOutsAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                processNumber++;
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_SYSTEMTAGS]), "");
                // This is the last of the fourteen counted adapter steps, so processNumber is 14
                // when the loop of steps ends.
                new XMLSystemCountersAdapter(_adapterContext).Save();

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                //Final operations

                _progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 0);

                // The counter is not incremented before this step, so this text reuses 14 from the
                // system-counters step.
                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_FINAL_OPERATIONS]), "");
                new XMLFinalOperationsAdapter(_adapterContext).Save();

                // Incremented after final operations, so the backward-storage text below shows 15.
                processNumber++;

                _progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

                _progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 0);

                _progressViewActions.SetProgressViewText(ViewProgressTaskIDs.SaveXML, string.Format(progressInfoText, processNumber,
                                    numberOfProcesses, _languageManager[EmbeddedLanguageStrings.XML_PARAMETER_SAVING_BACKWARD_STORAGE_DATA]), "");

                // This runs last and is not followed by a cancellation check. Once the adapters
                // have finished, the import can only be stopped here by an exception.
                CreateBackwardStorageDocument(_adapterContext);

                _progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, 1, 1);

                // The progress view is closed only on success. On failure, the view is left to
                // ThrowProgressException.
                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.SaveXML);
            }
            catch (Exception ex)
            {
                _progressViewActions.ThrowProgressException(ViewProgressTaskIDs.SaveXML, ex);
            }
        }

        /// <summary>
        /// Deletes the whole system identified by the context's IDSystem, then closes its progress
        /// view. Any failure goes to ThrowProgressException and then reaches RollBackSaveXML's
        /// handlers.
        /// </summary>
        private void RollBackSaveXMLProcess()
        {
            try
            {
                ServiceLocator.Current.GetService<ISystemsActions>().DeleteSystemFromDatabase(_adapterContext.IDSystem);

                _progressViewActions.CloseViewProgress(ViewProgressTaskIDs.RollBackSaveXML);
            }
            catch (Exception ex)
            {
                _progressViewActions.ThrowProgressException(ViewProgressTaskIDs.RollBackSaveXML, ex);
            }
        }

        /// <summary>
        /// Saves the imported data object under the system ID as an XML-type backwards-storage
        /// document. The ID must already be set by the earlier steps.
        /// </summary>
        private void CreateBackwardStorageDocument(XMLAdapterContext _adapterContext)
        {
            ServiceLocator.Current.GetService<IBackwardsStorageManager>().CreateDocumentInDatabase(_adapterContext.IDSystem, BackwardsStorageDocumentType.XML, _adapterContext.Data);
        }
    }
}
