namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Confirms to the remote controller the renewal parameters built for one wall PD.
    /// </summary>
    public class WallPDCertificateRenewalConfirmation
    {
        public byte AACode { get; set; }

        public string MKS { get; set; }

        public byte FCode { get; set; }

        public int Group { get; set; }

        public int UID { get; set; }

        public string RenewalParameters { get; set; }
    }
}
