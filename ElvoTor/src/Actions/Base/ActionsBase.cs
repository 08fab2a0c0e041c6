/*
 * Gives every action class one shared set of application services. The constructor looks up each
 * manager and the CLIQ API from ServiceLocator.Current and stores it in a protected property. Each
 * property has a private setter, so subclasses can read these references but cannot replace them.
 * The lookups run inside the constructor, so every service must be registered with the locator
 * before the first action object is created.
 */
using ElvoTor.CLIQApi;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.FileDialogs.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;

namespace ElvoTor.Actions.Base
{
    /// <summary>
    /// Base for the concrete action classes. All twelve properties are filled once per instance at
    /// construction, and each action object keeps whatever references the locator handed back at
    /// that moment.
    /// </summary>
    public class ActionsBase : IActionsBase
    {
        protected IViewManager ViewManager { get; private set; }
        protected IParameterManager ParameterManager { get; private set; }
        protected IMessageManager MessageManager { get; private set; }
        protected IMessageDialogManager MessageDialogManager { get; private set; }
        protected ILanguageManager LanguageManager { get; private set; }
        protected IFileDialogManager FileDialogManager { get; private set; }
        protected ILogManager LogManager { get; private set; }
        protected IDatabaseManager DatabaseManager { get; private set; }
        protected ILocationManager LocationManager { get; private set; }
        protected ICLIQAPI CLIQAPI { get; private set; }
        protected ICLIQLicenseManager LicenseManager { get; private set; }
        protected IReportManager ReportManager { get; private set; }

        /// <summary>
        /// No property is read during construction, so the order of the lookups does not affect the
        /// result. CLIQAPI is resolved last, after the managers.
        /// </summary>
        public ActionsBase()
        {
            ViewManager = ServiceLocator.Current.GetService<IViewManager>();
            ParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
            MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
            DatabaseManager = ServiceLocator.Current.GetService<IDatabaseManager>();
            MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
            LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            FileDialogManager = ServiceLocator.Current.GetService<IFileDialogManager>();
            LogManager = ServiceLocator.Current.GetService<ILogManager>();
            LicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            LocationManager = ServiceLocator.Current.GetService<ILocationManager>();
            ReportManager = ServiceLocator.Current.GetService<IReportManager>();

            CLIQAPI = ServiceLocator.Current.GetService<ICLIQAPI>();
        }

        /// <summary>
        /// Releases nothing at this level. It is virtual so a subclass can release what it owns,
        /// and an override does not need to call this empty base version.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
