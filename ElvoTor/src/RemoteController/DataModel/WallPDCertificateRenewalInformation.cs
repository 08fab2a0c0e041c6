namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Renewed certificate of one wall PD: private part and certificate, both Base64.
    /// </summary>
    public class WallPDCertificateRenewalInformation
    {
        public int Group { get; set; }

        public int UID { get; set; }

        public string PrivateContent { get; set; }

        public string CertContent { get; set; }
    }
}
