using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;

namespace ElvoTor.Services.Interfaces
{

    /// <summary>
    /// Describes a service object for the Configuration
    /// </summary>
    public interface IConfigurationService
    {
        /// <summary>Recreates the indexers of the manager.</summary>
        void ResetIndexers();
        /// <summary>
        /// Reads the AA code from the stored configuration.
        /// </summary>
        AACode GetConfigurationAACode();
        Configuration GetConfiguration();
        void UpdateConfiguration(Configuration configuration);
        void UpdateConfigurationAACode(AACode aaCode);
        /// <summary>
        /// Writes only the custom lock ID part of the configuration.
        /// </summary>
        void UpdateConfigurationCustomLockID(Configuration configuration);

        /// <summary>
        /// Cached configuration object; the update methods above write changes through.
        /// </summary>
        Configuration Configuration { get; }
    }
}
