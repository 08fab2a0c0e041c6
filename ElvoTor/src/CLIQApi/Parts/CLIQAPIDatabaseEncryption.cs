using System;
using ElvoTor.CLIQApi.Exceptions.Database.EncryptionKey;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Rebuilds the key a database file (1 system, 2 groups, 3 system keys) is encrypted with, the
    /// way the import stored it: the file's crypto key of the system key, encrypted with that
    /// key's Ksys, checked against the file's MAC and XORed with the file's random modifier.
    /// </summary>
    public class CLIQAPIDatabaseEncryption : CLIQAPIBase, ICLIQAPIDatabaseEncryption
    {
        private ICLIQAPISettings _CLIQApiSettings;

        public CLIQAPIDatabaseEncryption()
        {
        }

        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        public ProtectedBytes GetDatabaseEncryptionKey(int idSystem, int idSystemKey, int idFile,
            CLIQAPIPDPort pdPort = CLIQAPIPDPort.SystemKey)
        {
            ProtectedBytes encryptedCryptoKey = this.Transceiver.GetCryptoKey(idSystem, idSystemKey, idFile);
            CLIQAPIRandomModifierInformation randomModifier = this.Transceiver.GetRandomModifier(idSystem, idFile);
            if (encryptedCryptoKey == null || randomModifier == null)
            {
                throw new CLIQAPIDatabaseEncryptionKeyNoFileExistsInSystemException();
            }

            // The Ksys of the key on the key port is kept apart from the system key's.
            ProtectedBytes ksys = pdPort == CLIQAPIPDPort.Key ? this.CLIQApiSettings.KsysPortKey : this.CLIQApiSettings.Ksys;
            bool aes = this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES;

            byte[] cryptoKey;
            try
            {
                CLIQAPIEncrypter decrypter = aes
                    ? new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, ksys.GetData())
                    : new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.ECB, ksys.GetData());
                cryptoKey = decrypter.Decrypt(encryptedCryptoKey.GetData());
            }
            catch (Exception ex)
            {
                throw new CLIQAPIDatabaseEncryptionKeyEncryptedDatabaseEncryptionKeyException(ex);
            }

            // The MAC is the first block of zeros encrypted with the crypto key.
            int macLength = aes ? 16 : 8;
            CLIQAPIEncrypter macEncrypter = aes
                ? new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, cryptoKey)
                : new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.DES, CLIQAPIEncryptionMode.CBC, new ElvoTor.Utils.Arrays.ArrayUtils().Slice(cryptoKey, 0, 8));
            byte[] macComputed = macEncrypter.Encrypt(new byte[macLength]);
            byte[] mac = randomModifier.MAC.GetData();
            for (int i = 0; i < macLength; i++)
            {
                if (macComputed[i] != mac[i])
                {
                    throw new CLIQAPIDatabaseEncryptionKeyDatabaseEncrpytionKeyCheckFailedException();
                }
            }

            byte[] keyModifier = randomModifier.KeyModifier.GetData();
            byte[] fileKey = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                fileKey[i] = (byte)(cryptoKey[i] ^ keyModifier[i]);
            }
            return new ProtectedBytes(fileKey);
        }
    }
}
