namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// The certificates of a wall PD as the controller sends them: CA certificate, private key and
    /// certificate, each as Base64 text.
    /// </summary>
    public class GetWallPDCertificatesResult
    {
        public string CAContent { get; set; }

        public string PrivateContent { get; set; }

        public string CertContent { get; set; }
    }
}
