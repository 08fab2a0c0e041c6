/*
 * Reads, updates and deletes per-system records through the base class Transceiver, and stores or
 * recovers the system's common update key in encrypted form. SetCommonUpdateKey encrypts the plain
 * key with a database encryption key obtained for the authenticated system key and writes the
 * result as system information. GetCommonUpdateKey reads that field back and decrypts it with the
 * same key request, while IsRemoteCommonUpdateKeySet only checks whether the stored field is
 * non-empty. These key methods catch exceptions, log a message and return false, null or true
 * instead of throwing.
 */
using System;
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
    /// Sets the Systems.
    /// </summary>
    public class CLIQAPISystems : CLIQAPIBase, ICLIQAPISystems
    {
        /// <summary>
        /// Backing fields for the two lazy properties below; both stay null until first read.
        /// </summary>
        private ICLIQAPISettings _CLIQApiSettings;
        private ICLIQAPIDatabaseEncryption _DBEncryption;

        /// <summary>
        /// Get and set the system information.
        /// </summary>
        public CLIQAPISystems()
        {
        }

        /// <summary>
        /// The first access asks the service locator, and that instance is then reused by
        /// SetCommonUpdateKey and GetCommonUpdateKey.
        /// </summary>
        private ICLIQAPIDatabaseEncryption DBEncryption =>
            this._DBEncryption
            ?? (this._DBEncryption = ServiceLocator.Current.GetService<ICLIQAPIDatabaseEncryption>());

        /// <summary>
        /// Resolved once per instance, just like DBEncryption.
        /// </summary>
        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        /// <summary>
        /// Gets the system information.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <returns>The system information.</returns>
        public CLIQAPISystemInformation GetSystemInformation(int idSystem)
        {
            return base.Transceiver.GetSystemInformation(idSystem);
        }

        /// <summary>
        /// Updates the system.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <param name="KCommonUpdateKey">The encrypted common update key.</param>
        public void UpdateSystemInformation(int idSystem, ProtectedBytes KCommonUpdateKey)
        {
            // Stores the given bytes as they are. SetCommonUpdateKey encrypts before calling the
            // same Transceiver method, but this method does not, so callers must pass an already
            // encrypted key.
            base.Transceiver.UpdateSystemInformation(idSystem, KCommonUpdateKey);
        }

        /// <summary>
        /// Gets the ID system by MKS.
        /// </summary>
        /// <param name="mks">The MKS.</param>
        /// <returns>The system ID</returns>
        public int GetIDSystemByMKS(string mks)
        {
            return base.Transceiver.GetIDSystemByMKS(mks);
        }

        /// <summary>
        /// Deletes the System from database.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        public void DeleteSystem(int idSystem)
        {
            // Removes everything tied to idSystem through separate calls in this order. Nothing
            // here catches exceptions, so a failure in one call stops the remaining deletions.
            base.Transceiver.DeleteSoftwareBySystem(idSystem);
            base.Transceiver.DeleteSystem(idSystem);
            base.Transceiver.DeleteGroupsBySystem(idSystem);
            base.Transceiver.DeleteSystemKeysBySystem(idSystem);
            base.Transceiver.DeleteRandomModifiersBySystem(idSystem);
            base.Transceiver.DeleteCryptoKeysBySystem(idSystem);
        }

        /// <summary>
        /// Determines whether [is remote common update key set] [the specified ID system].
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <returns>true if update key is set</returns>
        public bool IsRemoteCommonUpdateKeySet(int idSystem)
        {
            // Only the stored field is inspected; nothing is decrypted here.
            try
            {
                LogManager.LogTechnical("Request System Information.");
                var systemInformation = this.Transceiver.GetSystemInformation(idSystem);
                LogManager.LogTechnical("Request System Information done.");

                // Null and zero-length both count as not set, and any other length, even one byte,
                // counts as set.
                if (systemInformation.KCommonUpdateKey == null)
                {
                    return false;
                }
                else if (systemInformation.KCommonUpdateKey.GetData().Length == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            catch (Exception)
            {
                // Any failure while reading is reported as true, so callers treat an unreadable
                // state as if a key were present.
                LogManager.LogTechnical("Error requesting KComUpd");
                return true;
            }
        }

        /// <summary>
        /// Sets the common update key.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <param name="commonUpdateKey">The common update key.</param>
        public bool SetCommonUpdateKey(int idSystem, ProtectedBytes commonUpdateKey)
        {
            try
            {
                LogManager.LogTechnical("Request System Information done.");

                // Passes 1 where the PIN and PUK readers pass 3. GetCommonUpdateKey asks with the
                // same arguments, which is what lets it recover the value stored here.
                var dbEnc = this.DBEncryption.GetDatabaseEncryptionKey(idSystem, this.CLIQApiSettings.IDAuthenticatedSystemKey, 1, CLIQAPIPDPort.SystemKey);
                if (dbEnc == null)
                {
                    return false;
                }

                CLIQAPIEncrypter sslEnc = null;

                if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    sslEnc = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, dbEnc.GetData());
                }

                if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                {
                    sslEnc = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, dbEnc.GetData());
                }

                LogManager.LogTechnical("Encrypting Common Update Key with SSL Key...");
                // Encrypts with the configured cipher in CBC mode, and the result replaces the
                // stored common update key through UpdateSystemInformation.
                var encCommonUpdateKey = new ProtectedBytes(sslEnc.Encrypt(commonUpdateKey.GetData()));
                LogManager.LogTechnical(encCommonUpdateKey.ToString());

                base.Transceiver.UpdateSystemInformation(idSystem, encCommonUpdateKey);

                return true;
            }
            catch (Exception)
            {
                LogManager.LogTechnical("Error encoding common update key.");
                // Exceptions from the key lookup, the encryption or the database write are
                // swallowed here and reported only as false.
                return false;
            }
        }

        /// <summary>
        /// Reverses SetCommonUpdateKey: it reads the stored encrypted bytes, requests the key with
        /// the same arguments, and decrypts with the configured cipher in CBC mode. It returns null
        /// when no key is obtained or when anything throws, including when the stored field is
        /// null.
        /// </summary>
        public ProtectedBytes GetCommonUpdateKey(int idSystem)
        {
            try
            {
                LogManager.LogTechnical("Request System Information.");
                var systemInformation = this.Transceiver.GetSystemInformation(idSystem);
                LogManager.LogTechnical("Request System Information done.");

                var dbEnc = this.DBEncryption.GetDatabaseEncryptionKey(idSystem, this.CLIQApiSettings.IDAuthenticatedSystemKey, 1, CLIQAPIPDPort.SystemKey);
                if (dbEnc == null)
                {
                    return null;
                }

                CLIQAPIEncrypter sslEnc = null;

                if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    sslEnc = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, dbEnc.GetData());
                }

                if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                {
                    sslEnc = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, dbEnc.GetData());
                }

                LogManager.LogTechnical("Decrypting local Common Update Key with SSL Key...");
                // The configured cipher must be the one used when the key was stored, otherwise
                // decryption fails or gives wrong bytes.
                return new ProtectedBytes(sslEnc.Decrypt(systemInformation.KCommonUpdateKey.GetData()));
            }
            catch
            {
                LogManager.LogTechnical("Error decoding common update key.");
                return null;
            }

        }
    }
}
