/*
 * Builds and protects configuration material for remote PD devices of a system. Certificates are
 * stored encrypted under a database encryption key, which comes from the database-encryption
 * service using the authenticated system key in settings. The cipher is AES or TripleDES in CBC
 * mode, as configured, and decryption reverses a length-prefixed layout. The HMAC and update keys
 * fetched through Transceiver are decrypted with that same database key. The generator methods
 * build line-feed-separated text entries, append an HMAC-SHA256 for version 2 devices and pad to
 * 16-byte blocks. They then encrypt with AES-CBC under the decrypted update key and a fresh random
 * IV, and either write IV plus ciphertext to a file or return it as Base64.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel;
using ElvoTor.Utils.Security;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.Arrays;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.IO;

namespace ElvoTor.CLIQApi.Parts
{
	/// <summary>
	/// Both collaborators are resolved lazily through ServiceLocator rather than passed in, so the
	/// locator must be able to supply them before the first call that touches settings or
	/// dbEncryption.
	/// </summary>
	public class CLIQAPIRemotePD : CLIQAPIBase, ICLIQAPIRemotePD
	{		
		/// <summary>
		/// Cache for the settings property; it stays null until the first read.
		/// </summary>
		private ICLIQAPISettings _localSettings = null;
		private ICLIQAPISettings settings
		{
			get
			{
				if (_localSettings == null)
				{
					// Resolved on first access only; later reads on this instance reuse this
					// reference.
					_localSettings = ServiceLocator.Current.GetService<ICLIQAPISettings>();
				}
				return _localSettings;
			}
		}

		/// <summary>
		/// Cache for dbEncryption, filled on first access in the same way as _localSettings.
		/// </summary>
		private ICLIQAPIDatabaseEncryption _localDbEncryption = null;
		private ICLIQAPIDatabaseEncryption dbEncryption
		{
			get
			{
				if (_localDbEncryption == null)
				{
					_localDbEncryption = ServiceLocator.Current.GetService<ICLIQAPIDatabaseEncryption>();
				}
				return _localDbEncryption;
			}
		}

        #region Encrypt/Decrypt Certificate Operation

        /// <summary>
        /// Encrypts the certificate
        /// </summary>
        /// <param name="idSystem">System id</param>
        /// <param name="certificate">Certificate data</param>
        public ProtectedBytes EncryptWallPDCertificate(int idSystem, ProtectedBytes certificate)
        {            
            try
            {
                // Null or empty input yields null rather than an empty result, so callers see null
                // both for nothing to encrypt and for failure.
                if(certificate == null) { return null; }
                if (certificate.GetData().Length == 0) { return null; }

                LogManager.LogTechnical(LogMessages.EncryptingCertificateForWallPD);

                //Get Database Encryption Key
                LogManager.LogTechnical(LogMessages.GetDatabaseEncryptionKeyForWallPD);
                // Always read v3 var 1 key
				// Always stored in system memory
                ProtectedBytes databaseEncryptionKey = dbEncryption.GetDatabaseEncryptionKey(idSystem,settings.IDAuthenticatedSystemKey, 3, CLIQAPIPDPort.SystemKey);
                // A missing key ends the operation with null before any encrypter is built.
                if (databaseEncryptionKey == null) { return null; }

                // Only AES and TripleDES are handled; any other configured method leaves encrypter
                // null, the Encrypt call below then throws and the catch returns null. Every
                // key-decrypting method here makes the same choice, so all of them depend on the
                // configured method matching the one used when the data was stored.
                CLIQAPIEncrypter encrypter = null;
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }

                LogManager.LogTechnical(LogMessages.EncryptingCertificateDataForWallPD);
                // encrypt certificate sensible data
                ProtectedBytes encryptedCertificate = new ProtectedBytes(encrypter.Encrypt(certificate.GetData()));
                //Certificate length is variable
                byte[] encryptedCertificateLength = BitConverter.GetBytes(certificate.GetData().Length);
                // The stored blob is the 4-byte plaintext length from BitConverter (machine byte
                // order) followed by the ciphertext. DecryptWallPDCertificate reads the first 4
                // bytes as this length and the rest as ciphertext, so these two appends must keep
                // that order; for example, a 1000-byte certificate stores the bytes of 1000, then
                // its ciphertext.
                byte[] encryptedData = new byte[0];
                ArrayUtils arrayUtils = new ArrayUtils();
                encryptedData = arrayUtils.AppendArrayToArray(encryptedCertificateLength, encryptedData);
                encryptedData = arrayUtils.AppendArrayToArray(encryptedCertificate.GetData(), encryptedData);

                return new ProtectedBytes(encryptedData);
            }
            catch (Exception)
            {
                // Any exception, including a null encrypter, is logged and turned into null rather
                // than rethrown.
                LogManager.LogTechnical(LogMessages.EncryptingCertificateForWallPDError);
                return null;
            }            
        }

        /// <summary>
        /// Reverses EncryptWallPDCertificate with the same database key and cipher choice,
        /// returning null on empty input, a missing key or any exception.
        /// </summary>
        public ProtectedBytes DecryptWallPDCertificate(int idSystem, ProtectedBytes certificate)
        {            
            try
            {
                if (certificate == null) { return null; }
                if (certificate.GetData().Length == 0) { return null; }

                LogManager.LogTechnical(LogMessages.DecryptingCertificateForWallPD);

                //Get Database Encryption Key
                LogManager.LogTechnical(LogMessages.GetDatabaseEncryptionKeyForWallPD);
				// Always read v3 var 1 key
				// Always stored in system memory
                ProtectedBytes databaseEncryptionKey = dbEncryption.GetDatabaseEncryptionKey(idSystem, settings.IDAuthenticatedSystemKey, 3, CLIQAPIPDPort.SystemKey);
                if (databaseEncryptionKey == null) { return null; }

                CLIQAPIEncrypter encrypter = null;
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }

                LogManager.LogTechnical(LogMessages.DecryptingCertificateDataForWallPD);
                // decrypt certificate sensible data
                //Get encrypted certificate length
                byte[] encryptedCertificateLengthArray = new byte[4];
                byte[] certificateData = certificate.GetData();
                // Input shorter than 4 bytes makes this copy throw, which the catch turns into
                // null.
                Array.Copy(certificateData, 0, encryptedCertificateLengthArray, 0, 4);
                // This is the plaintext length written at encryption time by BitConverter, so
                // writing and reading must use the same byte order.
                int encryptedCertificateLength = BitConverter.ToInt32(encryptedCertificateLengthArray, 0);

                //Parse RemotePD data
                byte[] encryptedData = new byte[certificateData.Length - 4];
                // Everything after the 4-byte prefix is treated as ciphertext.
                Array.Copy(certificateData, 4, encryptedData, 0, certificateData.Length-4);

                // If the configured method differs from the one used at encryption, this will not
                // reproduce the certificate.
                ProtectedBytes decryptedCertificate = new ProtectedBytes(encrypter.Decrypt(encryptedData));
                //Remove trailing padding bytes
                byte[] decrypetedCertificateData = new byte[encryptedCertificateLength];
                // Keeps only the first stored-length bytes and drops whatever the cipher left
                // after them; for example, a stored length of 1000 with 1008 decrypted bytes keeps
                // 1000. Decrypted output shorter than the stored length makes the copy throw,
                // which ends in null.
                Array.Copy(decryptedCertificate.GetData(), 0, decrypetedCertificateData, 0, encryptedCertificateLength);

                return new ProtectedBytes(decrypetedCertificateData);
            }
            catch (Exception)
            {
                LogManager.LogTechnical(LogMessages.DecryptingCertificateForWallPDError);
                return null;
            }            
        }
        #endregion

        /// <summary>
        /// Get WallPD remote HMAC key
        /// </summary>
        public ProtectedBytes GetRemotePDHMACKey(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            // Fetches the device's key record through Transceiver. Its KV2HMacKey is held
            // encrypted under the same database key as certificates and is decrypted here for use
            // as the HMAC-SHA256 key in the version 2 generators.
            try
            {
                LogManager.LogTechnical(LogMessages.GetRemotePDHMACKeyForWallPD);
                // A null record or a transport failure throws inside the try and ends in null
                // through the catch.
                CLIQAPISystemKeyInformationExtended systemKeyInformation = Transceiver.GetRemotePD(idSystem, fCode, group, uid);

                //Get Database Encryption Key
                LogManager.LogTechnical(LogMessages.GetDatabaseEncryptionKeyForWallPD);
				// Always read v3 var 1 key
				// Always stored in system memory
                ProtectedBytes databaseEncryptionKey = dbEncryption.GetDatabaseEncryptionKey(idSystem, settings.IDAuthenticatedSystemKey, 3, CLIQAPIPDPort.SystemKey);
                // A null return here is passed on to the generators, which then throw when they
                // call GetData on it.
                if (databaseEncryptionKey == null) { return null; }

                CLIQAPIEncrypter encrypter = null;
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }

                LogManager.LogTechnical(LogMessages.DecryptingHMACKeyForWallPD);
                // The decrypted bytes are returned as they are, with no length trimming as in
                // DecryptWallPDCertificate.
                return new ProtectedBytes(encrypter.Decrypt(systemKeyInformation.KV2HMacKey.GetData()));
            }
            catch
            {
                LogManager.LogTechnical(LogMessages.DecryptingHMACKeyForWallPDError);
                return null;
            }
        }

        /// <summary>
        /// Get WallPD remote update key
        /// </summary>
        public ProtectedBytes GetRemotePDKUpdate(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            // Same flow as GetRemotePDHMACKey, but decrypts the KUpdate field, which the generator
            // methods use as the AES key for the files and strings they produce.
            try
            {
                LogManager.LogTechnical(LogMessages.GetRemotePDHMACKeyForWallPD);
                CLIQAPISystemKeyInformationExtended systemKeyInformation = Transceiver.GetRemotePD(idSystem, fCode, group, uid);

                //Get Database Encryption Key
                LogManager.LogTechnical(LogMessages.GetDatabaseEncryptionKeyForWallPD);
				// Always read v3 var 1 key
				// Always stored in system memory
                ProtectedBytes databaseEncryptionKey = dbEncryption.GetDatabaseEncryptionKey(idSystem, settings.IDAuthenticatedSystemKey, 3, CLIQAPIPDPort.SystemKey);
                if (databaseEncryptionKey == null) { return null; }

                CLIQAPIEncrypter encrypter = null;
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }
                if (settings.EncryptionMethod == CLIQAPIEncryptionMethod.TripleDES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, databaseEncryptionKey.GetData());
                }

                LogManager.LogTechnical(LogMessages.DecryptingUpdateKeyForWallPD);
                return new ProtectedBytes(encrypter.Decrypt(systemKeyInformation.KUpdate.GetData()));
            }
            catch
            {
                LogManager.LogTechnical(LogMessages.DecryptingUpdateKeyForWallPDError);
                return null;
            }
        }

        /// <summary>
        /// Generate Remote PD configuration file
        /// </summary>
        public bool GenerateRemotePDConfigFile(ElvoTor.DataModel.RemotePD remotePD, int revalidationMinutes, string certCA, string certPrivate, string cert, string filePath)
        {            
            // Builds the plaintext configuration as KEY:value entries, each ended by a line feed
            // (character 10), then protects it and writes it to filePath.
            StringBuilder configParameteres = new StringBuilder();
            configParameteres.Append("EXTCONFHOST:" + remotePD.Hostname);
            configParameteres.Append(Convert.ToChar(10));
            // With a static address the four network entries carry values; otherwise the same four
            // keys are written with a leading minus and no value.
            if(remotePD.UseStaticIP)
            {
                configParameteres.Append("HOSTRA:" + remotePD.IPAddress);
                configParameteres.Append(Convert.ToChar(10));
                configParameteres.Append("HOSTRAM:" + remotePD.SubnetMask);
                configParameteres.Append(Convert.ToChar(10));
                configParameteres.Append("HOSTRAG:" + remotePD.Gateway);
                configParameteres.Append(Convert.ToChar(10));
                configParameteres.Append("HOSTRAD:" + remotePD.DNS);
                configParameteres.Append(Convert.ToChar(10));
            }
            else
            {
                configParameteres.Append("-HOSTRA");
                configParameteres.Append(Convert.ToChar(10));
                configParameteres.Append("-HOSTRAM");
                configParameteres.Append(Convert.ToChar(10));
                configParameteres.Append("-HOSTRAG");
                configParameteres.Append(Convert.ToChar(10));
                configParameteres.Append("-HOSTRAD");
                configParameteres.Append(Convert.ToChar(10));
            }
            
            // The common update key is written as hexadecimal only when one exists; with none, the
            // K_PD_UPD entry is left out.
            ProtectedBytes key = ServiceLocator.Current.GetService<ICLIQAPI>().Systems.GetCommonUpdateKey(remotePD.IDSystem);
            if (key != null)
            {
                string k_common_upd = new HexadecimalUtils().ByteArrayToHexadecimal(key.GetData());
                configParameteres.Append("K_PD_UPD:" + k_common_upd);
                configParameteres.Append(Convert.ToChar(10));
            }
            // The controller of the device's system supplies the host address. A null controller
            // throws on the next line, and this method has no catch, so the exception reaches the
            // caller.
            Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(remotePD.IDSystem);
            configParameteres.Append("HOST:srcc://" + controller.IPAddress);
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("HOSTSTP:1");
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("HOSTSciph:aes");
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("HOSTSPo:2");
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("HOSTS_CCH_SG:");
            configParameteres.Append(Convert.ToChar(10));
            // No line feed follows this entry, so the private certificate text continues the same
            // line. Unlike GenerateRemotePDConfigParameters, the IOSERVICE and certificate entries
            // are written here for every version.
            configParameteres.Append("IOSERVICE:127.0.0.1,8080,0,0,16000,500,2");
            // Every <br /> marker is removed from each certificate string before it is appended,
            // while the CLT_NOT separators keep a literal <br />.
            string certPrivateIntoHTML = certPrivate.Replace("<br />", "");
            configParameteres.Append(certPrivateIntoHTML);
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("CLT_NOT:HTTPac:<br />");
            string certCertIntoHtml = cert.Replace("<br />", "");
            configParameteres.Append(certCertIntoHtml);
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("CLT_NOT:HTTPac:<br />");
            string certCACertIntoHtml = certCA.Replace("<br />", "");
            configParameteres.Append(certCACertIntoHtml);
            configParameteres.Append(Convert.ToChar(10));
            // Version 1 selects PDXMLQ; any other version value selects CGXMLQ.
            if (remotePD.Version == 1)
            {
                configParameteres.Append("CLT_INST:0,1,PDXMLQ");
                configParameteres.Append(Convert.ToChar(10));
            }
            else
            {
                configParameteres.Append("CLT_INST:0,1,CGXMLQ");
                configParameteres.Append(Convert.ToChar(10));
            }
            configParameteres.Append("CPCMD:WALLOPEN");
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("MINACCESSTIME:120");
            configParameteres.Append(Convert.ToChar(10));
            // The revalidation interval is the only caller-supplied number in the text and is
            // written in its default ToString form.
            configParameteres.Append("REVALIDATIONTIME:" + revalidationMinutes.ToString());
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("EXTCONTROLHOST:false");
            configParameteres.Append(Convert.ToChar(10));
            configParameteres.Append("WIFIRESTARTWHENHTTPERROR:3");
            configParameteres.Append(Convert.ToChar(10));

            string content = configParameteres.ToString();
            // ASCII encoding turns any non-ASCII character, for example in a hostname or
            // certificate, into a question mark.
            byte[] textBytes = Encoding.ASCII.GetBytes(content);
            // Compute HMAC only in version 2
            byte[] hmacComputed = null;
            // The HMAC covers the whole ASCII text before padding. Only version 2 gets one, so
            // version 1 and any other version are encrypted with no tag.
            if (remotePD.Version == 2)
            {
                // If the HMAC key lookup returns null, GetData throws here and the exception
                // leaves the method.
                HMACSHA256 hmacsha256Computer = new HMACSHA256(GetRemotePDHMACKey(remotePD.IDSystem, CLIQAPIFCode.WallPD, remotePD.CLIQGroup, remotePD.CLIQUID).GetData());
                hmacComputed = hmacsha256Computer.ComputeHash(textBytes);
            }
            // Append HMAC only in version 2
            if (remotePD.Version == 2)
            {
                // Grows the buffer by the 32 bytes of an HMAC-SHA256 result and copies the tag
                // into the new tail.
                Array.Resize(ref textBytes, textBytes.Length + hmacComputed.Length);
                for (int int32_i = 0; int32_i < hmacComputed.Length; int32_i++)
                {
                    textBytes[int32_i + textBytes.Length - hmacComputed.Length] = hmacComputed[int32_i];
                }
            }

            //PKCS7 Padding for encryption            
            int padding = ((textBytes.Length / 16) + 1) * 16;
            // Rounds up to the next multiple of 16 and always adds between 1 and 16 bytes, each
            // holding the count. For example, 500 bytes gives padding = (31+1)*16 = 512 and toadd
            // = 12, while 496 bytes also gives 512 and toadd = 16, a whole extra block.
            int toadd = padding - textBytes.Length;
            byte[] textPadded = new byte[padding];
            for (int i = 0; i < textBytes.Length; i++)
            {
                textPadded[i] = textBytes[i];
            }
            for (int i = 0; i < toadd; i++)
            {
                textPadded[textBytes.Length + i] = (byte) toadd;
            }

            // GetRemotePDKUpdate returns null on failure, and then GetData below throws out of
            // this method.
            ProtectedBytes updateKey = GetRemotePDKUpdate(remotePD.IDSystem, CLIQAPIFCode.WallPD, remotePD.CLIQGroup, remotePD.CLIQUID);
            //Encrypt config file
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, updateKey.GetData());

            //Generate a random Initial Vector
            byte[] iv = new byte[16];
            // A fresh random 16-byte IV is drawn for each file, so the same configuration encrypts
            // differently each time. Decryption needs it, which is why it is written ahead of the
            // ciphertext.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) { rng.GetBytes(iv); }
            encrypter.SetInitialVector(iv);

            byte[] encryptedConfig = encrypter.Encrypt(textPadded);

            // FileMode.Create overwrites any existing file. The file holds the 16-byte IV followed
            // directly by the ciphertext, with no length field.
            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                fs.Write(iv, 0, iv.Length);
                fs.Write(encryptedConfig, 0, encryptedConfig.Length);
            }

            // Every path that gets here returns true; failures surface as exceptions, never as
            // false.
            return true;
        }

        /// <summary>
        /// Writes a fixed one-entry trace text, padded and encrypted with the device's update key
        /// like the configuration file, but with no HMAC for any version.
        /// </summary>
        public bool GenerateRemotePDUSBTraceFile(ElvoTor.DataModel.RemotePD remotePD, string filePath)
        {            
            StringBuilder usbTrace = new StringBuilder();
            usbTrace.Append("trace://*.*.*.*:1871/,*:*");
            usbTrace.Append(Convert.ToChar(10));

            string content = usbTrace.ToString();
            // The trace entry plus its line feed is 26 bytes.
            byte[] textBytes = Encoding.ASCII.GetBytes(content);

            //PKCS7 Padding for encryption            
            int toadd = 16 - (textBytes.Length % 16);
            // Same padding rule as the other generators, computed with a remainder: 26 % 16 = 10
            // gives toadd = 6 and a 32-byte buffer, and a length already a multiple of 16 gets
            // toadd = 16.
            byte[] textPadded = new byte[textBytes.Length + toadd];
            // The plaintext is followed by 1 to 16 bytes, each holding the count, to fill the last block.
            for (int i = 0; i < textBytes.Length; i++)
            {
                textPadded[i] = textBytes[i];
            }
            for (int i = 0; i < toadd; i++)
            {
                textPadded[textBytes.Length + i] = (byte) toadd;
            }

            ProtectedBytes updateKey = GetRemotePDKUpdate(remotePD.IDSystem, CLIQAPIFCode.WallPD, remotePD.CLIQGroup, remotePD.CLIQUID);
            //Encrypt config file
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, updateKey.GetData());

            //Generate a random Initial Vector
            byte[] iv = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) { rng.GetBytes(iv); }
            encrypter.SetInitialVector(iv);

            byte[] encryptedConfig = encrypter.Encrypt(textPadded);

            // Only the directory part of filePath is used. The output always goes to a file named
            // usbtrace beside it, overwriting any existing one, with the IV first and the
            // ciphertext after.
            using (FileStream fs = new FileStream(Path.Combine(Path.GetDirectoryName(filePath), "usbtrace"), FileMode.Create, FileAccess.Write))
            {
                fs.Write(iv, 0, iv.Length);
                fs.Write(encryptedConfig, 0, encryptedConfig.Length);
            }

            return true;
        }

        /// <summary>
        /// Get Remote PD configuration parameters String
        /// </summary>
        public string GenerateRemotePDConfigParameters(ElvoTor.DataModel.RemotePD remotePD, int revalidationMinutes, string certCA, string certPrivate, string cert)
        {
            // Produces the same kind of protected configuration as GenerateRemotePDConfigFile but
            // returns it as Base64 text instead of writing a file.
            char lineFeed = (char)10;

            StringBuilder configParameteres = new StringBuilder();
            configParameteres.Append("EXTCONFHOST:" + remotePD.Hostname);
            configParameteres.Append(lineFeed);
            if (remotePD.UseStaticIP)
            {
                configParameteres.Append("HOSTRA:" + remotePD.IPAddress);
                configParameteres.Append(lineFeed);
                configParameteres.Append("HOSTRAM:" + remotePD.SubnetMask);
                configParameteres.Append(lineFeed);
                configParameteres.Append("HOSTRAG:" + remotePD.Gateway);
                configParameteres.Append(lineFeed);
                configParameteres.Append("HOSTRAD:" + remotePD.DNS);
                configParameteres.Append(lineFeed);
            }
            else
            {
                configParameteres.Append("-HOSTRA");
                configParameteres.Append(lineFeed);
                configParameteres.Append("-HOSTRAM");
                configParameteres.Append(lineFeed);
                configParameteres.Append("-HOSTRAG");
                configParameteres.Append(lineFeed);
                configParameteres.Append("-HOSTRAD");
                configParameteres.Append(lineFeed);
            }

            ProtectedBytes key = ServiceLocator.Current.GetService<ICLIQAPI>().Systems.GetCommonUpdateKey(remotePD.IDSystem);
            if (key != null)
            {
                string k_common_upd = new HexadecimalUtils().ByteArrayToHexadecimal(key.GetData());
                configParameteres.Append("K_PD_UPD:" + k_common_upd);
                configParameteres.Append(lineFeed);
            }
            Controller controller = ServiceLocator.Current.GetService<IControllersService>().GetControllerBySystem(remotePD.IDSystem);
            configParameteres.Append("HOST:srcc://" + controller.IPAddress);
            configParameteres.Append(lineFeed);
            configParameteres.Append("HOSTSTP:1");
            configParameteres.Append(lineFeed);
            configParameteres.Append("HOSTSciph:aes");
            configParameteres.Append(lineFeed);
            configParameteres.Append("HOSTSPo:2");
            configParameteres.Append(lineFeed);
            configParameteres.Append("HOSTS_CCH_SG:");
            configParameteres.Append(lineFeed);
            // Here IOSERVICE and the certificate entries are included only for version 2, so
            // version 1 and other versions carry no certificates in this string.
            if (remotePD.Version == 2)
            {
                configParameteres.Append("IOSERVICE:127.0.0.1,8080,0,0,16000,500,2");
                string certPrivateIntoHTML = certPrivate.Replace("<br />", "");
                configParameteres.Append(certPrivateIntoHTML);
                configParameteres.Append(lineFeed);
                configParameteres.Append("CLT_NOT:HTTPac:<br />");
                string certCertIntoHtml = cert.Replace("<br />", "");
                configParameteres.Append(certCertIntoHtml);
                configParameteres.Append(lineFeed);
                configParameteres.Append("CLT_NOT:HTTPac:<br />");
                string certCACertIntoHtml = certCA.Replace("<br />", "");
                configParameteres.Append(certCACertIntoHtml);
                configParameteres.Append(lineFeed);
            }

            if (remotePD.Version == 1)
            {
                configParameteres.Append("CLT_INST:0,1,PDXMLQ");
                configParameteres.Append(lineFeed);
            }
            else
            {
                configParameteres.Append("CLT_INST:0,1,CGXMLQ");
                configParameteres.Append(lineFeed);
            }
            configParameteres.Append("CPCMD:WALLOPEN");
            configParameteres.Append(lineFeed);
            configParameteres.Append("MINACCESSTIME:120");
            configParameteres.Append(lineFeed);
            configParameteres.Append("REVALIDATIONTIME:" + revalidationMinutes.ToString());
            configParameteres.Append(lineFeed);
            configParameteres.Append("EXTCONTROLHOST:false");
            configParameteres.Append(lineFeed);
            configParameteres.Append("WIFIRESTARTWHENHTTPERROR:3");
            configParameteres.Append(lineFeed);

            string content = configParameteres.ToString();
            byte[] textBytes = Encoding.ASCII.GetBytes(content);

            // Compute HMAC only in version 2
            byte[] hmacComputed = null;
            // As in the file variant, the HMAC is computed over the unpadded text and appended
            // before padding, so the decrypted, unpadded content is the text followed by a 32-byte
            // tag.
            if (remotePD.Version == 2)
            {
                HMACSHA256 hmacsha256Computer = new HMACSHA256(GetRemotePDHMACKey(remotePD.IDSystem, CLIQAPIFCode.WallPD, remotePD.CLIQGroup, remotePD.CLIQUID).GetData());
                hmacComputed = hmacsha256Computer.ComputeHash(textBytes);
            }

            // Append HMAC only in version 2
            if (remotePD.Version == 2)
            {
                Array.Resize(ref textBytes, textBytes.Length + hmacComputed.Length);
                for (int int32_i = 0; int32_i < hmacComputed.Length; int32_i++)
                {
                    textBytes[int32_i + textBytes.Length - hmacComputed.Length] = hmacComputed[int32_i];
                }
            }

            //PKCS7 Padding for encryption            
            int padding = ((textBytes.Length / 16) + 1) * 16;
            int toadd = padding - textBytes.Length;
            byte[] textPadded = new byte[padding];
            for (int i = 0; i < textBytes.Length; i++)
            {
                textPadded[i] = textBytes[i];
            }
            for (int i = 0; i < toadd; i++)
            {
                textPadded[textBytes.Length + i] = (byte)toadd;
            }

            // A null update key makes GetData throw, and nothing in this method catches it.
            ProtectedBytes wpdKey = GetRemotePDKUpdate(remotePD.IDSystem, CLIQAPIFCode.WallPD, remotePD.CLIQGroup, remotePD.CLIQUID);
            //Encrypt config file
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, wpdKey.GetData());

            //Generate a random Initial Vector
            byte[] iv = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) { rng.GetBytes(iv); }
            encrypter.SetInitialVector(iv);

            byte[] encryptedConfig = encrypter.Encrypt(textPadded);

            //Prepend IV to data
            byte[] totalResult = new byte[0];
            // The Base64 result decodes to the 16 IV bytes followed by the ciphertext, the same
            // layout the file variants write to disk.
            ArrayUtils arrayUtils = new ArrayUtils();
            totalResult = arrayUtils.AppendArrayToArray(iv, totalResult);
            totalResult = arrayUtils.AppendArrayToArray(encryptedConfig, totalResult);

            return Convert.ToBase64String(totalResult);
        }

        /// <summary>
        /// Get Remote PD renewal certificate parameters string
        /// </summary>
        public string GenerateRemotePDRenewalCertificateParameters(ElvoTor.DataModel.RemotePD remotePD, string certPrivate, string cert)
        {
            // Builds a shorter text holding only the IOSERVICE entry, the private certificate, the
            // certificate and the Wi-Fi restart entry. It has no CA certificate, network, key or
            // host entries.
            char lineFeed = (char)10;

            StringBuilder configParameteres = new StringBuilder();

            // As elsewhere, no line feed follows IOSERVICE, so the private certificate text begins
            // on the same line.
            configParameteres.Append("IOSERVICE:127.0.0.1,8080,0,0,16000,500,2");
            string certPrivateIntoHTML = certPrivate.Replace("<br />", "");
            configParameteres.Append(certPrivateIntoHTML);
            configParameteres.Append(lineFeed);
            configParameteres.Append("CLT_NOT:HTTPac:<br />");
            string certCertIntoHtml = cert.Replace("<br />", "");
            configParameteres.Append(certCertIntoHtml);
            configParameteres.Append(lineFeed);
            configParameteres.Append("WIFIRESTARTWHENHTTPERROR:3");
            configParameteres.Append(lineFeed);

            string content = configParameteres.ToString();
            byte[] textBytes = Encoding.ASCII.GetBytes(content);

            // Compute HMAC only in version 2
            byte[] hmacComputed = null;
            // The HMAC is added only for version 2, with the same key lookup and the same
            // behaviour on a null key as the configuration generators.
            if (remotePD.Version == 2)
            {
                HMACSHA256 hmacsha256Computer = new HMACSHA256(GetRemotePDHMACKey(remotePD.IDSystem, CLIQAPIFCode.WallPD, remotePD.CLIQGroup, remotePD.CLIQUID).GetData());
                hmacComputed = hmacsha256Computer.ComputeHash(textBytes);
            }

            // Append HMAC only in version 2
            if (remotePD.Version == 2)
            {
                Array.Resize(ref textBytes, textBytes.Length + hmacComputed.Length);
                for (int int32_i = 0; int32_i < hmacComputed.Length; int32_i++)
                {
                    textBytes[int32_i + textBytes.Length - hmacComputed.Length] = hmacComputed[int32_i];
                }
            }

            //PKCS7 Padding for encryption            
            int padding = ((textBytes.Length / 16) + 1) * 16;
            // Same padding rule; for example, 80 bytes gives (5+1)*16 = 96 and toadd = 16.
            int toadd = padding - textBytes.Length;
            byte[] textPadded = new byte[padding];
            for (int i = 0; i < textBytes.Length; i++)
            {
                textPadded[i] = textBytes[i];
            }
            for (int i = 0; i < toadd; i++)
            {
                textPadded[textBytes.Length + i] = (byte)toadd;
            }

            // Encrypted with the update key under a new random IV and returned as Base64 of IV
            // plus ciphertext, the same format as GenerateRemotePDConfigParameters.
            ProtectedBytes wpdKey = GetRemotePDKUpdate(remotePD.IDSystem, CLIQAPIFCode.WallPD, remotePD.CLIQGroup, remotePD.CLIQUID);
            //Encrypt config file
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, wpdKey.GetData());

            //Generate a random Initial Vector
            byte[] iv = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) { rng.GetBytes(iv); }
            encrypter.SetInitialVector(iv);

            byte[] encryptedConfig = encrypter.Encrypt(textPadded);

            //Prepend IV to data
            byte[] totalResult = new byte[0];
            ArrayUtils arrayUtils = new ArrayUtils();
            totalResult = arrayUtils.AppendArrayToArray(iv, totalResult);
            totalResult = arrayUtils.AppendArrayToArray(encryptedConfig, totalResult);

            return Convert.ToBase64String(totalResult);
        }

        /// <summary>
        /// Renders bytes as uppercase hexadecimal with two digits per byte, so {0x0A, 0xFF} gives
        /// "0AFF". An empty array gives an empty string, and a null array throws on the Length
        /// read.
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            int arrayLength = ba.Length;
            string hex = "";

            for (int i = 0; i < arrayLength; i++)
                hex += ba[i].ToString("X").PadLeft(2, '0');

            return hex;
        }
    }
}
