/*
 * Reads, decrypts, sets and disables system keys by passing storage lookups to the base class
 * Transceiver and device writes to command objects. The PUK and PIN readers share one path: fetch
 * the extended system-key record, get a database encryption key for the authenticated system key
 * from ICLIQAPIDatabaseEncryption, build a CBC decrypter for the configured cipher, and decode the
 * plaintext as ASCII. Settings are resolved lazily through the service locator and cached, while
 * the encryption service is resolved again on every PIN or PUK call.
 */
using System.Text;
using ElvoTor.CLIQApi.CLIQAPICommands.CKeys;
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
    /// Sets the System Keys.
    /// </summary>
    public class CLIQAPISystemKeys : CLIQAPIBase, ICLIQAPISystemKeys
    {
        /// <summary>
        /// Backing field for CLIQApiSettings; it stays null until that property is first read.
        /// </summary>
        private ICLIQAPISettings _CLIQApiSettings;

        /// <summary>
        /// Sets the systems keys.
        /// </summary>
        public CLIQAPISystemKeys()
        {
        }

        /// <summary>
        /// The first access asks the service locator and keeps that instance for the life of this
        /// object, so a service registered later is not picked up here.
        /// </summary>
        private ICLIQAPISettings CLIQApiSettings =>
            this._CLIQApiSettings
            ?? (this._CLIQApiSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>());

        /// <summary>
        /// Gets the system key.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <param name="group">The group.</param>
        /// <param name="uid">The uid.</param>
        /// <returns>The system key.</returns>
        public CLIQAPISystemKeyInformation GetSystemKey(int idSystem, int group, int uid)
        {
            return base.Transceiver.GetSystemKey(idSystem, group, uid);
        }

        /// <summary>
        /// Gets the system key PUK.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <param name="group">The group.</param>
        /// <param name="uid">The uid.</param>
        /// <returns>The system key PUK.</returns>
        public ProtectedString GetSystemKeyPUK(int idSystem, int group, int uid)
        {
            ICLIQAPIDatabaseEncryption encryption = ServiceLocator.Current.GetService<ICLIQAPIDatabaseEncryption>();

            // A missing record ends the call with null before any key is derived.
            CLIQAPISystemKeyInformationExtended systemKey = this.Transceiver.GetSystemKeyExtended(idSystem, group, uid);
            if (systemKey == null)
            {
                return null;
            }

            // The key is requested with the same arguments as in GetSystemKeyPIN, so the PUK and
            // PIN stored for one system are decrypted under one key. A null key ends the call with
            // null.
            ProtectedBytes key = encryption.GetDatabaseEncryptionKey(idSystem, this.CLIQApiSettings.IDAuthenticatedSystemKey, 3, CLIQAPIPDPort.SystemKey);
            if (key == null)
            {
                return null;
            }

            CLIQAPIEncrypter encryptionService = null;
            // The cipher comes from the current settings, not from the stored record, so the
            // configured EncryptionMethod must be the one the PUK was encrypted with, otherwise
            // decryption fails or gives wrong bytes.
            if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                encryptionService = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key.GetData());
            }
            if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
            {
                encryptionService = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, key.GetData());
            }

            ProtectedBytes dec = new ProtectedBytes(encryptionService.Decrypt(systemKey.PUK.GetData()));
            // Encoding.ASCII turns any byte above 0x7F into '?', so only plain ASCII text survives
            // this conversion unchanged.
            return new ProtectedString(Encoding.ASCII.GetString(dec.GetData()));
        }

        /// <summary>
        /// Gets the system key PIN.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <param name="group">The group.</param>
        /// <param name="uid">The uid.</param>
        /// <returns>The system key PIN.</returns>
        public ProtectedString GetSystemKeyPIN(int idSystem, int group, int uid)
        {
            ICLIQAPIDatabaseEncryption encryption = ServiceLocator.Current.GetService<ICLIQAPIDatabaseEncryption>();

            CLIQAPISystemKeyInformationExtended systemKey = this.Transceiver.GetSystemKeyExtended(idSystem, group, uid);
            if (systemKey == null)
            {
                return null;
            }

            // This uses the same key derivation as the PUK reader; the two methods differ only in
            // reading systemKey.PIN instead of systemKey.PUK.
            ProtectedBytes key = encryption.GetDatabaseEncryptionKey(idSystem, this.CLIQApiSettings.IDAuthenticatedSystemKey, 3, CLIQAPIPDPort.SystemKey);
            if (key == null)
            {
                return null;
            }

            CLIQAPIEncrypter encryptionService = null;
            if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                encryptionService = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key.GetData());
            }
            if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
            {
                encryptionService = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, key.GetData());
            }

            ProtectedBytes dec = new ProtectedBytes(encryptionService.Decrypt(systemKey.PIN.GetData()));
            return new ProtectedString(Encoding.ASCII.GetString(dec.GetData()));
        }

        /// <summary>
        /// Builds a set-PIN command and sends it to the given port. With AES the session key is
        /// chosen by port: SessionKeyA2 for SystemKey and SessionKeyA2PortKey for Key. With
        /// TripleDES the command is built without a session key argument.
        /// </summary>
        public void SetPIN(CLIQAPIPDPort pdPort, ProtectedString newPIN)
        {
            CLIQAPISetPINCommand cmd = null;

            if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                if (pdPort == CLIQAPIPDPort.SystemKey)
                {
                    cmd = new CLIQAPISetPINCommand(newPIN, this.CLIQApiSettings.SessionKeyA2);
                }

                if (pdPort == CLIQAPIPDPort.Key)
                {
                    cmd = new CLIQAPISetPINCommand(newPIN, this.CLIQApiSettings.SessionKeyA2PortKey);
                }
            }
            else if (this.CLIQApiSettings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
            {
                cmd = new CLIQAPISetPINCommand(newPIN);
            }

            cmd.Send(pdPort);
        }

        /// <summary>
        /// Disables the system key.
        /// </summary>
        /// <param name="idSystem">The ID system.</param>
        /// <param name="group">The group.</param>
        /// <param name="uid">The uid.</param>
        public void DisableSystemKey(int idSystem, int group, int uid)
        {
            // Resolves group and uid to the stored record so its IDSystemKey can be used. The key
            // is disabled first, and then the crypto keys bound to that ID are deleted, with both
            // calls scoped to the same idSystem.
            CLIQAPISystemKeyInformation systemKey = base.Transceiver.GetSystemKey(idSystem, group, uid);
            base.Transceiver.DisableSystemKey(idSystem, systemKey.IDSystemKey);
            base.Transceiver.DeleteCryptoKeysBySystemKey(idSystem, systemKey.IDSystemKey);
        }
    }
}
