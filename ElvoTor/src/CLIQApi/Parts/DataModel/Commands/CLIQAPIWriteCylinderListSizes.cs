namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// List sizes written to a cylinder through a CKey task.
    /// </summary>
    public class CLIQAPIWriteCylinderListSizes
    {
        public ushort LOAKMaxSize { get; set; }
        public ushort LOUKMaxSize { get; set; }
        public ushort NATMaxSize { get; set; }
        public ushort FATMaxSize { get; set; }
        public ushort SysLogMaxSize { get; set; }
        public ushort LOAKCurrentSize { get; set; }
        public ushort LOUKCurrentSize { get; set; }
    }
}
