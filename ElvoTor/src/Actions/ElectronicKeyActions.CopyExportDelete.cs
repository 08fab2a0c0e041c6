/*
 * Copies one electronic key onto another, exports a key's audit trail to a CSV file, and deletes
 * an electronic key. The copy passes data between its dialogs through the parameter manager. Each
 * dialog leaves a result parameter, and if that parameter is missing the copy stops. The database
 * writes for a copy or a delete run inside one transaction scope, and a message announces the
 * changed or deleted key.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.KeyLines;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.AuditTrail;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Cylinders;
using ElvoTor.Views.KeyBrokenLost;
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Transactions;
using ActionsInterface = ElvoTor.Actions.Interfaces.IElectronicKeyActions;

namespace ElvoTor.Actions
{
    public partial class ElectronicKeyActions : ActionsBase, ActionsInterface
    {
        /// <summary>
        /// Asks for the target key and the copy options, then copies the source key onto it. Both
        /// chosen parameters are added again afterwards, because the caller reads them.
        /// </summary>
        public bool CopyElectronicKey(ElectronicKey sourceKey)
        {
            // The source key and the dialog title reach the selection view as a parameter, and the
            // view reports its choice back as a SelectedBrokenLostKeyParameter.
            ParameterManager.AddParameter(new SetupBrokenLostKeyListParameter(sourceKey, LanguageManager["ACTIONS_ELECTRONICKEYACTIONS_COPYKEY_TITLE"]));
            ViewManager.ShowViewDialog<ViewSelectBrokenLostKeyList>(nameof(ViewSelectBrokenLostKeyList));
            // If the parameter is absent, no key was chosen, so the method returns false and
            // nothing is written.
            if (!ParameterManager.ExistsParameter<SelectedBrokenLostKeyParameter>())
            {
                return false;
            }

            SelectedBrokenLostKeyParameter selectedKeyParameter = ParameterManager.GetParameter<SelectedBrokenLostKeyParameter>();
            ElectronicKey targetKey = selectedKeyParameter.ElectronicKey;
            // A chosen parameter can still carry a null key, and that case also returns false.
            if (targetKey == null)
            {
                return false;
            }

            // The access selection view gets both keys and answers with a
            // CopyKeyAccessesSelectedParameter holding the CopyKey and CopyCylinder flags.
            ParameterManager.AddParameter(new KeysToCopyParameter(sourceKey, targetKey));
            ViewManager.ShowViewDialog<ViewSelectCopyKeyAccesses>(nameof(ViewSelectCopyKeyAccesses));
            if (!ParameterManager.ExistsParameter<CopyKeyAccessesSelectedParameter>())
            {
                return false;
            }

            CopyKeyAccessesSelectedParameter optionsParameter = ParameterManager.GetParameter<CopyKeyAccessesSelectedParameter>();

            ProgressViewActions.ShowProgressView(ViewProgressTaskIDs.CopyElectronicKey, LanguageManager["ACTIONS_ELECTRONICKEYACTIONS_COPYKEY_TITLE"], false, string.Empty, () =>
            {
                // All writes below share one scope, so if any copy step or the final update throws
                // before Complete, nothing from this copy is committed.
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    if (optionsParameter.CopyKey)
                    {
                        // Dynamic keys have their own copy routine, and every other device type
                        // goes through the general one.
                        if (targetKey.DeviceType == KeyDeviceType.DynamicKey)
                        {
                            CopyDynamicKeyInformation(sourceKey, targetKey);
                        }
                        else
                        {
                            CopyElectronicKeyInformation(sourceKey, targetKey);
                        }
                    }

                    if (optionsParameter.CopyCylinder)
                    {
                        // The access copy does not depend on CopyKey, so either option, both or
                        // neither may apply.
                        CopySingleElectronicKeyAccessesInElectronicKey(sourceKey, targetKey);
                    }

                    // The target key is saved even when neither option was set.
                    ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(targetKey);
                    scope.Complete();
                }
            }, true);

            // The message carries the target key, the one that changed, not the source.
            MessageManager.Send(new ElectronicKeyUpdatedMessage(targetKey));

            ParameterManager.AddParameter(selectedKeyParameter);
            ParameterManager.AddParameter(optionsParameter);
            return true;
        }

        /// <summary>
        /// Returns -1, meaning no reading: the device API offers no battery readout.
        /// </summary>
        public int CheckBatteryStatus(ElectronicKey electronicKey)
        {
            return -1;
        }

        public void ExportAuditTrailCSV(ObservableCollection<ViewAuditTrailKeyItem> items, ElectronicKey key)
        {
            DateTime dtNow = DateTime.Now;
            // The name joins the localized text with spaces turned to underscores, the key
            // marking, the system number and a zero-padded timestamp; for example, a time of
            // 9:05:03 becomes 09-05-03.
            string suggestedFilename = $"{LanguageManager[34300].Replace(' ', '_')}_{key.Marking}_{ProgramContext.Current.System.CurrentSystem.SystemNumber}_{dtNow.Year:0000}-{dtNow.Month:00}-{dtNow.Day:00}_{dtNow.Hour:00}-{dtNow.Minute:00}-{dtNow.Second:00}.csv";
            // The save dialog opens in My Documents with the suggested name, and a null or empty
            // result counts as cancelled.
            string location = FileDialogManager.SaveCSVDialog(Path.Combine(LocationManager.GetMyDocumentsLocation(), suggestedFilename));

            if (string.IsNullOrEmpty(location))
            {
                return;
            }

            using (StreamWriter writer = new StreamWriter(location))
            using (CsvWriter csvWriter = new CsvWriter(writer, CultureInfo.CurrentCulture, false))
            {
                // Columns come from the public properties of ViewAuditTrailKeyItem, written in the
                // order of the collection.
                csvWriter.WriteRecords(items);
            }

            // The confirmation appears only after both writers are disposed, so the file has been
            // flushed and closed.
            MessageDialogManager.ShowInformation(LanguageManager[38359]);
        }

        public void DeleteElectronicKey(KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter)
        {
            // Any answer other than Yes leaves the key untouched.
            if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager["ACTIONS_ELECTRONICKEYACTIONS_DELETE_QUESTION"]) != MessageDialogButtonType.Yes)
            {
                return;
            }

            try
            {
                using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
                {
                    ServiceLocator.Current.GetService<IElectronicKeysService>().DeleteElectronicKey(keyListItemElectronicKeyAdapter.UnderlyingElectronicKey);
                    scope.Complete();
                }

                // The deleted message is sent only after the scope commits; if the delete throws,
                // the message is skipped and the exception is logged and shown.
                MessageManager.Send(new ElectronicKeyDeletedMessage(keyListItemElectronicKeyAdapter));
            }
            catch (Exception e)
            {
                LogManager.LogException(e);
                MessageDialogManager.ShowException(e);
            }
        }

        /// <summary>
        /// Puts the old access types back at the indexes they were changed at, in memory only.
        /// </summary>
        private void RestorePreviousAccesses(Accesses accesses, List<int> accessIndexes, List<AccessTypes> oldAccessTypes)
        {
            // The two lists pair up by position, so oldAccessTypes must have at least as many
            // entries as accessIndexes.
            for (int i = 0; i < accessIndexes.Count; i++)
            {
                accesses.SetAccess(accessIndexes[i], oldAccessTypes[i]);
            }
        }
    }
}
