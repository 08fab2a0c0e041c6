/*
 * Holds one remote PD as flat, XML-friendly fields for the backup and converts it to and from the
 * data model's RemotePD. GetData copies every field from the model, splitting the firmware version
 * into three integers and turning the two certificate byte arrays into hex text. SaveData reverses
 * those steps, takes the system id from the caller instead of the stored IDSystem, and creates the
 * record through RemotePDsTransceiver. A certificate that is null on one side stays null on the
 * other, because each hex conversion runs only when a value is present.
 */
using System;
using System.Text;
using System.Security.Cryptography.X509Certificates;

using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.FileFormats;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionRemotePD : MBDataPart
    {
        private int _IDSystem;
        private int _ID;
        private string _IDExternal;
        private string _Name;
        private string _Marking;
        private byte _Type;
        /// <summary>
        /// Backs the model's CLIQGroup, stored here under a different name.
        /// </summary>
        private int _BRISANIAGroup;
        private int _CLIQUID;
        private string _MACAddress;
        private int _FirmwareVersionMajor;
        private int _FirmwareVersionMinor;
        private int _FirmwareVersionStamp;
        private string _Hostname;
        private DateTime? _LastHeartbeat;
        private RemotePDStatus _Status;
        private int _Version;
        /// <summary>
        /// Certificate bytes are held as hexadecimal text so they can be written as a plain XML
        /// string.
        /// </summary>
        private string _WallPDCertificate;
        private string _WallPDCertificatePrivate;
        private DateTime? _WallPDCertificateExpirationDate;

        public MBSectionRemotePD()
        {
            IDSystem = 0;
            ID = 0;
            // Starts as a fixed string decoded from Base64 as ASCII. GetData overwrites it, so it
            // remains only on items that were deserialized without an IDExternal value.
            IDExternal = Encoding.ASCII.GetString(Convert.FromBase64String("U05PRCBFTElNSU5BRERPIE08NDUsNjMwMjAzODEuMiwzMjEyOTUzLjE4LDMzOTQ0MzkuMTIsMzAzNDU2NTUyIA=="));
            Name = "";
            Marking = "";
            Type = 0;
            BRISANIAGroup = 0;
            CLIQUID = 0;
            MACAddress = "";
            FirmwareVersionMajor = 0;
            FirmwareVersionMinor = 0;
            FirmwareVersionStamp = 0;
            Hostname = "";
            // Both dates default to DateTime.MinValue rather than null. GetData replaces them with
            // the model's values, which may be null.
            LastHeartbeat = DateTime.MinValue;
            // Status defaults to Active and Version to 1. These defaults apply when an item is
            // read from XML that lacks those elements.
            Status = RemotePDStatus.Active;
            Version = 1;
            WallPDCertificateExpirationDate = DateTime.MinValue;
        }

        /// <summary>
        /// The new keyword hides members of the same name in MBDataPart, so code that reads these
        /// through the base type sees the base members, not these.
        /// </summary>
        public new int IDSystem { get => _IDSystem; set => _IDSystem = value; }
        public new int ID { get => _ID; set => _ID = value; }
        public new string IDExternal { get => _IDExternal; set => _IDExternal = value; }
        public new string Name { get => _Name; set => _Name = value; }
        public new string Marking { get => _Marking; set => _Marking = value; }
        public new byte Type { get => _Type; set => _Type = value; }
        /// <summary>
        /// Mapped to and from the model's CLIQGroup in GetData and SaveData.
        /// </summary>
        public int BRISANIAGroup { get => _BRISANIAGroup; set => _BRISANIAGroup = value; }
        public int CLIQUID { get => _CLIQUID; set => _CLIQUID = value; }
        public string MACAddress { get => _MACAddress; set => _MACAddress = value; }
        public int FirmwareVersionMajor { get => _FirmwareVersionMajor; set => _FirmwareVersionMajor = value; }
        public int FirmwareVersionMinor { get => _FirmwareVersionMinor; set => _FirmwareVersionMinor = value; }
        public int FirmwareVersionStamp { get => _FirmwareVersionStamp; set => _FirmwareVersionStamp = value; }
        public string Hostname { get => _Hostname; set => _Hostname = value; }
        public DateTime? LastHeartbeat { get => _LastHeartbeat; set => _LastHeartbeat = value; }
        public RemotePDStatus Status { get => _Status; set => _Status = value; }
        public int Version { get => _Version; set => _Version = value; }
        public string WallPDCertificate { get => _WallPDCertificate; set => _WallPDCertificate = value; }
        public string WallPDCertificatePrivate { get => _WallPDCertificatePrivate; set => _WallPDCertificatePrivate = value; }
        public DateTime? WallPDCertificateExpirationDate { get => _WallPDCertificateExpirationDate; set => _WallPDCertificateExpirationDate = value; }

        public void GetData(MBContext context, ElvoTor.DataModel.RemotePD remotePD)
        {
            this.IDSystem = remotePD.IDSystem;
            this.ID = remotePD.ID;
            this.IDExternal = remotePD.IDExternal;
            this.Name = remotePD.Name;
            this.Marking = remotePD.Marking;
            // The RemotePDType enum is kept as a byte and cast back in SaveData. This is lossless
            // only while the value fits in 0 to 255.
            this.Type = (byte)remotePD.Type;
            this.BRISANIAGroup = remotePD.CLIQGroup;
            this.CLIQUID = remotePD.CLIQUID;
            this.MACAddress = remotePD.MACAddress;
            // The version object is split into three integers. SaveData writes them into the
            // FirmwareVersion of the fresh RemotePD rather than assigning a new version object.
            this.FirmwareVersionMajor = remotePD.FirmwareVersion.Major;
            this.FirmwareVersionMinor = remotePD.FirmwareVersion.Minor;
            this.FirmwareVersionStamp = remotePD.FirmwareVersion.Stamp;
            this.Hostname = remotePD.Hostname;
            this.LastHeartbeat = remotePD.LastHeartbeat;
            this.Status = remotePD.Status;
            this.Version = remotePD.Version;
            this.WallPDCertificateExpirationDate = remotePD.WallPDCertificateExpirationDate;

            // Converting only non-null arrays keeps the hex field null when the PD has no
            // certificate, and null is what SaveData checks for.
            if(remotePD.WallPDCertificate != null)
            {
                this.WallPDCertificate = HexadecimalUtils.ByteArrayToHexadecimal(remotePD.WallPDCertificate);
            }

            if(remotePD.WallPDCertificatePrivate != null)
            {
                this.WallPDCertificatePrivate = HexadecimalUtils.ByteArrayToHexadecimal(remotePD.WallPDCertificatePrivate);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            ElvoTor.DataModel.RemotePD newRemotePD = new ElvoTor.DataModel.RemotePD();
            newRemotePD.IDSystem = idSystem;
            // The PD id is taken from the backup, while the system id comes from the parameter.
            // This lets a PD be restored into another system under its original id.
            newRemotePD.ID = this.ID;
            newRemotePD.IDExternal = this.IDExternal;
            newRemotePD.Name = this.Name;
            newRemotePD.Marking = this.Marking;
            newRemotePD.Type = (ElvoTor.Types.RemotePDs.RemotePDType)this.Type;
            newRemotePD.CLIQGroup = this.BRISANIAGroup;
            newRemotePD.CLIQUID = this.CLIQUID;
            newRemotePD.MACAddress = this.MACAddress;
            newRemotePD.FirmwareVersion.Major = this.FirmwareVersionMajor;
            newRemotePD.FirmwareVersion.Minor = this.FirmwareVersionMinor;
            newRemotePD.FirmwareVersion.Stamp = this.FirmwareVersionStamp;
            newRemotePD.Hostname = this.Hostname;
            newRemotePD.LastHeartbeat = this.LastHeartbeat;
            newRemotePD.Status = this.Status;
            newRemotePD.Version = this.Version;
            newRemotePD.WallPDCertificateExpirationDate = this.WallPDCertificateExpirationDate;

            // Turns the hex text back into bytes. If the text is null, the model's certificate is
            // left as the RemotePD constructor set it.
            if (this.WallPDCertificate != null)
            {
                newRemotePD.WallPDCertificate = HexadecimalUtils.HexadecimalToByteArray(this.WallPDCertificate);                
            }
            if (this.WallPDCertificatePrivate != null)
            {
                newRemotePD.WallPDCertificatePrivate = HexadecimalUtils.HexadecimalToByteArray(this.WallPDCertificatePrivate);
            }

            RemotePDsTransceiver .CreateRemotePD(newRemotePD);
        }
    }
}
