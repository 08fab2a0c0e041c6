using System.Diagnostics;
using System.Windows;
using WPFInstaller.Managers.Base;
using WPFInstaller.Managers.Installation;
using WPFInstaller.Managers.Installation.Interfaces;
using WPFInstaller.Managers.Logs.Interfaces;
using WPFInstaller.Managers.MessageDialogs;
using WPFInstaller.Managers.MessageDialogs.Interfaces;
using WPFInstaller.Managers.Messages;
using WPFInstaller.Managers.Messages.Interfaces;
using WPFInstaller.Managers.Parameters;
using WPFInstaller.Managers.Parameters.Interfaces;
using WPFInstaller.Managers.ViewModels;
using WPFInstaller.Managers.ViewModels.Interfaces;
using WPFInstaller.Managers.Views;
using WPFInstaller.Managers.Views.Interfaces;
using WPFInstaller.Helpers.Resources;
using WPFInstaller.Properties;
using WPFInstaller.Utils.DependencyInjection;
using WPFInstaller.Utils.Instances;
using WPFInstaller.Utils.Logs;
using WPFInstaller.Views.General;

namespace WPFInstaller.AppFlow
{
    /// <summary>
    /// Class that allows you to manage the global platform flow.
    /// </summary>
    public class AppController
    {
        #region Constructors

        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public AppController()
        {
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Property that gets the message dialog manager.
        /// </summary>
        private IMessageDialogManager MessageDialogManager
        {
            // Return the manager
            get { return ServiceLocator.Current.GetService<IMessageDialogManager>(); }
        }

        /// <summary>
        /// Property that gets the installation manager.
        /// </summary>
        private IInstallerManager InstallerManager
        {
            // Return the manager
            get { return ServiceLocator.Current.GetService<IInstallerManager>(); }
        }

        /// <summary>
        /// Property that gets the parameter manager.
        /// </summary>
        private IParameterManager ParameterManager
        {
            // Return the manager
            get { return ServiceLocator.Current.GetService<IParameterManager>(); }
        }

        /// <summary>
        /// Property that gets the message manager.
        /// </summary>
        private IMessageManager MessageManager
        {
            // Return the manager
            get { return ServiceLocator.Current.GetService<IMessageManager>(); }
        }

        /// <summary>
        /// Property that gets the log manager.
        /// </summary>
        private ILogManager LogManager
        {
            // Return the manager
            get { return _LogManager ?? (_LogManager = ServiceLocator.Current.GetService<ILogManager>()); }
        }

        /// <summary>
        /// Cached log manager.
        /// </summary>
        private ILogManager _LogManager;

        #endregion

        #region Public methods

        /// <summary>
        /// Method that starts the platform workflow.
        /// </summary>
        public void StartApplication()
        {
            // Create the managers
            CreateManagers();

            // Everything after CreateManagers runs under this finally block, so on any exit the
            // managers are released, the WPF application is shut down and every process named by
            // Constants.ProcessEDCManager is killed. That covers a refused instance check, an
            // exception, or the user closing the main window, since ShowViewDialog waits until the
            // window is closed. CreateManagers sits outside the try, so if it throws, none of this
            // cleanup runs.
            try
            {
                // Check if there is a instance running
                if (!CheckInstancesRunning())
                {
                    // Returning here still runs the finally block, so a refused start shuts the
                    // application down after the message shown by CheckInstancesRunning.
                    return;
                }

                // Check if the view already exists
                if (ServiceLocator.Current.GetService<IViewManager>()
                        .ExistsView(nameof(ViewMain)))
                {
                    // Close the view
                    ServiceLocator.Current.GetService<IViewManager>()
                        .CloseView(nameof(ViewMain));
                }

                // Create the main view
                ViewMain viewMain = ServiceLocator.Current.GetService<IViewManager>()
                    .ShowViewDialog<ViewMain>(ViewsConstants.View_ViewMain);
            }
            finally
            {
                // Destroy the managers
                DestroyManagers();

                // Check if the application is running
                if (Application.Current != null)
                {
                    // Call to shutdown
                    Application.Current.Shutdown();
                }

                // Iterate all processes in memory
                foreach (Process p in Process.GetProcessesByName(Constants.ProcessEDCManager))
                {
                    // Call to kill the process
                    p.Kill();
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Method that detroys the different managers.
        /// </summary>
        private void DestroyManagers()
        {
            // Dispose every manager
            DisposeManagers();

            // Destroy all managers
            ServiceLocator.Current.Dispose();
        }

        /// <summary>
        /// Method that creates the different app managers.
        /// </summary>
        private void CreateManagers()
        {
            // Parameter manager
            IParameterManager parameterManager = ServiceLocator.Current.RegisterService<IParameterManager>(
                new ParameterManager(Application.Current.Dispatcher));

            IViewManager viewManager = ServiceLocator.Current.RegisterService<IViewManager>(
                new ViewManager(Application.Current.Dispatcher));
            IViewModelManager viewModelManager = ServiceLocator.Current.RegisterService<IViewModelManager>(
                new ViewModelManager());

            // Message manager
            IMessageDialogManager messageManager = ServiceLocator.Current.RegisterService<IMessageDialogManager>(
                new MessageDialogManager());
            ILogManager logManager = ServiceLocator.Current.RegisterService<ILogManager>(new LogManager());
            IMessageManager messagesManager = ServiceLocator.Current.RegisterService<IMessageManager>(
                new MessageManager(Application.Current.Dispatcher));

            // Installation manager
            IInstallerManager installationManager = ServiceLocator.Current.RegisterService<IInstallerManager>(
                new InstallerManager());

            // Add a log
            LogManager.LogTechnical("Managers created.");
        }

        /// <summary>
        /// Method that checks if an instance of the platform is already running.
        /// </summary>
        /// <returns>True or false, depending on the instance is running or not.</returns>
        private bool CheckInstancesRunning()
        {
            // Add a log
            LogManager.LogTechnical("Checking the instances running...");

            // Create the instance utility
            ApplicationInstanceUtils applicationInstanceUtils = new ApplicationInstanceUtils();

            // Check if there is a instance already running
            if (applicationInstanceUtils.IsInstanceRunning())
            {
                // Show message to close the instance
                MessageDialogManager.ShowInformation(Languages.CloseInstance);

                // Return false, the instance is already running
                return false;
            }

            // Check if the manager tool is already running
            if (applicationInstanceUtils.IsCLMRunning())
            {
                // Show message to close the manager tool
                MessageDialogManager.ShowInformation(Languages.CloseManagerTool);

                // Return false, the manager tool is already running
                return false;
            }

            // Return true, there is no instance running
            return true;
        }

        /// <summary>
        /// Method that disposes every registered manager.
        /// </summary>
        private void DisposeManagers()
        {
            // Parameter manager
            ManagerBase manager = (ManagerBase)ServiceLocator.Current.GetService<IParameterManager>();
            // Each manager is fetched by its interface and cast to ManagerBase. The cast throws if
            // a registered service does not derive from ManagerBase, and the null check skips
            // services for which the locator returns null. DestroyManagers calls this method
            // before disposing the locator itself.
            if (manager != null)
            {
                manager.Dispose();
            }

            // View manager
            manager = (ManagerBase)ServiceLocator.Current.GetService<IViewManager>();
            if (manager != null)
            {
                manager.Dispose();
            }

            // View model manager
            manager = (ManagerBase)ServiceLocator.Current.GetService<IViewModelManager>();
            if (manager != null)
            {
                manager.Dispose();
            }

            // Message dialog manager
            manager = (ManagerBase)ServiceLocator.Current.GetService<IMessageDialogManager>();
            if (manager != null)
            {
                manager.Dispose();
            }

            // Log manager
            manager = (ManagerBase)ServiceLocator.Current.GetService<ILogManager>();
            // The log manager is released before the message and installer managers below, so
            // their Dispose runs after logging is already disposed. The LogManager property keeps
            // returning this cached, disposed instance afterwards.
            if (manager != null)
            {
                manager.Dispose();
            }

            // Message manager
            manager = (ManagerBase)ServiceLocator.Current.GetService<IMessageManager>();
            if (manager != null)
            {
                manager.Dispose();
            }

            // Installation manager
            manager = (ManagerBase)ServiceLocator.Current.GetService<IInstallerManager>();
            // The installer manager is disposed last of all the managers, after logging and
            // messaging have been released.
            if (manager != null)
            {
                manager.Dispose();
            }
        }
        #endregion
    }
}
