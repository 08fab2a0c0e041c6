using ElvoTor.DataModel;
using ElvoTor.DataModel.Events;
using ElvoTor.Managers.Base;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Archival.Interface;
using ElvoTor.Messages.AuditTrails;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Collections.ObjectModel;
using System.IO;

namespace ElvoTor.Managers.Archival
{
    /// <summary>
    /// Archival manager implementation.
    /// </summary>
    public class ArchivalManager : ManagerBase, IArchivalManager
    {
        /// <summary>
        /// 15 minutes.
        /// </summary>
        private const double _cleaningTimespan = 15 * 60 * 1000;

        /// <summary>
        /// 1 hour.
        /// </summary>
        private const double _deletionOldEventsTimespan = 60 * 60 * 1000;

        /// <summary>
        /// 1 hour.
        /// </summary>
        private const double _resetAuditTrailTimespan = 60 * 60 * 1000;

        /// <summary>
        /// The messages manager
        /// </summary>
        private IMessageManager _messageManager;

        /// <summary>
        /// The log manager
        /// </summary>
        private ILogManager _logManager;

        /// <summary>
        /// Timer for deleting old audit trails.
        /// </summary>
        private Timer _saTimer;

        /// <summary>
        /// The deletion old events timer
        /// </summary>
        private Timer _deletionOldEventsTimer;

        /// <summary>
        /// The reset audit trail timer
        /// </summary>
        private Timer _resetAuditTrailTimer;

        /// <summary>
        /// The language manager
        /// </summary>
        private ILanguageManager _languageManager;

        /// <summary>
        /// The configuration service
        /// </summary>
        private IConfigurationService _configurationService;

        /// <summary>
        /// The systems transceiver
        /// </summary>
        private ISystemsTransceiver _systemsTransceiver;

        /// <summary>
        /// The lst systems
        /// </summary>
        private ObservableCollection<SystemData> _lstSystems;

        /// <summary>
        /// Liste en cours de sauvegarde.
        /// </summary>
        private bool _iSAuditTrailSaveOngoing;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchivalManager"/> class.
        /// </summary>
        public ArchivalManager()
        {
            // Initialize the timers
            this.SetupTimers();

            // Subscribing to the messages
            this.Initializing();
        }

        /// <summary>
        /// Releases all resources used by this <see cref="IArchivalManager" />.
        /// </summary>
        /// <inheritdoc />
        public override void Dispose()
        {
            // Cleaning the timers.
            this.DisposeTimers();

            // Cleaning the subscribitions
            this.Finalizing();
        }

        /// <summary>
        /// Gets the messages manager instance.
        /// </summary>
        /// <value>The Message manager.</value>
        private IMessageManager MessageManager
        {
            get
            {
                if (_messageManager == null)
                {
                    _messageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }

                return _messageManager;
            }
        }

        /// <summary>
        /// Gets the log manager instance.
        /// </summary>
        /// <value>The log manager.</value>
        private ILogManager LogManager
        {
            get
            {
                if (_logManager == null)
                {
                    _logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return _logManager;
            }
        }

        /// <summary>
        /// Gets the configuration service.
        /// </summary>
        private IConfigurationService ConfigurationService
        {
            get
            {
                if (_configurationService == null)
                {
                    _configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
                }

                return _configurationService;
            }
        }

        /// <summary>
        /// Gets the language manager.
        /// </summary>
        private ILanguageManager LanguageManager
        {
            get
            {
                if (_languageManager == null)
                {
                    _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _languageManager;
            }
        }

        /// <summary>
        /// Gets the systems transceiver.
        /// </summary>
        private ISystemsTransceiver SystemsTransceiver
        {
            get
            {
                if (_systemsTransceiver == null)
                {
                    _systemsTransceiver = ServiceLocator.Current.GetService<ISystemsTransceiver>();
                }

                return _systemsTransceiver;
            }
        }

        /// <summary>Starts this manager.</summary>
        public async void Start()
        {
            // Update systems list
            UpdateSystemsList();

            // Check and update if necessary audit trails on startup
            CheckAndDeleteAudiTrails();

            // Check and update if necessary audit trails on starup
            CheckAndDeleteAudiTrailsCylinders();

            // Based on the parameters of the parameter setting, the log files can be 
            // automatically deleted
            if (ConfigurationService.Configuration.Retention.AutomaticallyDeleteLogFiles)
            {
                // Update log technical files
                await DeleteOldLogsTechnicalFiles();

                // Update log business files
                await DeleteOldLogsBusinessFiles();

                // Update log API Sec
                await DeleteOldLogsAPISecFiles();
            }

            // Delete old events according to parameters
            DeleteOldEvents();
            DeleteOldAccessChangeEvents();

            // Starting the task to delete old audit trails.
            _saTimer.Start();

            // Starting the task to delete old log files.
            _deletionOldEventsTimer.Start();

            // Starting the task to delete old events.
            _resetAuditTrailTimer.Start();
        }

        /// <summary>Stops this manager.</summary>
        public void Stop()
        {
            // Stop the timer.
            _saTimer.Stop();

            // Stop the timer.
            _deletionOldEventsTimer.Stop();

            // Stop the timer.
            _resetAuditTrailTimer.Stop();
        }

        /// <summary>
        /// Initialize the timers properties.
        /// </summary>
        private void SetupTimers()
        {
            _saTimer = new Timer(_cleaningTimespan);
            _saTimer.Elapsed += SATimerElapsed;

            _deletionOldEventsTimer = new Timer(_deletionOldEventsTimespan);
            _deletionOldEventsTimer.Elapsed += DeleteOldEventsTimerElapsed;

            _resetAuditTrailTimer = new Timer(_resetAuditTrailTimespan);
            _resetAuditTrailTimer.Elapsed += ResetAuditTrailTimerElapsed;
        }

        /// <summary>
        /// Removes the timers properties.
        /// </summary>
        private void DisposeTimers()
        {
            _saTimer.Dispose();
            _deletionOldEventsTimer.Dispose();
            _resetAuditTrailTimer.Dispose();
        }

        /// <summary>
        /// Updates the systems ids.
        /// </summary>
        private void UpdateSystemsList()
        {
            if (_lstSystems == null)
            {
                _lstSystems = new ObservableCollection<SystemData>();
            }

            _lstSystems.Clear();
            _lstSystems = SystemsTransceiver.GetSystems();
        }

        /// <summary>
        /// Checks the and delete audit trails.
        /// </summary>
        private void CheckAndDeleteAudiTrails()
        {
            if (!ConfigurationService.Configuration.Retention.AutomaticallyDeleteAudiTrails)
            {
                return;
            }

            // If the list saving is in progress, then we do nothing.
            if (_iSAuditTrailSaveOngoing)
            {
                return;
            }

            IAuditTrailKeysTransceiver ate = ServiceLocator.Current.GetService<IAuditTrailKeysTransceiver>();
            DateTime dateAuditToBeRemoved = DateTime.Now.Subtract(TimeSpan.FromDays(ConfigurationService.Configuration.Retention.DaysToResetAuditTrail));
            ate.DeleteAuditTrailByDatetime(dateAuditToBeRemoved);
        }

        /// <summary>
        /// Checks the and delete audit trails cylinders.
        /// </summary>
        private void CheckAndDeleteAudiTrailsCylinders()
        {
            if (!ConfigurationService.Configuration.Retention.AutomaticallyDeleteAudiTrails)
            {
                return;
            }

            // If the list saving is in progress, then we do nothing.
            if (_iSAuditTrailSaveOngoing)
            {
                return;
            }

            IAuditTrailCylindersTransceiver ate = ServiceLocator.Current.GetService<IAuditTrailCylindersTransceiver>();
            DateTime dateAuditToBeRemoved = DateTime.Now.Subtract(TimeSpan.FromDays(ConfigurationService.Configuration.Retention.DaysToResetAuditTrail));
            ate.DeleteAuditTrailByDatetime(dateAuditToBeRemoved);
        }

        /// <summary>
        /// Deletes the old events.
        /// </summary>
        private void DeleteOldEvents()
        {
            // Deleting Events to be deleted
            if (!ConfigurationService.Configuration.Retention.AutomaticallyDeleteEvents)
            {
                return;
            }

            IEventsStatusChangeService eventStatusChangeService = ServiceLocator.Current.GetService<IEventsStatusChangeService>();
            IEventsTransceiver eventTransceiver = ServiceLocator.Current.GetService<IEventsTransceiver>();
            int lstCount = _lstSystems.Count;
            DateTime dateEventsToBeRemoved = DateTime.Now.AddDays(-ConfigurationService.Configuration.Retention.DaysToDeleteEvents);

            // For each system ids.
            for (int i = 0; i < lstCount; i++)
            {
                // Calling the tranceivers by the system id.
                int systemID = _lstSystems[i].ID;
                ObservableCollection<EventStatusChangeInformation> lsttConfiguration = new ObservableCollection<EventStatusChangeInformation>();

                try
                {
                    eventStatusChangeService.Reset(systemID);
                    lsttConfiguration = eventTransceiver.GetStatusChangeEventsBySystem(systemID);

                    // Going through each element in the list
                    int lstConfigurationCount = lsttConfiguration.Count;
                    for (int j = 0; j < lstConfigurationCount; j++)
                    {
                        EventStatusChangeInformation configuration = lsttConfiguration[j];

                        // Check the timeframe is in
                        if (configuration.StatusChangeDateTime <= dateEventsToBeRemoved)
                        {
                            eventTransceiver.DeleteStatusChangeEventsByID(configuration.IDEvent);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Deletes the old events access change.
        /// </summary>
        private void DeleteOldAccessChangeEvents()
        {
            // Deleting Events to be deleted
            if (!ConfigurationService.Configuration.Retention.AutomaticallyDeleteEvents)
            {
                return;
            }

            IEventsAccessChangeService eventAccessChangeService = ServiceLocator.Current.GetService<IEventsAccessChangeService>();
            IEventsTransceiver eventTransceiver = ServiceLocator.Current.GetService<IEventsTransceiver>();
            int lstCount = _lstSystems.Count;
            DateTime dateEventsToBeRemoved = DateTime.Now.AddDays(-ConfigurationService.Configuration.Retention.DaysToDeleteEvents);

            // For each system ids.
            for (int i = 0; i < lstCount; i++)
            {
                // Calling the tranceivers by the system id.
                int systemID = _lstSystems[i].ID;
                ObservableCollection<EventAccessChangeInformation> lsttConfiguration = new ObservableCollection<EventAccessChangeInformation>();

                try
                {
                    eventAccessChangeService.Reset(systemID);
                    lsttConfiguration = eventTransceiver.GetAccessChangeEventsBySystem(systemID);

                    // Going through each element in the list
                    int lstConfigurationCount = lsttConfiguration.Count;
                    for (int j = 0; j < lstConfigurationCount; j++)
                    {
                        EventAccessChangeInformation configuration = lsttConfiguration[j];

                        // Check the timeframe is in
                        if (configuration.AccessChangeDateTime <= dateEventsToBeRemoved)
                        {
                            eventTransceiver.DeleteAccessChangeEventsByID(configuration.IDEvent);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Deletes the old logs technical files.
        /// </summary>
        private Task DeleteOldLogsTechnicalFiles()
        {
            return Task.Run(() =>
            {
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                // Getting all file names
                List<string> listFiles = logManager.GetLogTechnicalFiles();

                int listFilesCount = listFiles.Count;
                for (int i = 0; i < listFilesCount; i++)
                {
                    string fileName = listFiles[i];
                    DateTime fileDataTime = logManager.GetLogTechnicalFileDataTime(fileName);
                    DateTime modifiedTime = fileDataTime.Add(new TimeSpan(ConfigurationService.Configuration.Retention.DaysToDeleteLogFiles, 0, 0, 0));
                    DateTime now = DateTime.Now;
                    DateTime midnightToday = new DateTime(now.Year, now.Month, now.Day);
                    if (modifiedTime < midnightToday)
                    {
                        // Deleting it.
                        try
                        {
                            File.Delete(listFiles[i]);
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogException(ex);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Deletes the old logs business files.
        /// </summary>
        private Task DeleteOldLogsBusinessFiles()
        {
            return Task.Run(() =>
            {
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                // Getting all file names
                List<string> listFiles = logManager.GetLogBusinessFiles();

                int listFilesCount = listFiles.Count;

                for (int i = 0; i < listFilesCount; i++)
                {
                    // Getting the modified time
                    string fileName = listFiles[i];
                    DateTime fileDataTime = logManager.GetLogBusinessFileDataTime(fileName);

                    DateTime modifiedTime = fileDataTime.Add(new TimeSpan(ConfigurationService.Configuration.Retention.DaysToDeleteLogFiles, 0, 0, 0));
                    DateTime now = DateTime.Now;
                    DateTime midnightToday = new DateTime(now.Year, now.Month, now.Day);
                    if (modifiedTime < midnightToday)
                    {
                        // Deleting it.
                        try
                        {
                            File.Delete(listFiles[i]);
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogException(ex);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Deletes the old logs API sec files.
        /// </summary>
        private Task DeleteOldLogsAPISecFiles()
        {
            return Task.Run(() =>
            {
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();

                // Getting all file names
                List<string> listFiles = logManager.GetLogCLIQSecAPIFiles();

                int listFilesCount = listFiles.Count;

                for (int i = 0; i < listFilesCount; i++)
                {
                    // Getting the modified time
                    string fileName = listFiles[i];
                    DateTime fileDataTime = logManager.GetLogCLIQSecAPIFileDataTime(fileName);

                    DateTime modifiedTime = fileDataTime.Add(new TimeSpan(ConfigurationService.Configuration.Retention.DaysToDeleteLogFiles, 0, 0, 0));
                    DateTime now = DateTime.Now;
                    DateTime midnightToday = new DateTime(now.Year, now.Month, now.Day);
                    if (modifiedTime < midnightToday)
                    {
                        // Deleting it.
                        try
                        {
                            File.Delete(listFiles[i]);
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogException(ex);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Initializes the subscription to the saving audit trail messages.
        /// </summary>
        private void Initializing()
        {
            // Subscribe to the message for the list saving.
            this.MessageManager.Subscribe<StartSavingAuditTrailsMessage>(this.OnSaveStartMessage, false);
            this.MessageManager.Subscribe<FinishSavingAuditTrailsMessage>(this.OnSaveFinishMessage, false);
        }

        /// <summary>
        /// Removes the subscription to the saving audit trail messages.
        /// </summary>
        private void Finalizing()
        {
            // Unsubscribing to the message for the list saving.
            this.MessageManager.Unsubscribe<StartSavingAuditTrailsMessage>(this.OnSaveStartMessage);
            this.MessageManager.Unsubscribe<FinishSavingAuditTrailsMessage>(this.OnSaveFinishMessage);
        }

        /// <summary>
        /// Called when the save start message was received.
        /// </summary>
        /// <param name="p">The p.</param>
        private void OnSaveStartMessage(StartSavingAuditTrailsMessage p)
        {
            _iSAuditTrailSaveOngoing = true;
        }

        /// <summary>
        /// Called when the save finish message was received.
        /// </summary>
        /// <param name="p">The p.</param>
        private void OnSaveFinishMessage(FinishSavingAuditTrailsMessage p)
        {
            _iSAuditTrailSaveOngoing = false;
        }

        /// <summary>
        /// Handles the Elapsed event of the saTimer control (Delete old audit trails).
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs" /> instance containing the event data.</param>
        private void SATimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Deleting old audit trails
            CheckAndDeleteAudiTrails();
            CheckAndDeleteAudiTrailsCylinders();
        }

        /// <summary>
        /// Handles the delete old events timer elapsed (Delete old log files).
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs" /> instance containing the event data.</param>
        private async void DeleteOldEventsTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (ConfigurationService.Configuration.Retention.AutomaticallyDeleteLogFiles)
            {
                // Update log technical files.
                await DeleteOldLogsTechnicalFiles();

                // Update log business files.
                await DeleteOldLogsBusinessFiles();

                // Update log API Sec files.
                await DeleteOldLogsAPISecFiles();
            }
        }

        /// <summary>
        /// Handles the reset audit trail timer elapsed (Delete old events).
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs" /> instance containing the event data.</param>
        private void ResetAuditTrailTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Deleting old events
            DeleteOldEvents();
            DeleteOldAccessChangeEvents();
        }
    }
}
