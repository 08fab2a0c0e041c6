/*
 * Holds the settings for requiring a CKey PIN after idle time.
 */
namespace ElvoTor.DataModel.SubModel.Configuration
{
    public class ConfigurationSecuritySettings
    {
        #region Constructor

        public ConfigurationSecuritySettings()
        {
            ForceCKeyPinAfterIdle = true;
            // The forced PIN is on by default, with IdleTime set to 30.
            IdleTime = 30;
        }

        #endregion

        #region Properties

        public bool ForceCKeyPinAfterIdle { get; set; }

        public int IdleTime { get; set; }
        #endregion
    }
}
