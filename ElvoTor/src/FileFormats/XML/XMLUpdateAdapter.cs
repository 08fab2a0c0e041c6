/*
 * Applies an imported XML document as an update to an existing locking system. It runs a fixed
 * chain of section adapters inside one database transaction while a progress view reports each
 * step. Update builds one shared XMLAdapterContext from the import context, the inserted key
 * identity and its port, keeps it in a field, and hands UpdateAsync to the progress view as the
 * work to run. UpdateAsync passes that context to each adapter in turn, checks for cancellation
 * between steps, and stores the document through the backwards-storage manager before completing
 * the transaction. Exceptions that reach Update are logged, shown to the user and turn its result
 * into false.
 */
using System;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters;
using ElvoTor.FileFormats.XML.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Exceptions;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.FileFormats.XML
{
    /// <summary>
    /// Holds a single adapter context per instance, so a second Update call on the same object
    /// replaces the context of the first.
    /// </summary>
    public class XMLUpdateAdapter
    {

        #region Services
        /// <summary>
        /// Each service is looked up through ServiceLocator on first access and cached in its
        /// backing field, so the lookup happens at most once per instance while the field stays
        /// non-null.
        /// </summary>
        private IMessageDialogManager MessageDialogManager => _messageDialogManager ?? (_messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>());
        private IMessageDialogManager _messageDialogManager;
        protected ILogManager LogManager => _logManager ?? (_logManager = ServiceLocator.Current.GetService<ILogManager>());
        private ILogManager _logManager;
        protected ILanguageManager LanguageManager => _languageManager ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());
        private ILanguageManager _languageManager;
        private IProgressViewActions ViewProgressAction => _viewProgressAction ?? (_viewProgressAction = ServiceLocator.Current.GetService<IProgressViewActions>());
        private IProgressViewActions _viewProgressAction;
        #endregion
        /// <summary>
        /// Written by Update and read by the parameterless UpdateAsync, so UpdateAsync only has a
        /// context once Update has assigned one.
        /// </summary>
        private XMLAdapterContext AdapterContext;
        public XMLUpdateAdapter()
        {

        }

        public bool Update(XMLImportContext context, CLIQAPIElementIdentity insertedCKey, CLIQAPIPDPort cKeyPDPort)
        {
            // The company passed to the context is taken from the inserted key's AACompany, and
            // the same key identity and port travel with it to every adapter.
            AdapterContext = new XMLAdapterContext(context.Data, context.Issues, insertedCKey.AACompany, insertedCKey, cKeyPDPort, false);
            // Import mode is copied after construction because the constructor used here takes no
            // mode argument.
            AdapterContext.ImportMode = context.ImportMode;

            try
            {
                // UpdateAsync is passed as the work delegate of the UpdateXML task. Update returns
                // true whenever this call returns without throwing, and it does not inspect
                // anything else about how the work ended.
                ViewProgressAction.ShowProgressView(ViewProgressTaskIDs.UpdateXML,
                    LanguageManager[LanguageStrings.xmluiadapter_message_import_backup],
                    true,
                    LanguageManager[LanguageStrings.label_Import],
                    UpdateAsync,
                    true);

                return true;
            }
            catch (System.Reflection.TargetInvocationException targetException)
            {
                // The wrapped inner exception, not the wrapper, is what gets logged and classified
                // below.
                LogManager.LogException(targetException.InnerException);

                // Custom exceptions show their own user text, cancellation shows an information
                // message instead of an error, and anything else falls back to the generic import
                // error text.
                if (targetException.InnerException is CustomException)
                {
                    MessageDialogManager.ShowError(((CustomException)targetException.InnerException).ToUserText());
                }
                else if (targetException.InnerException is OperationCanceledException)
                {
                    MessageDialogManager.ShowInformation(LanguageManager[LanguageStrings.message_operation_cancelled]);
                }
                else
                {
                    MessageDialogManager.ShowError(LanguageManager[LanguageStrings.xmluiadapter_message_import_error]);
                }
                return false;
            }
            catch (CustomException localException)
            {
                // Covers a CustomException that reaches Update unwrapped, with the same user text
                // as the wrapped case.
                LogManager.LogException(localException);

                MessageDialogManager.ShowError(localException.ToUserText());
                return false;
            }
            catch (Exception e)
            {
                // Any other failure is logged in full but shown to the user only as the generic
                // import error.
                LogManager.LogException(e);

                MessageDialogManager.ShowError(LanguageManager[LanguageStrings.xmluiadapter_message_import_error]);
                return false;
            }
        }
        private void SaveDocumentInDatabase(XMLAdapterContext adapterContext)
        {
            // The whole context data is stored under the context's IDSystem as an XML document;
            // the manager is resolved on each call rather than cached like the services above.
            ServiceLocator.Current.GetService<IBackwardsStorageManager>().UpdateDocumentInDatabase(adapterContext.IDSystem, BackwardsStorageDocumentType.XML, adapterContext.Data);
        }
        private void UpdateAsync()
        {
            // Localized step line; for example, the third step renders as step 3 over 14 followed
            // by the key groups message.
            String progressTemplate = "◂ " + LanguageManager[LanguageStrings.label_Step] + " {0} " + LanguageManager[LanguageStrings.label_over] + " {1} " + "▸ : ◂ {2} ▸";
            // Fourteen displayed steps: twelve section adapters, then final operations as step 13
            // and the database save as step 14.
            Int32 progressTotal = 14;
            Int32 progress = 0;
            try
            {
                // Every adapter and the save run inside this scope. Complete is reached only after
                // all of them succeed, so any exception leaves the scope without Complete before
                // it is disposed.
                using (var transaction = ServiceLocator.Current.GetService<IDatabaseManager>().GenerateAsyncTransactionScope())
                {
                    ViewProgressAction.SetProgressViewBarMode(ViewProgressTaskIDs.UpdateXML, true, true);
                    // Cancellation is checked only between steps, so a running adapter always
                    // finishes its own step before a cancel request is seen.
                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    // The counter is raised before the text is set, so the first step is displayed
                    // as 1 rather than 0.
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_mks_info_update]), "");
                    // Each adapter is created fresh but receives the same AdapterContext, so each
                    // one sees whatever earlier adapters in this fixed order left in it.
                    new XMLMKSInfoAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_key_cuttings_update]), "");
                    new XMLKeyCuttingsAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_key_groups_update]), "");
                    new XMLKeyGroupsAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_key_update]), "");
                    new XMLCKeysAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_cliq_security_update]), "");
                    new XMLCLIQSecurityAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_mechanical_keys_update]), "");
                    new XMLMechanicalKeysAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_electronic_keys_update]), "");
                    new XMLElectronicKeysAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_cylinders_update]), "");
                    new XMLCylindersAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_cliq_cylinder_groups_update]), "");
                    new XMLCLIQCylinderGroupsAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_remote_pr_devices_update]), "");
                    new XMLRemotePDsAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_accesses_update]), "");
                    new XMLAccessesAdapter(AdapterContext).Update();

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    progress++;
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_system_counters_update]), "");
                    new XMLSystemCountersAdapter(AdapterContext).Update();
                    // From here the counter is raised after the step instead of before it; this
                    // keeps the numbering continuous, so final operations shows as 13.
                    progress++;

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    // The bar data is set to 0, 1, 0 before each of the last two steps, and set to
                    // 0, 1, 1 only after the transaction block has exited.
                    ViewProgressAction.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, 1, 0);
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_final_operations]), "");
                    new XMLFinalOperationsAdapter(AdapterContext).Update();
                    // Brings the counter to 14, so the save step below is shown as 14 over 14.
                    progress++;

                    ViewProgressAction.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                    ViewProgressAction.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, 1, 0);
                    ViewProgressAction.SetProgressViewText(ViewProgressTaskIDs.UpdateXML, String.Format(progressTemplate, progress, progressTotal, LanguageManager[LanguageStrings.xmluiadapter_message_db_save]), "");

                    //Save in database
                    SaveDocumentInDatabase(AdapterContext);

                    // Marks the transaction for commit only after the document save has returned,
                    // so a failing save leaves it uncompleted along with all adapter work.
                    transaction.Complete();
                }
                // Runs only after the using block has disposed the scope without an exception; the
                // error path below never closes the view here.
                ViewProgressAction.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, 1, 1);
                ViewProgressAction.CloseViewProgress(ViewProgressTaskIDs.UpdateXML);
            }
            catch (Exception e)
            {
                // Every exception from the steps, the save or the scope disposal is handed to the
                // progress view for this task instead of being handled here.
                ViewProgressAction.ThrowProgressException(ViewProgressTaskIDs.UpdateXML, e);
            }
        }
    }
}
