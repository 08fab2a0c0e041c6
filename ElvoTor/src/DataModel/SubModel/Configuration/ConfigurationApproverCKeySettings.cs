/*
 * A plain holder for one enabled flag, which stays false until a caller switches it on.
 */
namespace ElvoTor.DataModel.SubModel.Configuration
{
    public class ConfigurationApproverCKeySettings
    {
        private bool enabled;
        public ConfigurationApproverCKeySettings()
        {
            Enabled = false;
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }
}
