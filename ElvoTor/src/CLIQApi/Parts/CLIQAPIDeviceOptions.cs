using ElvoTor.CLIQApi.CLIQAPICommands.COptions;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Reads and writes the C-options of the device on a port.
    /// </summary>
    public class CLIQAPIDeviceOptions : CLIQAPIBase, ICLIQAPIDeviceOptions
    {
        private ICLIQAPISettings _CLIQApiSettings;

        public CLIQAPIDeviceOptions()
        {
        }

        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        public CLIQAPICOptions ReadCOptions(CLIQAPIPDPort pdPort)
        {
            var cmd = new CLIQAPIReadCOptionsCommand(this.GetSessionKey(pdPort));
            return cmd.Send(pdPort);
        }

        public void WriteCOptions(CLIQAPIPDPort pdPort, CLIQAPICOptions cOptions)
        {
            var cmd = new CLIQAPIWriteCOptionsCommand(cOptions.COptions, this.GetSessionKey(pdPort));
            cmd.Send(pdPort);
        }

        /// <summary>
        /// A key on the key port has its own A2 session key; every other port uses SessionKeyA2.
        /// </summary>
        private ProtectedBytes GetSessionKey(CLIQAPIPDPort pdPort)
        {
            if (pdPort == CLIQAPIPDPort.Key)
            {
                return this.CLIQApiSettings.SessionKeyA2PortKey;
            }
            return this.CLIQApiSettings.SessionKeyA2;
        }
    }
}
