namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// List sizes written to a CKey, one word each.
    /// </summary>
    public class CLIQAPIWriteCKeyListSizes
    {
        public ushort LOTMaxSize { get; set; }
        public ushort LOALMaxSize { get; set; }
        public ushort NATMaxSize { get; set; }
        public ushort FATMaxSize { get; set; }
        public ushort ATBufferMaxSize { get; set; }
        public ushort SysLogMaxSize { get; set; }
    }
}
