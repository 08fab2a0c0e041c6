namespace ElvoTor.RemoteController.DataModel
{
    /// <summary>
    /// Status reported by the remote controller: whether it answers and is locked, its address
    /// and firmware, and which certificates it renewed.
    /// </summary>
    public class ControllerStatus
    {
        public ControllerStatus()
        {
        }

        public ControllerStatus(bool alive, bool locked, int wallPDsCount, string ipAddress, bool controllerCertificateRenewed, bool clmCertificateRenewed, bool wallPDCertificatesRenewed, string firmwareVersion)
        {
            Alive = alive;
            Locked = locked;
            WallPDsCount = wallPDsCount;
            IPAddress = ipAddress;
            ControllerCertificateRenewed = controllerCertificateRenewed;
            CLMCertificateRenewed = clmCertificateRenewed;
            WallPDCertificatesRenewed = wallPDCertificatesRenewed;
            FirmwareVersion = firmwareVersion;
        }

        public bool Alive { get; set; }

        public bool Locked { get; set; }

        public int WallPDsCount { get; set; }

        public string IPAddress { get; set; }

        public bool ControllerCertificateRenewed { get; set; }

        public bool CLMCertificateRenewed { get; set; }

        public bool WallPDCertificatesRenewed { get; set; }

        public string FirmwareVersion { get; set; }
    }
}
