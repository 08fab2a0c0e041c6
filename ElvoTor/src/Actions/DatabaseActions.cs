/*
 * Opens the database connection dialog, then reads the resulting connection information back from
 * the parameter manager rather than from the dialog itself. The parameter manager is resolved
 * through the service locator on first use and cached in a field. When no connection-settings
 * parameter exists after the dialog is shown, the caller gets null.
 */
#region Using specifications

using Telerik.Windows.Controls.GridView;

using ElvoTor.Actions.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Managers;
using ElvoTor.Managers.Database.DataModel;
using ElvoTor.Managers.Database.Parameters;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views;
using ElvoTor.Views.Database;

#endregion Using specifications

namespace ElvoTor.Actions {

    /// <summary>
    /// Defines the <see cref="DatabaseActions" />
    /// </summary>
    public class DatabaseActions : ActionsBase, Interfaces.IDatabaseActions {

        /// <summary>
        /// Defines the parameterManager
        /// </summary>
        private IParameterManager getParameterManager = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseActions"/> class.
        /// </summary>
        public DatabaseActions() {

        }

        /// <summary>
        /// Gets the ParameterManager
        /// </summary>
        private IParameterManager ParameterManager {
            get {
                // Resolution happens only on first access; later reads reuse the cached instance,
                // and a null result from the locator is retried on the next access.
                if (getParameterManager == null) {
                    getParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }
                return getParameterManager;
            }
        }

        #region Database Connection

        /// <summary>
        /// The ShowDatabaseConnectionSettings
        /// </summary>
        public DatabaseConnectionInformation ShowDatabaseConnectionSettings() {

            // The returned view instance is not used; the connection settings are read from the
            // parameter store instead.
            var viewDatabaseConnection = ViewManager.ShowViewDialog<ViewDatabaseConnection>("ViewDatabaseConnection");

            // The existence check keeps GetParameter from being called when no connection settings
            // have been defined, so null means "nothing configured".
            if (!ParameterManager.ExistsParameter<DatabaseManagerDBConnectionsSettingsDefinedParameter>()) {
                return null;
            }

            return ParameterManager.GetParameter<DatabaseManagerDBConnectionsSettingsDefinedParameter>().DBConnectionInformation;
        }

        #endregion Database Connection

    }

}
