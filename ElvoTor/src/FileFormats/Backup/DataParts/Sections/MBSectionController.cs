/*
 * Backs up and restores a system's controller record together with its certificate file, which
 * lives outside the record. GetData copies the controller fields from the transceiver and turns
 * the CA certificate bytes into hexadecimal text. It then looks in the remote certificates folder,
 * first for SYS_NEW_{aa code}_{system number}.pfx and otherwise for SYS_CUR_{system number}.pfx,
 * and stores the file as Base64. SaveData creates the controller record under the restored
 * system's ID first. If a certificate is present, it then empties the folder and writes the bytes
 * back under the SYS_NEW name, whichever of the two files they were read from.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.IO;


namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Controller of System
    /// </summary>
    public class MBSectionController : Base.MBDataPart
    {
        #region Constructor
        public
        MBSectionController()
        {
            // These defaults remain for any element missing from a deserialized backup.
            // CertificateCA is not set here, so it stays null and both hexadecimal conversions are
            // skipped.
            IDSystem = 0;
            ID = 1;
            this.Name = @"CLIQ Local";

            this.Marking = "";
            this.IPAddress = "";
            this.Port = "CLIQUI";
            this.LastHeartbeat = DateTime.MinValue;
            this.UseCustomIP = false;
            this.CLMCertificate = "";

            this.ServerGenericCertificateThumbprint = "CLIQUI";
            this.ServerCertificateThumbprint = "";
            this.LastControllerCheck = DateTime.MinValue;
            this.ServerCertificateExpirationDate = DateTime.MinValue;
        }
        #endregion

        #region Properties
        private int _IDSystem;
        /// <summary>
        /// IDSystem
        /// </summary>
        public int IDSystem
        {
            get { return _IDSystem; }
            set { _IDSystem = value; }
        }

        private int _ID;
        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _Name;
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Marking;
        /// <summary>
        /// Marking
        /// </summary>
        public string Marking
        {
            get { return _Marking; }
            set { _Marking = value; }
        }

        private string _IPAddress;
        /// <summary>
        /// IPAddress
        /// </summary>
        public string IPAddress
        {
            get { return _IPAddress; }
            set { _IPAddress = value; }
        }

        private string _Port;
        /// <summary>
        /// Port
        /// </summary>
        public string Port
        {
            get { return _Port; }
            set { _Port = value; }
        }

        private DateTime? _LastHeartbeat;
        /// <summary>
        /// LastHeartbeat
        /// </summary>
        public DateTime? LastHeartbeat
        {
            get { return _LastHeartbeat; }
            set { _LastHeartbeat = value; }
        }

        private bool _UseCustomIP;
        /// <summary>
        /// UseCustomIP
        /// </summary>
        public bool UseCustomIP
        {
            get { return _UseCustomIP; }
            set { _UseCustomIP = value; }
        }

        private string _CLMCertificate;
        /// <summary>
        /// Certificate of CLM
        /// </summary>
        public string CLMCertificate
        {
            get { return _CLMCertificate; }
            set { _CLMCertificate = value; }
        }

        private string _ServerGenericCertificateThumbprint;
        /// <summary>
        /// ServerGenericCertificateThumbprint
        /// </summary>
        public string ServerGenericCertificateThumbprint
        {
            get { return _ServerGenericCertificateThumbprint; }
            set { _ServerGenericCertificateThumbprint = value; }
        }

        private string _ServerCertificateThumbprint;
        /// <summary>
        /// ServerCertificateThumbprint
        /// </summary>
        public string ServerCertificateThumbprint
        {
            get { return _ServerCertificateThumbprint; }
            set { _ServerCertificateThumbprint = value; }
        }

        private DateTime? _LastControllerCheck;
        /// <summary>
        /// LastControllerCheck
        /// </summary>
        public DateTime? LastControllerCheck
        {
            get { return _LastControllerCheck; }
            set { _LastControllerCheck = value; }
        }

        /// <summary>
        /// Holds the CA certificate as hexadecimal text; HexadecimalUtils turns it back into bytes
        /// on restore.
        /// </summary>
        private string _CertificateCA;
        /// <summary>
        /// CertificateCA
        /// </summary>
        public string CertificateCA
        {
            get { return _CertificateCA; }
            set { _CertificateCA = value; }
        }

        private DateTime? _ServerCertificateExpirationDate;
        /// <summary>
        /// ServerCertificateExpirationDate
        /// </summary>
        public DateTime? ServerCertificateExpirationDate
        {
            get { return _ServerCertificateExpirationDate; }
            set { _ServerCertificateExpirationDate = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get Data
        /// </summary>
        /// <param name="context"></param> 
        /// <returns></returns>
        public
        void
        GetData(MBContext context, SystemData system)
        {
            // The returned controller is used without a null check, so a controller has to exist
            // for the system.
            Controller controller = ControllersTransceiver.GetControllerBySystem(system.ID);

            IDSystem = controller.IDSystem;
            ID = controller.ID;
            Name = controller.Name;
            Marking = controller.Marking;
            IPAddress = controller.IPAddress;
            Port = controller.Port;
            LastHeartbeat = controller.LastHeartbeat;
            UseCustomIP = controller.UseCustomIP;
            ServerGenericCertificateThumbprint = controller.ServerGenericCertificateThumbprint;
            ServerCertificateThumbprint = controller.ServerCertificateThumbprint;
            LastControllerCheck = controller.LastControllerCheck;
            ServerCertificateExpirationDate = controller.ServerCertificateExpirationDate;

            // A null CA certificate leaves the property null instead of becoming an empty
            // hexadecimal string.
            if (controller.CertificateCA != null)
                CertificateCA = HexadecimalUtils.ByteArrayToHexadecimal(controller.CertificateCA);

            // Carico Certificato se presente in cartella

            byte aaCode = (byte)ServiceLocator.Current.GetService<IConfigurationService>().GetConfigurationAACode().Value;
            string systemNumber = system.SystemNumber;
            string remoteCertificatesLocation = ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation();
            // The byte is joined as decimal text, so an AA code of 5 and system number "123" give
            // "SYS_NEW_5_123.pfx".
            string fileNameCertificateSYSNEW = @"SYS_NEW_" + aaCode + "_" + systemNumber + ".pfx";
            string filePathSYSNEW = Path.Combine(remoteCertificatesLocation, fileNameCertificateSYSNEW);
            // Unlike the NEW name, the CUR file name has no AA code in it.
            string fileNameCertificateSYSCUR = @"SYS_CUR_" + systemNumber + ".pfx";
            string filePathSYSCUR = Path.Combine(remoteCertificatesLocation, fileNameCertificateSYSCUR);

            // Se esiste Sys_New.pfx lo leggo
            if (File.Exists(filePathSYSNEW))
            {
                byte[] certificate = null;

                using (FileStream file = new FileStream(filePathSYSNEW, FileMode.Open, System.IO.FileAccess.Read))
                {
                    // The buffer is sized to the whole file length, so the file's bytes are read
                    // into one array before Base64 encoding.
                    certificate = new byte[file.Length];
                    int length = file.Read(certificate, 0, certificate.Length);
                }

                CLMCertificate = Convert.ToBase64String(certificate);
            }
            // Se esiste Sys_Cur.pfx lo leggo
            else
            {
                // The CUR file is read only when no NEW file exists. If neither exists,
                // CLMCertificate keeps its earlier value, which is the empty string after
                // construction.
                if (File.Exists(filePathSYSCUR))
                {
                    byte[] certificate = null;

                    using (FileStream file = new FileStream(filePathSYSCUR, FileMode.Open, System.IO.FileAccess.Read))
                    {
                        certificate = new byte[file.Length];
                        int length = file.Read(certificate, 0, certificate.Length);
                    }

                    CLMCertificate = Convert.ToBase64String(certificate);
                }
            }
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="context"></param> 
        /// <returns></returns>
        public
        void
        SaveData(MBContext context, MBSectionSystemData system)
        {
            Controller controller = new Controller();
            // The system ID comes from the restored system section, not from the IDSystem stored
            // in this section.
            controller.IDSystem = system.ID;
            controller.ID = this.ID;
            controller.Name = this.Name;
            controller.Marking = Marking;
            controller.IPAddress = IPAddress;
            controller.Port = Port;
            controller.LastHeartbeat = LastHeartbeat;
            controller.UseCustomIP = UseCustomIP;
            controller.ServerGenericCertificateThumbprint = ServerGenericCertificateThumbprint;
            controller.ServerCertificateThumbprint = ServerCertificateThumbprint;
            controller.LastControllerCheck = LastControllerCheck;
            controller.ServerCertificateExpirationDate = ServerCertificateExpirationDate;

            if (CertificateCA != null)
                controller.CertificateCA = HexadecimalUtils.HexadecimalToByteArray(CertificateCA);

            // The record is created before any file work, so a failure while writing the
            // certificate happens after the controller already exists.
            ControllersTransceiver.CreateController(controller);

            // Salvo Certificato su file system
            if (CLMCertificate != "")
            {
                IConfigurationService configurationService = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IConfigurationService>();

                // The AA code comes from the backup context header, not from the configuration
                // service that GetData used.
                byte aaCode = (byte)context.Header.AACode;
                string systemNumber = system.SystemNumber;
                string remoteCertificatesLocation = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ILocationManager>().GetRemoteCertificatesLocation();

                // Cancello certificati esistenti
                DirectoryInfo directory = new DirectoryInfo(remoteCertificatesLocation);

                // Every file in the folder is deleted, not only this system's certificates, and
                // each subfolder is then removed recursively with its contents.
                foreach (FileInfo file in directory.GetFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    Directory.Delete(subDirectory.FullName, true);
                }

                // Restore always writes the NEW name. FileMode.CreateNew throws if the file
                // already exists, which cannot happen once the folder has been emptied above.
                string fileNameCertificateSYSNEW = @"SYS_NEW_" + aaCode + "_" + systemNumber + ".pfx";
                string filePathSYSNEW = Path.Combine(remoteCertificatesLocation, fileNameCertificateSYSNEW);

                // Scrivo certificato su file system
                using (FileStream file = new FileStream(filePathSYSNEW, FileMode.CreateNew, System.IO.FileAccess.Write))
                {
                    // FromBase64String throws FormatException if the stored text is not valid
                    // Base64.
                    byte[] certificate = System.Convert.FromBase64String(CLMCertificate);
                    file.Write(certificate, 0, certificate.Length);
                }
            }
        }
        #endregion
    }
}
