using System;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Time a key, identified by CLIQ group and UID, was last updated through the remote controller.
    /// </summary>
    public class KeyRemoteUpdatedInformation
    {
        public int Group { get; set; }

        public int UID { get; set; }

        public DateTime UpdatedDateTime { get; set; }
    }
}
