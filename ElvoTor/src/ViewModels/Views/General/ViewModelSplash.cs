using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel;
using ElvoTor.Managers.DBUpdates.Interfaces;
using ElvoTor.Managers.DBUpdates.Messages;
using ElvoTor.Messages.Splash;
using ElvoTor.Types.Splash;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Start-up screen: checks the database server and the database, creates what is missing,
    /// applies the pending database updates, and leaves the outcome in a SplashResultParameter.
    /// </summary>
    public class ViewModelSplash : ViewModelBase
    {
        private SplashActionType _CurrentAction = SplashActionType.None;
        public SplashActionType CurrentAction
        {
            get => _CurrentAction;
            set
            {
                _CurrentAction = value;
                Changed(nameof(CurrentAction));
            }
        }

        private int _TotalDBUpdates;
        public int TotalDBUpdates
        {
            get => _TotalDBUpdates;
            set
            {
                _TotalDBUpdates = value;
                Changed(nameof(TotalDBUpdates));
            }
        }

        private int _AppliedDBUpdates;
        public int AppliedDBUpdates
        {
            get => _AppliedDBUpdates;
            set
            {
                _AppliedDBUpdates = value;
                Changed(nameof(AppliedDBUpdates));
            }
        }

        public override void DeferredConstructor()
        {
            MessageManager.Subscribe<SplashActionStartedMessage>(OnSplashActionStarted, false);
            MessageManager.Subscribe<DBUpdateAppliedMessage>(OnDBUpdateApplied, false);
        }

        /// <summary>
        /// Called by the view once it is shown, so the modal view is open when the checks close it.
        /// </summary>
        public void Start()
        {
            Task.Run(() =>
            {
                SplashResult result;
                try
                {
                    result = RunStartChecks();
                }
                catch (Exception e)
                {
                    LogManager.LogException(e);
                    result = SplashResult.Error;
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    ParameterManager.AddParameter(new SplashResultParameter(result));
                    ViewManager.CloseView(ViewID);
                });
            });
        }

        private SplashResult RunStartChecks()
        {
            MessageManager.Send(new SplashActionStartedMessage(SplashActionType.CheckServerExists));
            while (!DatabaseManager.ExistsServer())
            {
                // Without a reachable server the user gives the connection settings; cancelling
                // them ends the start.
                DatabaseConnectionInformation dbConnectionInfo = Application.Current.Dispatcher.Invoke(() => ServiceLocator.Current.GetService<IDatabaseActions>().ShowDatabaseConnectionSettings());
                if (dbConnectionInfo == null)
                {
                    return SplashResult.Error;
                }
                DatabaseManager.DatabaseConnectionInformation = dbConnectionInfo;
            }

            MessageManager.Send(new SplashActionStartedMessage(SplashActionType.CheckDatabaseExists));
            if (!DatabaseManager.ExistsDatabase())
            {
                MessageManager.Send(new SplashActionStartedMessage(SplashActionType.CreateDatabase));
                DatabaseManager.CreateDatabase();
            }

            IDBUpdatesManager dbUpdatesManager = ServiceLocator.Current.GetService<IDBUpdatesManager>();
            MessageManager.Send(new SplashActionStartedMessage(SplashActionType.CheckDBUpdatesTableExists));
            if (!dbUpdatesManager.CheckInfrastructure())
            {
                MessageManager.Send(new SplashActionStartedMessage(SplashActionType.CreateDBUpdatesTable));
                dbUpdatesManager.GenerateInfrastructure();
            }

            MessageManager.Send(new SplashActionStartedMessage(SplashActionType.LoadingDBUpdates));
            List<DBUpdateInfo> dbUpdates = dbUpdatesManager.LoadDBUpdatesInformation();

            MessageManager.Send(new SplashActionStartedMessage(SplashActionType.ApplyDBUpdates));
            dbUpdatesManager.ApplyDBUpdates(dbUpdates, false);

            return SplashResult.OK;
        }

        private void OnSplashActionStarted(SplashActionStartedMessage message)
        {
            CurrentAction = message.Action;
        }

        private void OnDBUpdateApplied(DBUpdateAppliedMessage message)
        {
            TotalDBUpdates = message.NumberOfDBUpdatesToApply;
            AppliedDBUpdates = message.NumberOfDBUpdatesApplied;
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<SplashActionStartedMessage>(OnSplashActionStarted);
            MessageManager.Unsubscribe<DBUpdateAppliedMessage>(OnDBUpdateApplied);
            base.Dispose();
        }
    }
}
