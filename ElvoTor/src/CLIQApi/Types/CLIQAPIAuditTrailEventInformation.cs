using System;

namespace ElvoTor.CLIQApi.Types
{
    /// <summary>
    /// One audit trail line read from a key: the element met, the command and its result.
    /// </summary>
    public class CLIQAPIAuditTrailEventInformation
    {
        public DateTime DateTime { get; set; }
        public CLIQAPIFCode FCode { get; set; }
        public int Group { get; set; }
        public int UID { get; set; }
        public byte Command { get; set; }
        public byte CommandResult { get; set; }
    }
}
