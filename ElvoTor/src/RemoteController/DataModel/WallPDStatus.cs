namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Status of one wall PD known to the remote controller, identified by CLIQ group and UID.
    /// </summary>
    public class WallPDStatus
    {
        public int GR { get; set; }

        public int UID { get; set; }

        public bool Alive { get; set; }
    }
}
