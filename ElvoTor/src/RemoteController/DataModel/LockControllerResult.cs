namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Answer of the remote controller to a lock request: the client certificate (Base64) with
    /// its file name, the CA (Base64) and the controller certificate thumbprint.
    /// </summary>
    public class LockControllerResult
    {
        public string CLMCertificateFilename { get; set; }

        public string CertificateContent { get; set; }

        public string CAContent { get; set; }

        public string ControllerCertificateThumbprint { get; set; }
    }
}
