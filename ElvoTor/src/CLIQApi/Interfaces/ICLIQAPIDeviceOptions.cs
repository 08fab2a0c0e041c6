using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Reads and writes the options block of whatever device sits on the given port. The same calls
    /// serve C-options and CKey options.
    /// </summary>
    public interface ICLIQAPIDeviceOptions
    {
        /// <summary>
        /// Read COptions or CKeyOptions
        /// </summary>
        /// <param name="pdPort">Port: PD or CKey or Wall.</param>
        /// <returns>CLIQAPICOptions</returns>
        CLIQAPICOptions ReadCOptions(CLIQAPIPDPort pdPort);

        /// <summary>
        /// Write COptions or CKeyOptions
        /// </summary>
        /// <param name="pdPort">Port: PD or CKey or Wall.</param>
        /// <param name="cOptions">CLIQAPICOptions</param>
        void WriteCOptions(CLIQAPIPDPort pdPort, CLIQAPICOptions cOptions);
    }
}
