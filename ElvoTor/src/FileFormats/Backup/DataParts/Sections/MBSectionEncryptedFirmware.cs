/*
 * Holds one encrypted firmware image together with its type and version so it can be written into
 * a backup and restored. GetData copies the values out of a data-model EncryptedFirmware, reducing
 * the type to a byte and the version to three integers. SaveData rebuilds a data-model object
 * under the system ID it is given and passes it to the firmware transceiver's create call. The
 * image bytes are carried as an opaque array and are not read or changed here.
 */
using System;
using System.Xml.Serialization;

using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Transceivers;
using ElvoTor.FileFormats.Backup;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionEncryptedFirmware : MBDataPart
    {
        private int mvarIDSystem;
        public int IDSystem
        {
            get { return mvarIDSystem; }
            set { mvarIDSystem = value; }
        }

        private byte mvarType;
        public byte Type
        {
            get { return mvarType; }
            set { mvarType = value; }
        }

        private int mvarFirmwareVersionMajor;
        public int FirmwareVersionMajor
        {
            get
            {
                return this.mvarFirmwareVersionMajor;
            }
            set
            {
                this.mvarFirmwareVersionMajor = value;
            }
        }

        private int mvarFirmwareVersionMinor;
        public int FirmwareVersionMinor
        {
            get
            {
                return this.mvarFirmwareVersionMinor;
            }
            set
            {
                this.mvarFirmwareVersionMinor = value;
            }
        }

        private int mvarFirmwareVersionStamp;
        public int FirmwareVersionStamp
        {
            get
            {
                return this.mvarFirmwareVersionStamp;
            }
            set
            {
                this.mvarFirmwareVersionStamp = value;
            }
        }

        /// <summary>
        /// The image is held as raw bytes; XML serialization writes a byte array as base64 text.
        /// </summary>
        private byte[] mvarFirmware;
        public byte[] Firmware
        {
            get
            {
                return this.mvarFirmware;
            }
            set
            {
                this.mvarFirmware = value;
            }
        }

        public MBSectionEncryptedFirmware() : base()
        {
            this.mvarIDSystem = 0;
            this.mvarType = 0;
            this.mvarFirmwareVersionMajor = 0;
            this.mvarFirmwareVersionMinor = 0;
            this.mvarFirmwareVersionStamp = 0;
            // An empty array rather than null, so an instance that is never filled still has a
            // Firmware value of length zero.
            this.mvarFirmware = new byte[] { };
        }

        public void GetData(MBContext context, ElvoTor.DataModel.EncryptedFirmware encryptedFirmware)
        {
            this.IDSystem = encryptedFirmware.IDSystem;
            // The type enum is narrowed to a byte here and cast back to EncryptedFirmwareType in
            // SaveData with no check that the number is a defined type.
            this.Type = (byte)encryptedFirmware.Type;
            this.FirmwareVersionMajor = encryptedFirmware.Version.Major;
            this.FirmwareVersionMinor = encryptedFirmware.Version.Minor;
            this.FirmwareVersionStamp = encryptedFirmware.Version.Stamp;
            this.Firmware = encryptedFirmware.Firmware;
        }
        public void SaveData(MBContext context, int idSystem)
        {
            ElvoTor.DataModel.EncryptedFirmware encryptedFirmware = new ElvoTor.DataModel.EncryptedFirmware();
            // The IDSystem stored in the part is ignored on restore; the idSystem argument decides
            // which system the firmware is created under.
            encryptedFirmware.IDSystem = idSystem;
            encryptedFirmware.Type = (EncryptedFirmwareType)this.Type;
            encryptedFirmware.Version.Major = this.FirmwareVersionMajor;
            encryptedFirmware.Version.Minor = this.FirmwareVersionMinor;
            encryptedFirmware.Version.Stamp = this.FirmwareVersionStamp;
            encryptedFirmware.Firmware = this.Firmware;
            EncryptedFirmwaresTransceiver.CreateEncryptedFirmware(encryptedFirmware);
        }
    }
}
