using System;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// A key, identified by CLIQ group and UID, revalidated at a wall PD.
    /// </summary>
    public class RevalidatedKey
    {
        public int Group { get; set; }

        public int UID { get; set; }

        public DateTime RevalidatedDateTime { get; set; }
    }
}
