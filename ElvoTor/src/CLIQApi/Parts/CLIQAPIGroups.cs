using System;
using ElvoTor.CLIQApi.Exceptions.Database.KGR;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Group keys. The SID and group key of each group are stored encrypted (ECB) with the key of
    /// database file 2; an element's key (Krm) is its F-code, group and UID encrypted with the
    /// group key.
    /// </summary>
    public class CLIQAPIGroups : CLIQAPIBase, ICLIQAPIGroups
    {
        private const int GroupsFile = 2;

        private ICLIQAPISettings _CLIQApiSettings;
        private ICLIQAPIDatabaseEncryption _CLIQApiDatabaseEncryption;

        public CLIQAPIGroups()
        {
        }

        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        private ICLIQAPIDatabaseEncryption CLIQApiDatabaseEncryption =>
            this._CLIQApiDatabaseEncryption
            ?? (this._CLIQApiDatabaseEncryption = ServiceLocator.Current.GetService<ICLIQAPIDatabaseEncryption>());

        /// <summary>
        /// Returns null when the system has no such group.
        /// </summary>
        public ProtectedBytes GetGroupSID(int idSystem, CLIQAPIFCode fCode, int group,
            int keyID = -1, CLIQAPIPDPort pdPort = CLIQAPIPDPort.SystemKey)
        {
            CLIQAPIGroupInformation groupInformation = this.Transceiver.GetGroup(idSystem, fCode, group);
            if (groupInformation == null || groupInformation.SID == null)
            {
                return null;
            }

            int idSystemKey = keyID == -1 ? this.CLIQApiSettings.IDAuthenticatedSystemKey : keyID;
            return this.Decrypt(idSystem, idSystemKey, pdPort, groupInformation.SID);
        }

        public ProtectedBytes GetKgr(int idSystem, CLIQAPIFCode fCode, int group)
        {
            CLIQAPIGroupInformation groupInformation = this.Transceiver.GetGroup(idSystem, fCode, group);
            if (groupInformation == null || groupInformation.KGR == null || groupInformation.KGR.GetData().Length == 0)
            {
                throw new CLIQAPIDatabaseKGREmptyOrInvalidException();
            }

            return this.Decrypt(idSystem, this.CLIQApiSettings.IDAuthenticatedSystemKey, CLIQAPIPDPort.SystemKey, groupInformation.KGR);
        }

        public ProtectedBytes GetKrm(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            byte[] kgr = this.GetKgr(idSystem, fCode, group).GetData();
            CLIQAPIEncrypter encrypter = this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES
                ? new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, kgr)
                : new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.ECB, kgr);
            return new ProtectedBytes(encrypter.Encrypt(this.GetElementData(fCode, group, uid)));
        }

        /// <summary>
        /// As GetKrm, for elements that take the group key in its packed 14-byte DES form.
        /// </summary>
        public ProtectedBytes GetKrm14(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            byte[] kgr = this.GetKgr(idSystem, fCode, group).GetData();
            byte[] kgr14 = new byte[14];
            Array.Copy(kgr, kgr14, 14);
            CLIQAPIEncrypter encrypter = new CLIQAPIUtils().CreateDESEncrypter(kgr14, CLIQAPIEncryptionMode.ECB);
            return new ProtectedBytes(encrypter.Encrypt(this.GetElementData(fCode, group, uid)));
        }

        /// <summary>
        /// F-code, group word and UID word, little endian, zero-filled to 16 bytes.
        /// </summary>
        private byte[] GetElementData(CLIQAPIFCode fCode, int group, int uid)
        {
            byte[] data = new byte[16];
            data[0] = (byte)fCode;
            data[1] = (byte)(group & 0xFF);
            data[2] = (byte)(group >> 8);
            data[3] = (byte)(uid & 0xFF);
            data[4] = (byte)(uid >> 8);
            return data;
        }

        private ProtectedBytes Decrypt(int idSystem, int idSystemKey, CLIQAPIPDPort pdPort, ProtectedBytes data)
        {
            ProtectedBytes key = this.CLIQApiDatabaseEncryption.GetDatabaseEncryptionKey(idSystem, idSystemKey, GroupsFile, pdPort);
            CLIQAPIEncrypter decrypter = this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES
                ? new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, key.GetData())
                : new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.ECB, key.GetData());
            return new ProtectedBytes(decrypter.Decrypt(data.GetData()));
        }
    }
}
