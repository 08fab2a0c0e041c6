/*
 * Gives callers read and update access to the configuration through IConfigurationService. Both
 * public methods forward to that service, which is looked up through ServiceLocator on first use
 * and kept in a field for later calls.
 */
#region [ GLOBAL USINGS ]

using ElvoTor.Utils.DependencyInjection;
using CLIQ = ElvoTor.CLIQ;
using DataModel = ElvoTor.DataModel;
using Parameters = ElvoTor.Parameters;
using Transceivers = ElvoTor.Transceivers;
using Security = ElvoTor.Utils.Security;
using Services = ElvoTor.Services;

#endregion

namespace ElvoTor.Actions
{
    public class ConfigurationActions : Base.ActionsBase, Interfaces.IConfigurationActions
    {
        private Services.Interfaces.IConfigurationService _configurationService;
        /// <summary>
        /// Resolves lazily, so the service only has to be registered by the first call rather than
        /// at construction; a null result is looked up again on the next access.
        /// </summary>
        private Services.Interfaces.IConfigurationService ConfigurationServiceReference
        {
            get
            {
                if (_configurationService == null)
                {
                    _configurationService = ServiceLocator.Current.GetService<Services.Interfaces.IConfigurationService>();
                }
                return _configurationService;
            }
        }

        public ConfigurationActions() : base()
        {
            
        }

        public DataModel.Configuration GetConfiguration ()
        {
            return this.ConfigurationServiceReference.GetConfiguration();
        }

        public void UpdateConfiguration (DataModel.Configuration configuration)
        {
            this.ConfigurationServiceReference.UpdateConfiguration(configuration);
        }
    }
}
