/*
 * Holds one encrypted-firmware record of section version 1.0 and fills it from a stream. Read
 * first lets the base class take its part, then reads twelve values in a fixed order straight into
 * the private backing properties, which the public properties pass through unchanged. If
 * CanReadMoreFields rejects version 1.0, Read returns early and every field keeps its default.
 */
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares
{
    /// <summary>
    /// The attribute pairs this class with the EncryptedFirmwares section type at version 1 and 0,
    /// the same pair Read passes to CanReadMoreFields.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.EncryptedFirmwares,1, 0)]
    public class SGUFISectionEncryptedFirmwares_1_0 : SGUFISectionData
    {
        /// <summary>
        /// Private auto-properties are the backing store: Read writes them directly, and each
        /// public property below only forwards to one of them.
        /// </summary>
        private string _IUID {get; set;}
        private int _IDSystem {get; set;}
        private int _PID {get; set;}
        private short _FirmwareType{get;set;}
        private byte[] _Firmware{get;set;}
        private int _MajorVersion{get;set;}
        private int _MinorVersion{get;set;}
        private int _Build{get;set;}
        private int _EncryptedSize{get;set;}
        private string _AddInfo{get;set;}
        private int _CRC{get;set;}
        private DateTime _ImportDate {get;set;}

        public SGUFISectionEncryptedFirmwares_1_0()
        {
        }      
        public string IUID
        {
            get { return this._IUID; }
            set { this._IUID = value; }
        }
        public int IDSystem
        {
            get { return this._IDSystem; }
            set { this._IDSystem = value; }
        }
        public int PID
        {
            get { return this._PID; }
            set { this._PID = value; }
        }
        public short FirmwareType
        {
            get { return this._FirmwareType; }
            set { this._FirmwareType = value; }
        }
        public byte[] Firmware
        {
            get { return this._Firmware; }
            set { this._Firmware = value; }
        }
        public int MajorVersion
        {
            get { return this._MajorVersion; }
            set { this._MajorVersion = value; }
        }
        public int MinorVersion
        {
            get { return this._MinorVersion; }
            set { this._MinorVersion = value; }
        }
        public int Build
        {
            get { return this._Build; }
            set { this._Build = value; }
        }
        public int EncryptedSize
        {
            get { return this._EncryptedSize; }
            set { this._EncryptedSize = value; }
        }
        public string AddInfo
        {
            get { return this._AddInfo; }
            set { this._AddInfo = value; }
        }
        public int CRC
        {
            get { return this._CRC; }
            set { this._CRC = value; }
        }
        public DateTime ImportDate
        {
            get { return this._ImportDate; }
            set { this._ImportDate = value; }
        }

        /// <summary>
        /// Calls base.Read before anything else, so the values below are taken from the stream
        /// after whatever the base class reads.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            bool checkLastPresenceprop;
            checkLastPresenceprop = CanReadMoreFields(new SGUFIVersion(1,0));
            if (!checkLastPresenceprop)
                return;

                // The reads are positional: this order is the on-stream order, so swapping or
                // inserting a line shifts every later value onto the wrong data.
                this._IUID = reader.ReadString();
                this._IDSystem = reader.ReadInteger();
                this._PID = reader.ReadInteger();
                this._FirmwareType = reader.ReadShort();
                // The firmware payload arrives through ReadStringAsBytes and is kept as a byte
                // array, unlike IUID and AddInfo, which stay strings.
                this._Firmware = reader.ReadStringAsBytes();
                this._MajorVersion = reader.ReadInteger();
                this._MinorVersion = reader.ReadInteger();
                this._Build = reader.ReadInteger();
                this._EncryptedSize = reader.ReadInteger();
                this._AddInfo = reader.ReadString();
                this._CRC = reader.ReadInteger();
                this._ImportDate = reader.ReadDateTime();
            }
        }
}
