namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Update parameters the remote controller sends to one wall PD.
    /// </summary>
    public class WallPDUpdateParamsInformation
    {
        public byte AACode { get; set; }

        public string MKS { get; set; }

        public byte FCode { get; set; }

        public int Group { get; set; }

        public int UID { get; set; }

        public string UpdateParameters { get; set; }
    }
}
