using ElvoTor.Types.CLIQ;

namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// A wall PD of the locking system that the remote controller may use.
    /// </summary>
    public class AvailableWallPD
    {
        public AvailableWallPD(CLIQAACode aaCode, string mks, byte type, int group, int uid)
        {
            AACode = aaCode;
            MKS = mks;
            Type = type;
            Group = group;
            UID = uid;
        }

        public CLIQAACode AACode { get; set; }

        public string MKS { get; set; }

        public byte Type { get; set; }

        public int Group { get; set; }

        public int UID { get; set; }
    }
}
