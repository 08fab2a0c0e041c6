/*
 * Fetches the jobs a remote controller reports as executed, clears them on the controller, then
 * applies each result locally and builds a result list for a report or for notifications. The
 * public method reads the executed jobs and clears them using the transaction ID from the same
 * response. It then walks each controller job's linked local job IDs: it stores new audit trail
 * entries, resets the key's job status and deletes the local job. The showResultAfterFinish flag
 * chooses between interactive dialogs with a report and silent notifications. The revalidation
 * method creates a notification for each reported key found locally, then passes the report's
 * transaction ID to ConfirmRevalidatedKeysAsync. Both methods use the system that is current in
 * the program context when they run.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.CLIQApi.Exceptions;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.Notifications;
using ElvoTor.DataModel.SubModel.AuditTrails;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Messages;
using ElvoTor.Messages.Jobs;
using ElvoTor.Messages.Lockchart;
using ElvoTor.Messages.Notifications;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.Utils.Security;

#endregion

namespace ElvoTor.Actions
{
   /// <summary>
   /// Actions class to work with zts.
   /// </summary>
   public partial class ControllerActions : ActionsBase, IControllerActions
   {
      #region Public Methods

      /// <summary>
      /// Gets the result operations asynchronous.
      /// </summary>
      /// <param name="showResultAfterFinish">if set to <c>true</c> [show result after finish].</param>
      /// <returns>Task&lt;ObservableCollection&lt;ControllerJob&gt;&gt;.</returns>
      public async Task<ObservableCollection<ControllerJob>> GetResultOperationsAsync(bool showResultAfterFinish)
      {
         // Every exception is logged (and shown unless silent) here, so a caller sees null both
         // for a failed request and for a failure part-way through processing. By that point some
         // jobs may already be deleted locally and cleared on the controller.
         try
         {
            this.LogManager.LogRemote(EventIds.Remote.Controller.GetResultOperations);

            IControllersService controllersService = ServiceLocator.Current.GetService<IControllersService>();

            bool areJobsInControllerForDynamicKeys = ServiceLocator.Current.GetService<IDynamicKeyJobsService>().AreThereJobsInControllerForDynamicKeys(ProgramContext.Current.System.CurrentSystem.ID);

            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IAuditTrailKeysService auditTrailKeysService = ServiceLocator.Current.GetService<IAuditTrailKeysService>();
            IAuditTrailKeysTransceiver auditTrailKeysTransceiver = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>();

            ElvoTor.DataModel.Controller controllerToBeContacted = controllersService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);
            // Any non-OK status is handled in the else branch at the bottom, where a dialog is
            // shown only when not silent and the method falls through to return null.
            RestResult<ExecutedJobsInformation> result = await controllersService.GetExecutedJobsFromController();
            this.LogManager.LogRemote(EventIds.Remote.Common.GetResultOperationResult + result.StatusCode);

            // Set when any linked job ID cannot be resolved to a local job; in interactive mode it
            // picks which of the two completion dialogs is shown.
            bool isThereAtLeastOneInvalidJobStatus = false;

            if (result.IsOK() == true)
            {
               List<ControllerJob> controllerJobsCS = result.Data.Jobs;

               // This copy is what the method returns, so entries whose linked jobs could not be
               // found carry the UnknownJob status written further down. The filtered list is
               // built separately from local job data and is what goes into the report.
               ObservableCollection<ControllerJob> controllerJobs = new ObservableCollection<ControllerJob>(controllerJobsCS);
               ObservableCollection<ControllerJob> result_controllerJobsFilteredList = new ObservableCollection<ControllerJob>();

               if (controllerJobs.Count > 0)
               {
                  // The clear is sent before any local processing, so the controller has already
                  // dropped these results if processing below throws. If the clear is not OK,
                  // nothing is applied locally, no refresh messages or dialogs are sent, and the
                  // unmodified collection is still returned.
                  RestResult<bool> clearResult = await controllersService.ClearExecutedJobsFromController(result.Data.TransactionID);

                  if (clearResult.IsOK() == true)
                  {
                     for (int controllerJobsCounter = 0; controllerJobsCounter < controllerJobs.Count; controllerJobsCounter++)
                     {
                        // A controller job with a negative IDJob is skipped outright: it stays in
                        // the returned collection with its original status and produces no report
                        // entry.
                        if (controllerJobs[controllerJobsCounter].IDJob >= 0)
                        {
                           // Job named by the controller's own ID. Its JobKey is passed to the
                           // audit trail parser, so when it is not found locally the audit trail
                           // results are not stored, but linked jobs are still deleted and
                           // reported.
                           ElvoTor.DataModel.Job tmpCurrentJob = new DynamicKeyJobLazyFinder().Get(ProgramContext.Current.System.CurrentSystem.ID, controllerJobs[controllerJobsCounter].IDJob);

                           // LinkedJobs lists the local job IDs executed as one controller job,
                           // separated by a delimiter. For example, "12,15" with "," as the
                           // delimiter gives two passes, for job 12 and job 15. Empty entries are
                           // dropped, and a non-numeric entry counts as a job not found locally.
                           string[] linkedJobs = controllerJobs[controllerJobsCounter].LinkedJobs.Split(new string[] { LanguageResources.Delimiters.splitLinkedJobsLastOperations }, StringSplitOptions.RemoveEmptyEntries);
                           int linkedJobsLength = linkedJobs.Length;
                           bool authorizationsAlreadyAddedInControllerJobs = false;
                           // Defaults to now and is shared by all linked jobs of this controller
                           // job. An audit trail job that yields items sets it to the first parsed
                           // item's time. It is the start time passed to the follow-up audit trail
                           // request, so a later linked job can see a value set by an earlier one.
                           DateTime tmpFromDateTime = DateTime.Now;

                           for (int linkedJobsCounter = 0; linkedJobsCounter < linkedJobsLength; linkedJobsCounter++)
                           {
                              int linkedJobID;
                              // A failed parse gives null, and the job is then handled like an ID
                              // not found locally.
                              ElvoTor.DataModel.Job tmpJob = int.TryParse(linkedJobs[linkedJobsCounter], out linkedJobID) ? new DynamicKeyJobLazyFinder().Get(ProgramContext.Current.System.CurrentSystem.ID, linkedJobID) : null;

                              if (tmpJob != null)
                              {
                                 // The key is looked up by the job's element ID and is used by
                                 // every step below, including the audit trail parse and the
                                 // status reset.
                                 ElvoTor.DataModel.ElectronicKey tmpElectronicKey = electronicKeysService.GetElectronicKeyByID(ProgramContext.Current.System.CurrentSystem.ID, tmpJob.IDElement);

                                 // We print log in case 0B jobs is containing Authorizations or ELedgers for managing the Unknown Jobs in Controller Log Operations.  
                                 if (tmpJob.Type == JobType.Authorizations)
                                 {
                                    PrintLogAuthorizationJobOnly(tmpElectronicKey);
                                 }

                                 // Only audit trail jobs whose controller job was found locally
                                 // get their result data parsed and stored.
                                 if ((tmpJob.Type == JobType.AuditTrail) && (tmpCurrentJob != null))
                                 {
                                    JobExtraDataAuditTrailFilter auditTrailSearchFilter = new JobExtraDataAuditTrailFilter();

                                    // The filter stored in the job's extra data is handed to the
                                    // parser together with the controller's raw result data.
                                    auditTrailSearchFilter.Deserialize(tmpJob.ExtraData);
                                    List<KeyAuditTrailItem> auditTrailItems = CLIQAPIRemotePDResponseParser.ParseReadAuditTrailRepsonse(controllerJobs[controllerJobsCounter].ResultData, new ProtectedBytes(tmpCurrentJob.JobKey), auditTrailSearchFilter, tmpElectronicKey);
                                    IOrderedEnumerable<KeyAuditTrailItem> auditTrailItemsOrderedByDateTIme = auditTrailItems.OrderBy(at => at.DateTime);
                                    int auditTrailItemsCount = auditTrailItems.Count;

                                    // The stored entries and the key's last-saving timestamp
                                    // commit together. If anything throws before Complete, the
                                    // scope is disposed without completing and all of them roll
                                    // back.
                                    using (TransactionScope tmpTransactionScopeAuditTrail = this.DatabaseManager.GenerateAsyncTransactionScope())
                                    {
                                       // Get the last audit trail saved for the key
                                       JobExtraDataAuditTrailFilter auditTrailLastOperations = auditTrailKeysTransceiver.GetLatestAuditTrailDatetimeByKey(tmpElectronicKey.IDSystem, tmpElectronicKey.ID);

                                       for (int auditTrailItemsCounter = 0; auditTrailItemsCounter < auditTrailItemsCount; auditTrailItemsCounter++)
                                       {
                                          // With both bounds known, items inside the already saved
                                          // range, bounds included, are skipped. For example, with
                                          // a saved range of 10:00 to 12:00, an item at 11:30 is
                                          // skipped, while items at 09:00 and 12:05 are stored. If
                                          // either bound is missing, every item is stored.
                                          if (auditTrailLastOperations.FromDate.HasValue && auditTrailLastOperations.ToDate.HasValue)
                                          {
                                             //if outside the FromDate and ToDate range, then add
                                             if ((auditTrailItems[auditTrailItemsCounter].DateTime < auditTrailLastOperations.FromDate) || (auditTrailItems[auditTrailItemsCounter].DateTime > auditTrailLastOperations.ToDate))
                                             {
                                                KeyAuditTrailItem tmpKeyAuditTrailItem = auditTrailKeysService.CreateAuditTrailItem(auditTrailItems[auditTrailItemsCounter]);
                                             }
                                          }
                                          else
                                          {
                                             KeyAuditTrailItem tmpKeyAuditTrailItem = auditTrailKeysService.CreateAuditTrailItem(auditTrailItems[auditTrailItemsCounter]);
                                          }
                                       }

                                       // This is out of the FOR loop b/c it records the date only once
                                       if (auditTrailItemsCount > 0)
                                       {
                                          // Takes the first item in the order the parser returned
                                          // them.
                                          tmpFromDateTime = auditTrailItems[0].DateTime;
                                       }

                                       // Stamped with the current time even when the parse
                                       // returned no items.
                                       tmpElectronicKey.LastAuditTrailSavingDateTime = DateTime.Now;
                                       electronicKeysService.UpdateElectronicKey(tmpElectronicKey);  // updates the Last Audit Trail time on the Key itself

                                       tmpTransactionScopeAuditTrail.Complete();
                                    }
                                 }

                                 // Clears the key's job marker: the key open in the lockchart
                                 // editor becomes CurrentKey, and any other key becomes None.
                                 if ((ProgramContext.Current.Lockchart.KeyBeingEdited != null))
                                 {
                                    if (ProgramContext.Current.Lockchart.KeyBeingEdited.ID == tmpElectronicKey.ID)
                                    {
                                       tmpElectronicKey.JobElementStatus = JobElementStatus.CurrentKey;
                                    }
                                    else
                                    {
                                       tmpElectronicKey.JobElementStatus = JobElementStatus.None;
                                    }
                                 }
                                 else
                                 {
                                    tmpElectronicKey.JobElementStatus = JobElementStatus.None;
                                 }

                                 // After we process Audit Trail, we remove Job in database
                                 electronicKeysService.UpdateElectronicKey(tmpElectronicKey);
                                 electronicKeysService.UpdateEntity(tmpElectronicKey);

                                 // The local job is deleted whatever status the controller
                                 // reported for it.
                                 ServiceLocator.Current.GetService<IDynamicKeyJobsService>().DeleteJob(tmpJob);

                                 // We add operations for result later.
                                 if (tmpJob.Type == JobType.Authorizations && authorizationsAlreadyAddedInControllerJobs == true)
                                 {
                                 }
                                 else
                                 {
                                    // Only the first Authorizations job of a controller job
                                    // produces a result entry and notification. For example,
                                    // linked jobs "3,4" that are both Authorizations add one entry
                                    // for job 3. Job 4 is still deleted but gets no entry and no
                                    // notification.
                                    if (tmpJob.Type == JobType.Authorizations)
                                    {
                                       authorizationsAlreadyAddedInControllerJobs = true;
                                    }

                                    // Identity fields come from the local job and its key, while
                                    // the status and execution time come from the controller's
                                    // job.
                                    result_controllerJobsFilteredList.Add(new ControllerJob(tmpJob.ID,
                                                             tmpJob.Type,
                                                             (byte)this._ConfigurationService.GetConfigurationAACode().Value,
                                                             ProgramContext.Current.System.CurrentSystem.SystemNumber,
                                                             (byte)tmpJob.ElectronicKey.CLIQFCode,
                                                             tmpJob.ElectronicKey.CLIQGroup,
                                                             tmpJob.ElectronicKey.CLIQUID,
                                                             null,
                                                             controllerJobs[controllerJobsCounter].Status, "",
                                                             controllerJobs[controllerJobsCounter].ExecutedDateTime,
                                                             false,
                                                             "", "", ""));

                                    // A finished read audit trail job on a key set to automatic
                                    // reading triggers a follow-up request starting at
                                    // tmpFromDateTime.
                                    if (tmpJob.Reason == JobReason.ReadAuditTrail)
                                    {
                                       // after finishing an ReadAuditTrail job, if it's an electronic key and have atuomatic ReadAuditTrail = true
                                       // we have to send a read audittrail job (starting from the last read element)
                                       if (tmpElectronicKey.AutomaticAT)
                                       {
                                          GetElectronicKeyAuditTrail(tmpElectronicKey, tmpFromDateTime);
                                       }
                                    }
                                    if (showResultAfterFinish)
                                    {
                                       // After this message we've to create a notification
                                       ControllerTaskReceivedNotification tmpCTRN = new ControllerTaskReceivedNotification();
                                       // The notification carries the linked local job ID, not the
                                       // controller job's ID.
                                       tmpCTRN.ID = linkedJobID;
                                       tmpCTRN.IDKey = tmpElectronicKey.ID;
                                       tmpCTRN.Status = NotificationStatus.New;
                                       tmpCTRN.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
                                       tmpCTRN.DateOfExecution = controllerJobs[controllerJobsCounter].ExecutedDateTime;
                                       // A missing execution time is stored as DateTime.MinValue.
                                       if (!tmpCTRN.DateOfExecution.HasValue)
                                       {
                                          tmpCTRN.DateOfExecution = DateTime.MinValue;
                                       }

                                       tmpCTRN.JobType = tmpJob.Type;
                                       tmpCTRN.Result = controllerJobs[controllerJobsCounter].Status;

                                       ServiceLocator.Current.GetService<IControllerTaskReceivedNotificationsService>().CreateControllerTaskReceivedNotification(tmpCTRN);
                                    }
                                 }
                              }
                              else
                              {
                                 // One unresolved linked ID marks the whole controller job as
                                 // UnknownJob, while its other linked IDs are still processed
                                 // normally.
                                 isThereAtLeastOneInvalidJobStatus = true;
                                 controllerJobs[controllerJobsCounter].Status = ControllerJobStatus.UnknownJob;
                              }
                           }
                        }
                     }

                     // Both refresh requests go out only after a successful clear, once every
                     // controller job has been handled.
                     this.MessageManager.Send(new RefreshLockchartRequestMessage());
                     this.MessageManager.Send(new RefreshJobListRequestMessage());

                     // Interactive mode shows a summary dialog and a report; silent mode only
                     // sends a message, since per-job notifications were created in the loop.
                     if (showResultAfterFinish == false)
                     {
                        if (isThereAtLeastOneInvalidJobStatus == true)
                        {
                           this.MessageDialogManager.ShowInformation(this.LanguageManager[LanguageResources.OperationExecutedWithErrors]);
                        }
                        else
                        {
                           this.MessageDialogManager.ShowInformation(this.LanguageManager[LanguageResources.OperationExecutedWithoutErrors]);
                        }

                        // The report holds only the filtered entries built from local jobs, not
                        // the controller jobs marked UnknownJob.
                        this.ReportManager.GenerateControllerTasksResport(result_controllerJobsFilteredList);
                     }
                     else
                     {
                        this.MessageManager.Send(new ControllerTaskCompletedNotificationDeletedMessage());
                     }
                  }
               }
               else
               {
                  // An empty result still returns the empty collection, not null, with the dialog
                  // shown only in interactive mode.
                  if (showResultAfterFinish == false)
                  {
                     this.MessageDialogManager.ShowInformation(this.LanguageManager[LanguageResources.NoDynamicJobsToCheck]);
                  }
               }
               return controllerJobs;
            }
            else
            {
               if (showResultAfterFinish == false)
               {
                  // A not-found status gets its own text; every other status is shown with its
                  // status code.
                  if (result.IsNotFound() == true)
                  {
                     this.MessageDialogManager.ShowInformation(this.LanguageManager[LanguageResources.ControllerConfigurationNotAdded]);
                  }
                  else
                  {
                     this.MessageDialogManager.ShowInformation(string.Format(this.LanguageManager[LanguageResources.ControllerReturnedError], (result.StatusCode.ToString())));
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // Logged in both modes; the dialog with the exception message appears only in
            // interactive mode.
            this.LogManager.LogException(ex);
            if (showResultAfterFinish == false)
            {
               this.MessageDialogManager.ShowInformation(string.Format(this.LanguageManager[LanguageResources.ControllerReturnedError], ex.Message));
            }
         }
         // Reached when the controller request failed or an exception was caught.
         return null;
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Logs a key whose authorizations came back from the controller, so that the controller's
      /// unknown jobs can be told apart in the remote log.
      /// </summary>
      private void PrintLogAuthorizationJobOnly(ElvoTor.DataModel.ElectronicKey electronicKey)
      {
         // Writes the key's marking and its CLIQ code, group and UID to the remote log.
         this.LogManager.LogRemote($"Authorizations job executed: key {electronicKey.Marking} ({electronicKey.CLIQFCode}/{electronicKey.CLIQGroup}/{electronicKey.CLIQUID})");
      }

      #endregion

      /// <summary>
      /// Revalidateds the keys asynchronous.
      /// </summary>
      public async void RevalidatedKeysAsync()
      {
         IRevalidatedKeysNotificationsService revalidatedKeysNotificationsService = ServiceLocator.Current.GetService<IRevalidatedKeysNotificationsService>();
         IElectronicKeysService electronicKeyService = ServiceLocator.Current.GetService<IElectronicKeysService>();
         int systemID = ProgramContext.Current.System.CurrentSystem.ID;
         // A null report ends the method with no notifications and no confirmation.
         RevalidatedKeysInformation tmpRevalidatedKeysInformation = await GetRevalidatedKeysReportAsync();

         if (tmpRevalidatedKeysInformation != null)
         {
            // The count is read once and drives both the loop and the later check for sending the
            // refresh message.
            int tmpRevalidatedKeysInformationLength = tmpRevalidatedKeysInformation.RevalidatedKeys.Count;

            for (int tmpRevalidatedKeysInformationCounter = 0; tmpRevalidatedKeysInformationCounter < tmpRevalidatedKeysInformationLength; tmpRevalidatedKeysInformationCounter++)
            {
               RevalidatedKey currentRevalidatedKeyFromCC = tmpRevalidatedKeysInformation.RevalidatedKeys[tmpRevalidatedKeysInformationCounter];
               // The key is looked up locally under its CLIQ group and UID. An unknown key gets
               // no notification.
               ElvoTor.DataModel.ElectronicKey tmpRevalidatedElectronicKey = electronicKeyService.GetElectronicKeyByCLIQOIdentity(systemID, currentRevalidatedKeyFromCC.Group, currentRevalidatedKeyFromCC.UID);
               if (tmpRevalidatedElectronicKey == null)
               {
                  continue;
               }
               RevalidatedKeyNotification notification = new RevalidatedKeyNotification();
               notification.IDSystem = systemID;
               notification.IDKey = tmpRevalidatedElectronicKey.ID;
               notification.Status = NotificationStatus.New;
               // The revalidation time is taken from the controller's report, not from the local
               // clock.
               notification.DateOfRevalidation = currentRevalidatedKeyFromCC.RevalidatedDateTime;
               revalidatedKeysNotificationsService.CreateRevalidatedKeyNotification(notification);
            }

            // The refresh message is sent only when the controller reported at least one key.
            if (tmpRevalidatedKeysInformationLength > 0)
            {
               this.MessageManager.Send(new RevalidatedKeyNotificationDeletedMessage());
            }

            // Sent whenever a report was returned, including when it listed no keys or none of
            // them matched a local key.
            bool confirmResult = await ConfirmRevalidatedKeysAsync(tmpRevalidatedKeysInformation.TransactionID);
         }
      }
   }
}
