/*
 * Copies the AES system keys of one system into an XML-serializable backup section and writes them
 * back on restore. MBSectionAESSystemKeys.GetData asks the CLIQ API transceiver for the keys of a
 * system and builds one MBSectionAESSystemKey per key, which turns each ProtectedBytes secret into
 * a hexadecimal string. SaveData walks the list in order, and each entry decodes its strings back
 * into ProtectedBytes and calls CreateSystemKey. Fill a fresh instance either by one GetData call
 * or by deserialization, because GetData appends to the list.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Security;
using System;
using System.Collections.Generic;
using System.Security;
using System.Xml.Serialization;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
	/// <summary>
	/// Container for the keys of one system; the constructor makes sure the list exists, so GetData
	/// and SaveData can use it directly.
	/// </summary>
	[XmlRoot("AESSystemKeys")]
	public class MBSectionAESSystemKeys : MBDataPart
    {
        private List<MBSectionAESSystemKey> aesSystemKeys;

        public MBSectionAESSystemKeys()
        {
            this.SystemKeys = new List<MBSectionAESSystemKey>();
        }

        /// <summary>
        /// XmlElement on the list writes each key as a repeated AESSystemKey element directly under
        /// the root, with no wrapping list element.
        /// </summary>
        [XmlElement("AESSystemKey")]
        public List<MBSectionAESSystemKey> SystemKeys
        {
            get => this.aesSystemKeys;
            set => this.aesSystemKeys = value;
        }

        /// <summary>
        /// Appends one entry per key returned for idSystem, in the transceiver's order; existing
        /// entries are kept, so a second call on the same instance stores every key twice.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            List<CLIQAPISystemKeyInformationExtended> systemKeys = ServiceLocator.Current.GetService<ICLIQAPITransceiver>().GetSystemKeysBySystem(idSystem);

            int count = systemKeys.Count;
            for (int i = 0; i < count; i++)
            {
                CLIQAPISystemKeyInformationExtended sKey = systemKeys[i];
                MBSectionAESSystemKey sectionSKey = new MBSectionAESSystemKey();
                sectionSKey.GetData(context, sKey);
                this.SystemKeys.Add(sectionSKey);
            }
        }

        /// <summary>
        /// Restores entries under the idSystem argument, not the IDSystem each entry carries, so a
        /// backup can be written into another system. Keys are created one by one, so if one
        /// CreateSystemKey call throws, the earlier keys stay created and the rest are skipped.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            int count = this.SystemKeys.Count;
            for (int i = 0; i < count; i++)
            {
                this.SystemKeys[i].SaveData(context, idSystem);
            }
        }
    }
	
	/// <summary>
	/// One system key held as plain serializable values: numbers are copied as they are, and each
	/// secret is kept as a hexadecimal string of its bytes.
	/// </summary>
	public class MBSectionAESSystemKey : MBDataPart
    {
		int _IDSystem;
		
		int _IDSystemKey;
		
		byte _FCode;

        int _GR;

        int _UID;
		
		string _KSWIDPWD;
		
		byte _Status;
		
		string _Kswid;
		
		string _PIN;

        string _PUK;
		
		string _KUpdate;
		
		int _Version;
		
		string _KV2HMacKey;
		

        /// <summary>
        /// These defaults also apply during XML deserialization to any element missing from the
        /// input: zero for numbers, empty strings for secrets and 1 for Version.
        /// </summary>
        public MBSectionAESSystemKey()
        {
            this.IDSystem = 0;
            this.IDSystemKey = 0;
            this.FCode = 0;
            this.GR = 0;
            this.UID = 0;
            this.KSWIDPWD = "";
            this.Status = 0;
            this.Kswid = "";
            this.PIN = "";
            this.PUK = "";
            this.KUpdate = "";
            this.Version = 1;
            this.KV2HMacKey = "";
        }

        public int IDSystem { get => this._IDSystem; set => this._IDSystem = value; }
		
		public int IDSystemKey { get => this._IDSystemKey; set => this._IDSystemKey = value; }
		
		public byte FCode { get => this._FCode; set => this._FCode = value; }
		
		public int GR { get => this._GR; set => this._GR = value; }
		
		public int UID { get => this._UID; set => this._UID = value; }
		
		public string KSWIDPWD { get => this._KSWIDPWD; set => this._KSWIDPWD = value; }
		
		public byte Status { get => this._Status; set => this._Status = value; }
		
		public string Kswid { get => this._Kswid; set => this._Kswid = value; }

        public string PIN { get => this._PIN; set => this._PIN = value; }
		
		public string PUK { get => this._PUK; set => this._PUK = value; }
		
		public string KUpdate { get => this._KUpdate; set => this._KUpdate = value; }
		
		public int Version { get => this._Version; set => this._Version = value; }
		
		public string KV2HMacKey { get => this._KV2HMacKey; set => this._KV2HMacKey = value; }

        /// <summary>
        /// FCode and Status are narrowed to byte, and Group is stored in GR. A secret is read with
        /// GetData and hex-encoded only when it is present; a null secret keeps the constructor's
        /// empty string, which SaveData later turns back into null. context is not used.
        /// </summary>
        public void GetData(MBContext context, CLIQAPISystemKeyInformationExtended systemKey)
        {
            this.IDSystem = systemKey.IDSystem;
            this.IDSystemKey = systemKey.IDSystemKey;
            this.FCode = (byte)systemKey.FCode;
            this.GR = systemKey.Group;
            this.UID = systemKey.UID;
            this.Status = (byte)systemKey.Status;
            if (systemKey.KSWIDPWD != null)
                this.KSWIDPWD = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.KSWIDPWD.GetData());
            if (systemKey.Kswid != null)
                this.Kswid = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.Kswid.GetData());
            if(systemKey.PIN != null)
                this.PIN = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.PIN.GetData());
            if (systemKey.PUK != null)
                this.PUK = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.PUK.GetData());
            if (systemKey.KUpdate != null)
                this.KUpdate = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.KUpdate.GetData());
            this.Version = systemKey.Version;
            if (systemKey.KV2HMacKey != null)
                this.KV2HMacKey = HexadecimalUtils.ByteArrayToHexadecimal(systemKey.KV2HMacKey.GetData());
        }

        /// <summary>
        /// Decodes each hex string, replaces a zero-length result with null, wraps each remaining
        /// array in a new ProtectedBytes, and passes all six secrets to CreateSystemKey with FCode
        /// and Status cast back to the API enums.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            ICLIQAPITransceiver cliqApiTr = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();

            byte[] bytesKSWIDPWD = HexadecimalUtils.HexadecimalToByteArray(this.KSWIDPWD);
            if(bytesKSWIDPWD.Length == 0)
                bytesKSWIDPWD = null;
            byte[] bytesKswid = HexadecimalUtils.HexadecimalToByteArray(this.Kswid);
            if (bytesKswid.Length == 0)
                bytesKswid = null;
            byte[] bytesPIN = HexadecimalUtils.HexadecimalToByteArray(this.PIN);
            if (bytesPIN.Length == 0)
                bytesPIN = null;
            byte[] bytesPUK = HexadecimalUtils.HexadecimalToByteArray(this.PUK);
            if (bytesPUK.Length == 0)
                bytesPUK = null;
            byte[] bytesKUpdate = HexadecimalUtils.HexadecimalToByteArray(this.KUpdate);
            if (bytesKUpdate.Length == 0)
                bytesKUpdate = null;
            byte[] bytesKV2HMacKey = HexadecimalUtils.HexadecimalToByteArray(this.KV2HMacKey);
            if (bytesKV2HMacKey.Length == 0)
                bytesKV2HMacKey = null;
            ProtectedBytes protectedKswidProtected = null;
            if (bytesKswid != null)
                protectedKswidProtected = new ProtectedBytes(bytesKswid);
            ProtectedBytes protectedKswidPWDProtected = null;
            if (bytesKSWIDPWD != null)
                protectedKswidPWDProtected = new ProtectedBytes(bytesKSWIDPWD);
            ProtectedBytes protectedPINProtected = null;
            if (bytesPIN != null)
                protectedPINProtected = new ProtectedBytes(bytesPIN);
            ProtectedBytes protectedPUKPProtected = null;
            if (bytesPUK != null)
                protectedPUKPProtected = new ProtectedBytes(bytesPUK);
            ProtectedBytes protectedKUpdateProtected = null;
            if (bytesKUpdate != null)
                protectedKUpdateProtected = new ProtectedBytes(bytesKUpdate);
            ProtectedBytes protectedKu2HMacKeyProtected = null;
            if (bytesKV2HMacKey != null)
                protectedKu2HMacKeyProtected = new ProtectedBytes(bytesKV2HMacKey);
            // The arguments are positional and pass Kswid before KSWIDPWD, the reverse of the
            // decoding order above; reordering them would store each secret in the other's slot.
            cliqApiTr.CreateSystemKey(idSystem, this.IDSystemKey, (CLIQApi.Types.CLIQAPIFCode)this.FCode, this.GR, this.UID, (CLIQApi.Types.CLIQAPISystemKeyStatus)this.Status,
                                        protectedKswidProtected, protectedKswidPWDProtected, protectedPINProtected, protectedPUKPProtected, protectedKUpdateProtected, protectedKu2HMacKeyProtected);
        }
    }
}
