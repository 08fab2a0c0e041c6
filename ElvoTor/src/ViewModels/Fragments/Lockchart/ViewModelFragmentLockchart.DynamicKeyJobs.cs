/*
 * Runs the automatic programming of a dynamic electronic key: it raises a shared programming flag,
 * shows a progress alert while the jobs are programmed, and clears the key's pending status once
 * no replacement-key jobs remain. It then reports success or failure and asks the job list and
 * lockchart to refresh. UpdateKeyProgramming is called after each change of the flag in
 * ProgramContext.
 */
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.List;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.UIModel.Lockchart;
using ElvoTor.Utils;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        #region Methods...
        /// <summary>
        /// Exceptions thrown in the try block are caught below, so this async void method shows the
        /// error alert instead of letting them escape.
        /// </summary>
        private async void DynamicKeyJobsProgrammingDynamicKeyAutomatically(ElectronicKey electronicKey)
        {
            IDynamicKeyJobsService dynamicKeyJobsService = ServiceLocator.Current.GetService<IDynamicKeyJobsService>();

            try
            {
                // Every exit path resets this flag, so it is true only while this run is active.
                ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically = true;
                UpdateKeyProgramming();

                AlertManager.StartProgrammingDynamicKeyJobsAlert(electronicKey);

                // Its result only chooses the final alert; the pending-status cleanup below runs
                // either way.
                bool updatedSuccessfully = DynamicKeyJobsAlertOnProgramming(electronicKey, true);

                AlertManager.EndProgrammingDynamicKeyJobsAlert();

                // A key whose jobs are still queued for a replacement key keeps its pending
                // status.
                if (electronicKey.JobElementStatus == JobElementStatus.CurrentDynamicKeyPending)
                {
                    bool areThereJobsEnqueued = ServiceLocator.Current.GetService<ILOTJobsService>().AreThereJobsForReplacementKey(electronicKey.IDSystem, electronicKey.ID);

                    if (!areThereJobsEnqueued)
                    {
                        electronicKey.JobElementStatus = JobElementStatus.None;

                        // Saved while the status is None; the value set afterwards marks the key
                        // for display, e.g. CurrentKey when its ID matches the key being edited.
                        ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);

                        if (ProgramContext.Current.Lockchart.KeyBeingEdited != null)
                        {
                            electronicKey.JobElementStatus = ProgramContext.Current.Lockchart.KeyBeingEdited.ID == electronicKey.ID
                                ? JobElementStatus.CurrentKey
                                : JobElementStatus.None;
                        }
                        else
                        {
                            electronicKey.JobElementStatus = JobElementStatus.None;
                        }

                        MessageManager.Send(new DynamicKeyJobElementStatusChangedMessage(electronicKey));
                    }
                }

                // Small delay so the progress bar can catch up and finish displaying.
                await Task.Delay(500);

                if (updatedSuccessfully)
                {
                    AlertManager.ShowDynamicKeyJobsProgrammedSuccessfullyAlert(electronicKey);
                }
                else
                {

                    AlertManager.ShowDynamicKeyJobsErrorProgrammingAlert(electronicKey);

                }

                // Reset before the refresh messages so the job list and lockchart redraw without
                // the programming state.
                ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically = false;
                UpdateKeyProgramming();
                MessageManager.Send(new RefreshJobListRequestMessage());
                MessageManager.Send(new RefreshLockchartRequestMessage());
            }
            catch
            {
                // No refresh messages are sent on this path.
                AlertManager.ShowDynamicKeyJobsErrorProgrammingAlert(electronicKey);
                ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically = false;
                UpdateKeyProgramming();
            }
            finally
            {
                // Clears the flag even if the catch block itself throws.
                ProgramContext.Current.Lockchart.ProgrammingDynamicKeyAutomatically = false;
            }
        }
        #endregion
    }
}
