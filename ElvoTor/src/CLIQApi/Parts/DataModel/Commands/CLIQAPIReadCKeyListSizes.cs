namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// List sizes read from a CKey: the maximum of each list and its current size. ATBufferLeft
    /// is the audit trail buffer space still free.
    /// </summary>
    public class CLIQAPIReadCKeyListSizes
    {
        public ushort LOTMaxSize { get; set; }
        public ushort LOALMaxSize { get; set; }
        public ushort NATMaxSize { get; set; }
        public ushort FATMaxSize { get; set; }
        public ushort ATBufferMaxSize { get; set; }
        public ushort SysLogMaxSize { get; set; }
        public ushort LOTCurrentSize { get; set; }
        public ushort LOALCurrentSize { get; set; }
        public ushort NATCurrentSize { get; set; }
        public ushort FATCurrentSize { get; set; }
        public ushort ATBufferLeft { get; set; }
        public ushort SysLogCurrentSize { get; set; }
    }
}
