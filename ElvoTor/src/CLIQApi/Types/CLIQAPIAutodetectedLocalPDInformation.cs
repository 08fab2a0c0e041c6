namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// Port and speed at which a local programming device answered.
    /// </summary>
    public class CLIQAPIAutodetectedLocalPDInformation
    {
        public int ComPortNumber { get; set; }
        public int ComPortSpeed { get; set; }
    }
}
