/*
 * Parses and stores an encrypted full-export system file. ParseImportSystem reads the file
 * strictly in sequence through one CLIQAPIImportBuffer: header, company, KPWD block, counts,
 * system information, groups, system keys and three random-modifier files. It checks lengths and
 * marker bytes and returns a CLIQAPIImportInformation that still holds the encrypted records.
 * SaveImportSystem takes that object, the authenticating C-key's identity and its key ksys,
 * recovers a key pair per random-modifier file and checks every file MAC before anything is saved.
 * The Save helpers then decrypt each section with its file key, re-encrypt the parts and hand them
 * to Transceiver in a fixed order.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Exceptions.ImportExport;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Parts.Base;
using ElvoTor.CLIQApi.Parts.DataModel.ImportExport;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.CLIQApi.Utils.ImportExport;
using ElvoTor.Types.MigrateImportRestore;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.Hexadecimal;
using ElvoTor.Utils.Security;
using I18N.Forms;
using System;
using System.Linq;

namespace ElvoTor.CLIQApi.Parts
{
    /// <summary>
    /// Every method builds its own encrypters and ArrayUtils, and all persistence goes through
    /// Transceiver. ParseImportSystem must run first, since SaveImportSystem only consumes the
    /// object it returns.
    /// </summary>
    public class CLIQAPIImportExport : CLIQAPIBase, ICLIQAPIImportExport
    {
        public CLIQAPIImportExport()
        {
        }

        /// <summary>
        /// Turns the raw file bytes into a CLIQAPIImportInformation without decrypting any secret.
        /// Every read advances the same buffer, so the calls below must stay in file order. Any
        /// failure reaches the caller as the inner exception of CLIQAPIImportFileException,
        /// including the specific validation exceptions thrown by the readers.
        /// </summary>
        public CLIQAPIImportInformation ParseImportSystem(byte[] secureData)
        {
            try
            {
                CLIQAPIImportInformation importInfo = new CLIQAPIImportInformation();

                //EncryptionMethod
                importInfo.EncryptionMethod = GetEncryptionMethodInImportFile(secureData[1]);

                // Every reader below shares this buffer, so its position carries over from one
                // section to the next.
                CLIQAPIImportBuffer buff = new CLIQAPIImportBuffer(secureData);

                //Header
                importInfo.Header = ReadImportHeader(importInfo.EncryptionMethod, buff);

                //AACompany
                ushort aaCompany = buff.ReadUshort();
                // The 16-bit value is cast to the enum unchecked; a value with no named member is
                // kept as a plain number.
                importInfo.AACompany = (CLIQAPIAACompany)aaCompany;

                //KPWD
                importInfo.KPWDInformation = ReadImportKPWDInformation(buff);

                //Systems
                int numSystems = buff.ReadUInteger();
                // At least two system-key records are required. With 0 or 1 the file is rejected,
                // and the exception is still wrapped by the catch below.
                if (numSystems < 2)
                {
                    throw new CLIQAPIMasterAndReplacementCKeysNotInFileException();
                }

                //Groups
                int numGroups = buff.ReadUInteger();

                //EncryptionDataText
                importInfo.EncryptionMethodText = buff.ReadString();

                //SystemInformation;
                importInfo.SystemInformation = ReadImportSystemInformation(importInfo.Header.Version, importInfo, buff);

                //GroupsInformation
                importInfo.GroupsInformation = ReadImportGroupsInformation(importInfo, buff, numGroups);

                //SystemKeysInformation
                importInfo.SystemKeysInformation = ReadImportSystemKeysInformation(importInfo.Header.Version, buff, numSystems);

                //RandomModifiersInformation
                importInfo.RandomModifiersInformation = ReadImportRandomModifiersInformation(buff, numSystems);

                return importInfo;
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception, so callers see one
                // exception type for every parse failure.
                throw new CLIQAPIImportFileException(ex);
            }
        }

        /// <summary>
        /// Expects the object from ParseImportSystem plus the authenticating C-key's FCode, group,
        /// UID and key ksys. All three file MACs are checked before the first Save call, so a wrong
        /// key or a MAC mismatch stops the import before this method saves anything. File 0 secures
        /// the system information, file 1 the groups and file 2 the system keys.
        /// </summary>
        public void SaveImportSystem(Int32 idSystem, CLIQAPIImportInformation importInfo, CLIQAPIFCode cKeyFCode, Int32 cKeyGroup, Int32 cKeyUID, ProtectedBytes ksys, ImportFileType importFileType, MigrateImportRestoreOperation migrateImportRestoreOperation)
        {
            ProtectedBytes[] fileKeys = new ProtectedBytes[3];
            // cKeyIndex stays -1 until a record matching all three identifiers is found; the first
            // match wins.
            int cKeyIndex = -1;

            for (int i = 0; i < importInfo.SystemKeysInformation.SystemKeys.Count(); i++)
            {
                CLIQAPIImportSystemKeyInformation sk = importInfo.SystemKeysInformation.SystemKeys[i];
                if (sk.FCode == cKeyFCode && sk.GR == cKeyGroup && sk.UID == cKeyUID)
                {
                    cKeyIndex = i;
                    break;
                }
            }

            if (cKeyIndex == -1)
            {
                throw new CLIQAPIAuthenticatedCKeyCannotBeFoundInTheFileException();
            }

            // ksys decrypts this C-key's entry in each file: AES in CBC mode, or TripleDES in ECB
            // mode for DES files. GetEncryptionMethodInImportFile only returns these two methods,
            // so decrypter is always set.
            CLIQAPIEncrypter decrypter = null;
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, ksys.GetData());
            }
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.ECB, ksys.GetData());
            }

            ProtectedBytes[] cryptoKeys = new ProtectedBytes[3];

            // The three files are handled independently: each gets its own cryptoKey, fileKey and
            // MAC check from the entry at the same index.
            for (int i = 0; i < 3; i++)
            {
                // FileKeys holds one encrypted key per system-key record in the same order, so
                // cKeyIndex selects the entry for the authenticating C-key.
                byte[] cryptoKey = decrypter.Decrypt(importInfo.RandomModifiersInformation.Files[i].FileKeys[cKeyIndex].GetData());
                cryptoKeys[i] = new ProtectedBytes(cryptoKey);

                byte[] fileRandomKey = importInfo.RandomModifiersInformation.Files[i].FileRandomKey.GetData();
                // fileKey is the first 16 bytes of cryptoKey XORed with the file's random key, so
                // both must be at least 16 bytes long. For example, cryptoKey byte 0x3C and random
                // byte 0x0F give 0x33. fileKey becomes the section key, and cryptoKey is passed
                // along as the second key.
                byte[] fileKey = new byte[16];
                for (int j = 0; j < 16; j++)
                {
                    fileKey[j] = (byte)(cryptoKey[j] ^ fileRandomKey[j]);
                }
                fileKeys[i] = new ProtectedBytes(fileKey);

                // The expected MAC is an all-zero block encrypted under cryptoKey. That block is
                // 16 bytes with AES-CBC, or 8 bytes with single DES-CBC keyed by the first 8 bytes
                // of cryptoKey.
                int macLength = 16;
                CLIQAPIEncrypter macEncrypter = null;
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    macEncrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, cryptoKeys[i].GetData());
                }
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    macLength = 8;
                    byte[] desKey = new ArrayUtils().Slice(cryptoKeys[i].GetData(), 0, 8);
                    macEncrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.DES, CLIQAPIEncryptionMode.CBC, desKey);
                }

                byte[] macComputed = macEncrypter.Encrypt(new byte[macLength]);
                byte[] macInFile = importInfo.RandomModifiersInformation.Files[i].MAC.GetData();
                // Only the first macLength bytes are compared, and a mismatch in any of the three
                // files aborts the import.
                for (int j = 0; j < macLength; j++)
                {
                    if (macComputed[j] != macInFile[j])
                    {
                        throw new CLIQAPIRandomKeyMACNotValidException();
                    }
                }
            }

            // Order of saving: software entry, system information, groups, system keys, then the
            // random modifiers and the encrypted file keys exactly as read from the file.
            SaveImportedSoftware(idSystem, importInfo);
            SaveImportedSystemInformation(idSystem, importInfo, fileKeys[0], cryptoKeys[0]);
            SaveGroups(idSystem, importInfo, fileKeys[1], cryptoKeys[1], importFileType, migrateImportRestoreOperation);
            SaveImportedSystemKeys(idSystem, importInfo, fileKeys[2], cryptoKeys[2]);
            SaveImportedRandomModifier(idSystem, importInfo);
            SaveCryptoKeys(idSystem, importInfo);
        }

        /// <summary>
        /// Reads the fixed header and its 8-byte MAC, and detects the format version from the MAC
        /// byte order. Layout: byte 0 is the export type, 1 the source system type, 2–16 the source
        /// MKS, 17 the target system type, 18–32 the target MKS and 33 the company. Bytes 34–39 are
        /// reserved, 40–55 hold the random modifier, and the IV starts at 56 (16 bytes AES, 8 DES),
        /// for 72 or 64 bytes in all.
        /// </summary>
        private CLIQAPIImportHeader ReadImportHeader(CLIQAPIEncryptionMethod encryptionMethod, CLIQAPIImportBuffer buff)
        {
            CLIQAPIImportHeader iheader = new CLIQAPIImportHeader();
            ArrayUtils arUtils = new ArrayUtils();

            byte[] buffer = new byte[] { };

            if (encryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                buffer = buff.ReadBytes(72);
            }

            if (encryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                buffer = buff.ReadBytes(64);
            }

            // Only a full export, marked by the character '1' in byte 0, can be imported; anything
            // else is rejected at once.
            iheader.IsFullExport = (Convert.ToChar(buffer[0]) == '1');
            if (!iheader.IsFullExport)
            {
                throw new CLIQAPIExportTypeIsNotFullExportException();
            }

            iheader.FromSystemType = buffer[1];

            // Each MKS is 15 raw bytes converted by CLIQAPIMKSUtils.
            iheader.FromMKS = new CLIQAPIMKSUtils().BytesToMKS(arUtils.Slice(buffer, 2, 15)); ;

            iheader.ToSystemType = buffer[17];
            iheader.ToMKS = new CLIQAPIMKSUtils().BytesToMKS(arUtils.Slice(buffer, 18, 15)); ;

            iheader.AACompany = buffer[33];

            // Bytes 34 to 39 must all be zero; any non-zero byte makes the header invalid.
            for (int i = 0; i < 6; i++)
            {
                if (buffer[34 + i] != 0)
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333363), null);
                }
            }

            // The 16-byte random modifier is kept. The IV that follows it is passed to the MAC
            // calculation below.
            iheader.RandomModifier = new ProtectedBytes(arUtils.Slice(buffer, 40, 16));

            if (encryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                iheader.IV = new ProtectedBytes(arUtils.Slice(buffer, 56, 16));
            }

            if (encryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                iheader.IV = new ProtectedBytes(arUtils.Slice(buffer, 56, 8));
            }

            // The MAC follows the header block and is 8 bytes for both methods. It is computed
            // over the whole 72- or 64-byte block with the header's own IV.
            byte[] hmacInFile = buff.ReadBytes(8);

            byte[] hmacCalculed = new byte[] { };

            if (encryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                hmacCalculed = new CLIQAPIMACUtils().CalculateMACImportExportAES(buffer, iheader.IV, 8);
            }

            if (encryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                hmacCalculed = new CLIQAPIMACUtils().CalculateMACImportExportDES(buffer, iheader.IV, 8);
            }

            // A direct MAC match leaves the header at version 1; if neither byte order matches,
            // the file is rejected.
            iheader.Version = 1;

            if (!arUtils.CompareArrays(hmacInFile, hmacCalculed))
            {
                //Format version 2 stores the MAC in reversed byte order
                hmacInFile = ReverseByteArray(hmacInFile);
                if (!arUtils.CompareArrays(hmacInFile, hmacCalculed))
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333376), null);
                }
                iheader.Version = 2;
            }

            return iheader;
        }

        /// <summary>
        /// Derives two 16-byte values by XORing pairs of bytes from a 120-byte block. KPWD comes
        /// from the block in the file, and KPWDNew from a freshly generated random block that is
        /// kept as KPWDData. KPWDNew later keys the second KDT copy in SaveImportedSystemKeys, and
        /// KPWDData becomes the software key in SaveImportedSoftware.
        /// </summary>
        private CLIQAPIImportKPWDInformation ReadImportKPWDInformation(CLIQAPIImportBuffer buff)
        {
            CLIQAPIImportKPWDInformation kpwdInfo = new CLIQAPIImportKPWDInformation();

            // The file block must hold at least 120 bytes, since indices reach 119; a shorter
            // block throws an index error.
            byte[] rndKey = buff.ReadBytes();

            byte[] rndKeyActual = new CLIQAPIRandomKeyGenerator().GenerateRandomKey(120);

            byte[] kpwdComputed = new byte[16];
            byte[] kpwdNewComputed = new byte[16];

            // c and h walk the block in steps of 17 and 7, wrapping at 120. Trace: i=0 uses c=84,
            // h=72; i=1 uses 101 and 79; i=2 uses 118 and 86; i=3 wraps c to 15 with h=93. Both
            // arrays use the same positions, so only the source bytes differ.
            int c = 67;
            int h = 65;
            for (int i = 0; i < 16; i++)
            {
                c += 17;
                h += 7;
                if (c >= 120) c -= 120;
                if (h >= 120) h -= 120;
                kpwdComputed[i] = (byte)(rndKey[c] ^ rndKey[h]);
                kpwdNewComputed[i] = (byte)(rndKeyActual[c] ^ rndKeyActual[h]);
            }

            kpwdInfo.KPWDData = new ProtectedBytes(rndKeyActual);
            kpwdInfo.KPWD = new ProtectedBytes(kpwdComputed);
            kpwdInfo.KPWDNew = new ProtectedBytes(kpwdNewComputed);

            return kpwdInfo;
        }
        /// <summary>
        /// Reads the system section: MKS, system type, a one-byte marker, the CBC IV, the encrypted
        /// secret data and the encrypted KDesAA block. Nothing is decrypted here; only lengths and
        /// the marker are checked, and version 2 accepts a wider set.
        /// </summary>
        private CLIQAPIImportSystemInformation ReadImportSystemInformation(Int32 version, CLIQAPIImportInformation importInfo, CLIQAPIImportBuffer buff)
        {
            CLIQAPIImportSystemInformation importSI = new CLIQAPIImportSystemInformation();

            importSI.MKS = new CLIQAPIMKSUtils().HexStringMKSToStringMKS(buff.ReadString());
            // The system type is stored as decimal text; Int32.Parse throws on non-numeric text,
            // which ParseImportSystem wraps.
            importSI.SystemType = (CLIQAPISystemType)Int32.Parse(buff.ReadString());

            byte[] rnd = buff.ReadBytes();
            if (rnd.Length != 1)
            {
                throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333395), null);
            }

            // Version 1 accepts only '@' or 'P'; version 2 also accepts 'p' and the byte 0x80.
            if (version == 1 && rnd[0] != '@' && rnd[0] != 'P')
            {
                throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333549), null);
            }
            if (version == 2 && rnd[0] != '@' && rnd[0] != 'P' && rnd[0] != 'p' && rnd[0] != 0x80)
            {
                throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333549), null);
            }

            // encRND must be exactly one cipher block (16 bytes AES, 8 DES), because
            // SaveImportedSystemInformation uses it as the CBC IV.
            byte[] encRND = buff.ReadBytes();
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                if (encRND.Length != 16)
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333701), null);
                }
            }
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                if (encRND.Length != 8)
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333701), null);
                }
            }
            importSI.EncryptedRND = new ProtectedBytes(encRND);

            byte[] encSecretData = buff.ReadBytes();

            // Accepted secret-data lengths: version 1 allows 96 or 80 bytes for AES and 88 or 72
            // for DES. Version 2 adds 144 or 128 for AES and 136 or 120 for DES. Each length is a
            // whole number of cipher blocks.
            if (version == 1)
            {
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    if (encSecretData.Length != 96 && encSecretData.Length != 80)
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333857), null);
                    }
                }
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    if (encSecretData.Length != 88 && encSecretData.Length != 72)
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333857), null);
                    }
                }
            }

            if (version == 2)
            {
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    if (encSecretData.Length != 96 && encSecretData.Length != 80 && encSecretData.Length != 144 && encSecretData.Length != 128)
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333857), null);
                    }
                }
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    if (encSecretData.Length != 88 && encSecretData.Length != 72 && encSecretData.Length != 136 && encSecretData.Length != 120)
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1333857), null);
                    }
                }
            }

            importSI.EncryptedSecretData = new ProtectedBytes(encSecretData);

            // KDesAA is 32 bytes for AES and 24 for DES. It is decrypted together with the secret
            // data, and its first plaintext byte is checked in SaveImportedSystemInformation.
            byte[] encKDesAA = buff.ReadBytes();

            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                if (encKDesAA.Length != 32)
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334033), null);
                }
            }
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                if (encKDesAA.Length != 24)
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334033), null);
                }
            }
            importSI.EncryptedKDesAA = new ProtectedBytes(encKDesAA);

            return importSI;
        }

        private void SaveImportedSoftware(Int32 idSystem, CLIQAPIAACompany aaCompany, CLIQAPIFCode fCode, ProtectedBytes sysKwmc)
        {
            Transceiver.CreateSoftwareInformation(idSystem, aaCompany, fCode, sysKwmc);
        }

        /// <summary>
        /// Registers the software entry for the system with the header's company, FCode CSoftware
        /// and the freshly generated 120-byte KPWDData, not the block read from the file.
        /// </summary>
        private void SaveImportedSoftware(Int32 idSystem, CLIQAPIImportInformation importInfo)
        {
            Transceiver.CreateSoftwareInformation(idSystem, (CLIQAPIAACompany)importInfo.Header.AACompany, CLIQAPIFCode.CSoftware, importInfo.KPWDInformation.KPWDData);
        }

        /// <summary>
        /// Reads one shared IV, then numGroups records of MKS, FCode, group number and one
        /// encrypted block. For key FCodes the block is split into SID and, when the target system
        /// type is 82 or 84, KGR; other FCodes keep the whole block as SID.
        /// </summary>
        private CLIQAPIImportGroupsInformation ReadImportGroupsInformation(CLIQAPIImportInformation importInfo, CLIQAPIImportBuffer buff, int numGroups)
        {
            CLIQAPIImportGroupsInformation igi = new CLIQAPIImportGroupsInformation();
            ArrayUtils arUtils = new ArrayUtils();

            byte[] encRND = buff.ReadBytes();
            igi.encryptedRND = new ProtectedBytes(encRND);

            // This flag depends only on the header's target system type, not on IsFullExport.
            // SaveGroups computes it the same way, so both sides agree on record lengths.
            bool fullExport = (importInfo.Header.ToSystemType == 82 || importInfo.Header.ToSystemType == 84);

            for (int i = 0; i < numGroups; i++)
            {
                CLIQAPIImportGroupInformation group = new CLIQAPIImportGroupInformation();

                group.MKS = new CLIQAPIMKSUtils().HexStringMKSToStringMKS(buff.ReadString());
                group.FCode = (CLIQAPIFCode)buff.ReadUInteger();
                group.GR = buff.ReadUInteger();

                if (group.FCode == CLIQAPIFCode.NormalKey || group.FCode == CLIQAPIFCode.DynamicKey || group.FCode == CLIQAPIFCode.IndustrialKey)
                {
                    byte[] buffer = buff.ReadBytes();
                    // AES: SID is bytes 0–15 and KGR bytes 16–31. DES: SID is bytes 0–7 and KGR
                    // bytes 8–23, so the DES KGR spans two blocks.
                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                    {
                        group.EncryptedSID = new ProtectedBytes(arUtils.Slice(buffer, 0, 16));
                        if (fullExport)
                        {
                            group.EncryptedKGR = new ProtectedBytes(arUtils.Slice(buffer, 16, 16));
                        }
                    }
                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                    {
                        group.EncryptedSID = new ProtectedBytes(arUtils.Slice(buffer, 0, 8));
                        if (fullExport)
                        {
                            group.EncryptedKGR = new ProtectedBytes(arUtils.Slice(buffer, 8, 16));
                        }
                    }
                }
                else
                {
                    group.EncryptedSID = new ProtectedBytes(buff.ReadBytes());
                }

                igi.Groups.Add(group);
            }

            return igi;
        }

        /// <summary>
        /// Decrypts all group records in one CBC pass under the file-1 key with the groups IV. It
        /// then walks the plaintext with the same per-record lengths, re-encrypts SID and KGR in
        /// ECB mode under the same key, and creates one group per record while reporting progress.
        /// </summary>
        private void SaveGroups(Int32 idSystem, CLIQAPIImportInformation importInfo, ProtectedBytes encryptionSecretDataKey, ProtectedBytes ksys, ImportFileType importFileType, MigrateImportRestoreOperation migrateImportRestoreOperation)
        {
            CLIQAPIEncrypter decrypter = null;

            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, encryptionSecretDataKey.GetData());
            }
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, encryptionSecretDataKey.GetData());
            }
            // The groups section's own encryptedRND serves as the CBC IV.
            decrypter.SetInitialVector(importInfo.GroupsInformation.encryptedRND.GetData());

            byte[] encGroupsInformation = new byte[] { };

            bool fullExport = (importInfo.Header.ToSystemType == 82 || importInfo.Header.ToSystemType == 84);

            int numGroups = importInfo.GroupsInformation.Groups.Count;

            // Concatenation length per record: key FCodes take 32 bytes (AES) or 24 (DES) when
            // fullExport, and 16 or 8 otherwise; other FCodes take 16 or 8. Example, AES full
            // export with a NormalKey group then one other group: bytes 0–31 and 32–47, 48 in
            // total.
            for (int i = 0; i < numGroups; i++)
            {
                CLIQAPIImportGroupInformation group = importInfo.GroupsInformation.Groups[i];

                bool normalUserOrDynamicUserOrIndustrialUserKey = (group.FCode == CLIQAPIFCode.NormalKey || group.FCode == CLIQAPIFCode.DynamicKey || group.FCode == CLIQAPIFCode.IndustrialKey);

                Int32 numBytes = 16;
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    numBytes = 8;
                }

                if (normalUserOrDynamicUserOrIndustrialUserKey)
                {
                    if (fullExport)
                    {
                        numBytes = 32;
                    }
                    if (!fullExport)
                    {
                        numBytes = 16;
                    }

                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                    {
                        if (fullExport)
                        {
                            numBytes = 24;
                        }
                        if (!fullExport)
                        {
                            numBytes = 8;
                        }
                    }
                }

                // curr holds where this record starts, before the array grows by numBytes.
                int curr = encGroupsInformation.Length;
                Array.Resize(ref encGroupsInformation, encGroupsInformation.Length + numBytes);

                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    // Exactly 16 (or 8) SID bytes are copied even if the stored block is longer.
                    // KGR is appended only when the record length shows it is present.
                    Array.Copy(importInfo.GroupsInformation.Groups[i].EncryptedSID.GetData(), 0, encGroupsInformation, curr, 16);
                    if (numBytes == 32)
                    {
                        Array.Copy(importInfo.GroupsInformation.Groups[i].EncryptedKGR.GetData(), 0, encGroupsInformation, curr + 16, 16);
                    }
                }
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    Array.Copy(importInfo.GroupsInformation.Groups[i].EncryptedSID.GetData(), 0, encGroupsInformation, curr, 8);
                    if (numBytes == 24)
                    {
                        Array.Copy(importInfo.GroupsInformation.Groups[i].EncryptedKGR.GetData(), 0, encGroupsInformation, curr + 8, 16);
                    }
                }
            }

            // All records are decrypted together because CBC links each record's first block to
            // the previous record's last block; decrypting a record alone would corrupt its first
            // block.
            encGroupsInformation = decrypter.Decrypt(encGroupsInformation);

            Int32 start = 0;

            ArrayUtils arUtils = new ArrayUtils();

            // The progress view comes from the service locator. The task ID depends on the file
            // type and on Import versus other operations, and every file type other than ELS and
            // XML is reported as SaveA2B.
            var serviceLocator = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current;

            IProgressViewActions progressActions = serviceLocator.GetService<IProgressViewActions>();

            if (importFileType == ImportFileType.ELS)
            {
                if (migrateImportRestoreOperation == MigrateImportRestoreOperation.Import)
                {
                    progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, numGroups, 0);
                }
                else
                {
                    progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, numGroups, 0);
                }
            }
            else if (importFileType == ImportFileType.XML)
            {
                if (migrateImportRestoreOperation == MigrateImportRestoreOperation.Import)
                {
                    progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, numGroups, 0);
                }
                else
                {
                    progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, numGroups, 0);
                }
            }
            else
            {
                progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveA2B, 0, numGroups, 0);
            }

            // Progress is set to i + 1 before each group is stored; on the ELS and fallback paths
            // CancelIfNeeded is called first.
            for (int i = 0; i < numGroups; i++)
            {
                if (importFileType == ImportFileType.ELS)
                {
                    if (migrateImportRestoreOperation == MigrateImportRestoreOperation.Import)
                    {
                        progressActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS);
                        progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveELS, 0, numGroups, i + 1);
                    }
                    else
                    {
                        progressActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS);
                        progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateELS, 0, numGroups, i + 1);
                    }
                }
                else if (importFileType == ImportFileType.XML)
                {
                    if (migrateImportRestoreOperation == MigrateImportRestoreOperation.Import)
                    {
                        progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveXML, 0, numGroups, i + 1);
                    }
                    else
                    {
                        progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.UpdateXML, 0, numGroups, i + 1);
                    }
                }
                else
                {
                    progressActions.CancelIfNeeded(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveA2B);
                    progressActions.SetProgressViewProgressBarData(UIModel.ViewProgressTasks.ViewProgressTaskIDs.SaveA2B, 0, numGroups, i + 1);
                }

                // A fresh ECB encrypter under the file-1 key is built for each group.
                CLIQAPIEncrypter encrypter = null;
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, encryptionSecretDataKey.GetData());
                }
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.ECB, encryptionSecretDataKey.GetData());
                }

                CLIQAPIImportGroupInformation group = importInfo.GroupsInformation.Groups[i];

                // start must advance by exactly the lengths used to build the concatenated buffer
                // above, or every later record is read from the wrong offset.
                bool normalUserKey = (group.FCode == CLIQAPIFCode.NormalKey || group.FCode == CLIQAPIFCode.DynamicKey || group.FCode == CLIQAPIFCode.IndustrialKey);

                ProtectedBytes encSID = null;
                ProtectedBytes encKGR = null;

                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    if (normalUserKey)
                    {
                        // Plaintext SID and KGR are re-encrypted under the file-1 key before
                        // storage. encKGR stays null when the target is not a full export and for
                        // non-key FCodes.
                        byte[] encNSID = arUtils.Slice(encGroupsInformation, start, 16);
                        byte[] encKGR1 = null;
                        if (fullExport)
                        {
                            encKGR1 = arUtils.Slice(encGroupsInformation, start + 16, 16);
                        }
                        encNSID = encrypter.Encrypt(encNSID);
                        if (fullExport)
                        {
                            encKGR1 = encrypter.Encrypt(encKGR1);
                        }
                        encSID = new ProtectedBytes(encNSID);
                        if (fullExport)
                        {
                            encKGR = new ProtectedBytes(encKGR1);
                        }
                        if (fullExport)
                        {
                            start += 32;
                        }
                        if (!fullExport)
                        {
                            start += 16;
                        }
                    }
                    else
                    {
                        byte[] encNSID = arUtils.Slice(encGroupsInformation, start, 16);
                        encNSID = encrypter.Encrypt(encNSID);
                        encSID = new ProtectedBytes(encNSID);
                        start += 16;
                    }
                }
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    if (normalUserKey)
                    {
                        byte[] encNSID = arUtils.Slice(encGroupsInformation, start, 8);
                        byte[] encKGR1 = null;
                        if (fullExport)
                        {
                            encKGR1 = arUtils.Slice(encGroupsInformation, start + 8, 16);
                        }
                        encNSID = encrypter.Encrypt(encNSID);
                        if (fullExport)
                        {
                            encKGR1 = encrypter.Encrypt(encKGR1);
                        }
                        encSID = new ProtectedBytes(encNSID);
                        if (fullExport)
                        {
                            encKGR = new ProtectedBytes(encKGR1);
                        }
                        if (fullExport)
                        {
                            start += 24;
                        }
                        if (!fullExport)
                        {
                            start += 8;
                        }
                    }
                    else
                    {
                        byte[] encNSID = arUtils.Slice(encGroupsInformation, start, 8);
                        encNSID = encrypter.Encrypt(encNSID);
                        encSID = new ProtectedBytes(encNSID);
                        start += 8;
                    }
                }

                Transceiver.CreateGroup(idSystem, group.FCode, group.GR, encSID, encKGR);
            }
        }

        /// <summary>
        /// Reads one shared IV, then numSystems records: MKS, FCode, group, UID, KSWID as hex text,
        /// a one-byte record marker and the encrypted secret data. The marker sets each record's
        /// Version, which SaveImportedSystemKeys uses to size the record.
        /// </summary>
        private CLIQAPIImportSystemKeysInformation ReadImportSystemKeysInformation(Int32 version, CLIQAPIImportBuffer buff, int numSystems)
        {
            CLIQAPIImportSystemKeysInformation skInfo = new CLIQAPIImportSystemKeysInformation();

            byte[] encRND = buff.ReadBytes();
            skInfo.encryptedRND = new ProtectedBytes(encRND);

            for (int i = 0; i < numSystems; i++)
            {
                CLIQAPIImportSystemKeyInformation system = new CLIQAPIImportSystemKeyInformation();

                system.MKS = new CLIQAPIMKSUtils().HexStringMKSToStringMKS(buff.ReadString());
                system.FCode = (CLIQAPIFCode)buff.ReadUInteger();
                system.GR = buff.ReadUInteger();
                system.UID = buff.ReadUInteger();

                bool isLevel3 = (system.FCode == CLIQAPIFCode.Level3CKey);

                system.EncryptedKSWID = new ProtectedBytes(new byte[] { }); ;
                // The text "-1" stands for no KSWID and leaves an empty array; any other text is
                // parsed as hexadecimal.
                string hkswid = buff.ReadString();
                if (hkswid != "-1")
                {
                    system.EncryptedKSWID = new ProtectedBytes(new HexadecimalUtils().HexadecimalToByteArray(hkswid));
                }

                system.Version = 1;

                byte[] encSecretData = buff.ReadBytes();

                // The marker must be one byte: '2' for Level3CKey records, 'R' for others in
                // version 1 files, and 'R' or 'r' in version 2 files. Only 'r' sets Version to 2.
                if (encSecretData.Length != 1)
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334195), null);
                }

                if (isLevel3 && encSecretData[0] != '2')
                {
                    throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334292), null);
                }

                if (!isLevel3)
                {
                    if (version == 1 && encSecretData[0] != 'R')
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334292), null);
                    }
                    if (version == 2 && encSecretData[0] != 'R' && encSecretData[0] != 'r')
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334292), null);
                    }
                    if (encSecretData[0] == 'r')
                    {
                        system.Version = 2;
                    }
                }

                system.EncryptedSecretData = new ProtectedBytes(buff.ReadBytes());

                skInfo.SystemKeys.Add(system);
            }

            return skInfo;
        }

        /// <summary>
        /// Reads three random-modifier files, each holding a random key, a MAC and one encrypted
        /// file key per system-key record. The file keys follow the order of the system-key
        /// section, which lets SaveImportSystem use cKeyIndex and SaveCryptoKeys number them by
        /// system.
        /// </summary>
        private CLIQAPIImportRandomModifiersInformation ReadImportRandomModifiersInformation(CLIQAPIImportBuffer buff, int numSystems)
        {
            CLIQAPIImportRandomModifiersInformation rmInfo = new CLIQAPIImportRandomModifiersInformation();

            for (int i = 0; i < 3; i++)
            {
                CLIQAPIImportRandomModifiersFileInfo rmFile = new CLIQAPIImportRandomModifiersFileInfo();

                rmFile.FileRandomKey = new ProtectedBytes(buff.ReadBytes());
                rmFile.MAC = new ProtectedBytes(buff.ReadBytes());
                for (int j = 0; j < numSystems; j++)
                {
                    ProtectedBytes encRMKey = new ProtectedBytes(buff.ReadBytes());
                    rmFile.FileKeys.Add(encRMKey);
                }

                rmInfo.Files.Add(rmFile);
            }

            return rmInfo;
        }

        /// <summary>
        /// Decrypts the system secret data and KDesAA in one CBC pass under the file-0 key, with
        /// EncryptedRND as IV, and checks the KDesAA part. It stores the target MKS and type from
        /// the header together with KSA, KDA and a new random KUSER1, each encrypted in ECB mode
        /// under the same key.
        /// </summary>
        private void SaveImportedSystemInformation(Int32 idSystem, CLIQAPIImportInformation importInfo, ProtectedBytes encSecretDataKey, ProtectedBytes ksys)
        {
            CLIQAPIEncrypter decrypter = null;

            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, encSecretDataKey.GetData());
            }
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, encSecretDataKey.GetData());
            }
            decrypter.SetInitialVector(importInfo.SystemInformation.EncryptedRND.GetData());

            byte[] encSecretData = importInfo.SystemInformation.EncryptedSecretData.GetData();

            byte[] encKDesAA = importInfo.SystemInformation.EncryptedKDesAA.GetData();
            // The two parts are joined so that CBC decryption of the KDesAA blocks chains from the
            // last secret-data block.
            byte[] encDataToDecrypt = new byte[encSecretData.Length + encKDesAA.Length];
            Array.Copy(encSecretData, 0, encDataToDecrypt, 0, encSecretData.Length);
            Array.Copy(encKDesAA, 0, encDataToDecrypt, encSecretData.Length, encKDesAA.Length);

            byte[] dataDecrypted = decrypter.Decrypt(encDataToDecrypt);

            int nSecretData = encSecretData.Length;

            // The first KDesAA plaintext byte must be 0x10. Example: AES with 80-byte secret data
            // decrypts 112 bytes, and this check reads index 80.
            byte b = dataDecrypted[nSecretData];
            if (b != 0x10)
            {
                throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334361), null);
            }

            byte[] computedKDesAA = new byte[encKDesAA.Length - 1];
            byte[] readedKDesAA = new byte[encKDesAA.Length - 1];
            Array.Copy(dataDecrypted, nSecretData + 1, readedKDesAA, 0, readedKDesAA.Length);

            ArrayUtils arUtils = new ArrayUtils();
            if (!arUtils.CompareArrays(computedKDesAA, readedKDesAA))
            {
                throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334361), null);
            }

            // MKS and system type come from the header's target fields, not from the MKS and type
            // read in the system section.
            string mks = new CLIQAPIMKSUtils().CompleteMKS(importInfo.Header.ToMKS, (CLIQAPIAACompany)importInfo.Header.AACompany);
            CLIQAPISystemType systemType = (CLIQAPISystemType)importInfo.Header.ToSystemType;

            CLIQAPIEncrypter encrypter = null;
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.ECB, encSecretDataKey.GetData());
            }
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.ECB, encSecretDataKey.GetData());
            }

            // Decrypted byte 0 is skipped; KSA is bytes 1–16 and KDA bytes 17–32 of the secret
            // data.
            byte[] ksa = new byte[16];
            Array.Copy(dataDecrypted, 1, ksa, 0, 16);
            ProtectedBytes encKSA = new ProtectedBytes(encrypter.Encrypt(ksa));

            byte[] kda = new byte[16];
            Array.Copy(dataDecrypted, 1 + 16, kda, 0, 16);
            ProtectedBytes encKDA = new ProtectedBytes(encrypter.Encrypt(kda));

            // KUSER1 is 32 fresh random bytes, so its value does not come from the file and
            // differs on every import.
            ProtectedBytes kuser1 = new ProtectedBytes(new CLIQAPIRandomKeyGenerator().GenerateRandomKey(32));
            ProtectedBytes encKUSER1 = new ProtectedBytes(encrypter.Encrypt(kuser1.GetData()));

            Transceiver.CreateSystemInformation(idSystem, (CLIQAPIAACompany)importInfo.Header.AACompany, mks, systemType, encKSA, encKDA, encKUSER1);
        }
        /// <summary>
        /// Decrypts all system-key records in one CBC pass under the file-2 key with the section
        /// IV, and checks each plaintext marker. The key parts are stored re-encrypted in CBC mode
        /// under the same key, plus a second KDT copy under KPWDNew.
        /// </summary>
        private void SaveImportedSystemKeys(Int32 idSystem, CLIQAPIImportInformation importInfo, ProtectedBytes encSecretDataKey, ProtectedBytes ksys)
        {
            CLIQAPIEncrypter decrypter = null;

            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, encSecretDataKey.GetData());
            }
            if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
            {
                decrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, encSecretDataKey.GetData());
            }
            decrypter.SetInitialVector(importInfo.SystemKeysInformation.encryptedRND.GetData());

            byte[] encKeysInformation = new byte[] { };

            int numSystems = importInfo.SystemKeysInformation.SystemKeys.Count;

            for (int i = 0; i < numSystems; i++)
            {
                CLIQAPIImportSystemKeyInformation sk = importInfo.SystemKeysInformation.SystemKeys[i];
                bool isLevel3 = (sk.FCode == CLIQAPIFCode.Level3CKey);

                // Record lengths: Level3CKey 64 bytes (AES) or 56 (DES); others 96 or 88 in
                // version 1 and 128 or 120 in version 2. Example, AES with a Level3CKey then a
                // version-2 record: bytes 0–63 and 64–191, 192 in total.
                Int32 numBytes = 64;
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    numBytes = 56;
                }

                if (!isLevel3)
                {
                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                    {
                        numBytes = 96;
                        if (sk.Version == 2)
                        {
                            numBytes = 128;
                        }
                    }
                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                    {
                        numBytes = 88;
                        if (sk.Version == 2)
                        {
                            numBytes = 120;
                        }
                    }
                }

                int curr = encKeysInformation.Length;
                Array.Resize(ref encKeysInformation, encKeysInformation.Length + numBytes);

                // Exactly numBytes are copied, so each stored block must be at least that long;
                // Array.Copy throws otherwise.
                Array.Copy(importInfo.SystemKeysInformation.SystemKeys[i].EncryptedSecretData.GetData(), 0, encKeysInformation, curr, numBytes);
            }

            // Decrypted in one pass for the same reason as in SaveGroups: CBC links each record's
            // first block to the previous record's last block.
            encKeysInformation = decrypter.Decrypt(encKeysInformation);

            Int32 start = 0;

            ArrayUtils arUtils = new ArrayUtils();

            for (int i = 0; i < numSystems; i++)
            {
                // Both encrypters are rebuilt for each record, so no encrypter object is shared
                // between records.
                CLIQAPIEncrypter encrypter = null;
                CLIQAPIEncrypter decrypterKWPD = null;

                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, encSecretDataKey.GetData());
                    decrypterKWPD = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, importInfo.KPWDInformation.KPWDNew.GetData());
                }
                if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                {
                    encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, encSecretDataKey.GetData());
                    decrypterKWPD = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.TripleDES, CLIQAPIEncryptionMode.CBC, importInfo.KPWDInformation.KPWDNew.GetData());
                }

                CLIQAPIImportSystemKeyInformation sk = importInfo.SystemKeysInformation.SystemKeys[i];

                ProtectedBytes kda1 = null;
                ProtectedBytes ksa = null;
                ProtectedBytes encKSW = null;
                ProtectedBytes ksw2 = null;
                ProtectedBytes encKDT = null;
                ProtectedBytes encKDT_b = null;

                // Level3CKey plaintext layout after the '2' marker: KSA bytes 1–6, KDA1 7–18, KDT
                // 19–34; the rest of the 64 or 56 bytes is skipped.
                if (sk.FCode == CLIQAPIFCode.Level3CKey)
                {
                    if (encKeysInformation[start] != '2')
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334444), null);
                    }
                    byte[] aKsa = arUtils.Slice(encKeysInformation, start + 1, 6);
                    byte[] aKda1 = arUtils.Slice(encKeysInformation, start + 1 + 6, 12);
                    byte[] aKdt = arUtils.Slice(encKeysInformation, start + 1 + 6 + 12, 16);
                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                    {
                        start += 64;
                    }
                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                    {
                        start += 56;
                    }

                    ksa = new ProtectedBytes(encrypter.Encrypt(aKsa));
                    kda1 = new ProtectedBytes(encrypter.Encrypt(aKda1));
                    encKDT = new ProtectedBytes(encrypter.Encrypt(aKdt));
                    encKDT_b = new ProtectedBytes(decrypterKWPD.Encrypt(aKdt));
                }
                else
                {
                    // The plaintext marker is checked against the header version, while the record
                    // length uses the record's own Version taken from the marker read in clear.
                    byte recordTypeByte = encKeysInformation[start];

                    if (importInfo.Header.Version == 1 && recordTypeByte != 'R')
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334444), null);
                    }
                    if (importInfo.Header.Version == 2 && recordTypeByte != 'R' && recordTypeByte != 'r')
                    {
                        throw new CLIQAPIExportDataIsNotValidException(I18NLoader.Strings.c45007e800a0fd57640906eef20e5f5c3(1334444), null);
                    }

                    // Layout after the marker: KSA 1–6, KDA1 7–18, KDT 19–34, 16 skipped bytes at
                    // 35–50, KSW 51–82 and, for version 2 only, KSW2 83–114.
                    byte[] aKsa = arUtils.Slice(encKeysInformation, start + 1, 6);
                    byte[] aKda1 = arUtils.Slice(encKeysInformation, start + 1 + 6, 12);
                    byte[] aDtt = arUtils.Slice(encKeysInformation, start + 1 + 6 + 12, 16);
                    byte[] akw3act = arUtils.Slice(encKeysInformation, start + 1 + 6 + 12 + 16 + 16, 32);

                    byte[] akw2act = new byte[] { };
                    if (sk.Version == 2)
                    {
                        akw2act = arUtils.Slice(encKeysInformation, start + 1 + 6 + 12 + 16 + 16 + 32, 32);
                    }

                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
                    {
                        if (sk.Version == 1)
                        {
                            start += 96;
                        }
                        else
                        {
                            start += 128;
                        }
                    }
                    if (importInfo.EncryptionMethod == CLIQAPIEncryptionMethod.DES)
                    {
                        if (sk.Version == 1)
                        {
                            start += 88;
                        }
                        else
                        {
                            start += 120;
                        }
                    }

                    ksa = new ProtectedBytes(encrypter.Encrypt(aKsa));
                    kda1 = new ProtectedBytes(encrypter.Encrypt(aKda1));
                    encKDT = new ProtectedBytes(encrypter.Encrypt(aDtt));
                    encKSW = new ProtectedBytes(encrypter.Encrypt(akw3act));
                    // encKDT_b is the same KDT plaintext encrypted under KPWDNew instead of the
                    // file key. ksw2 stays null for version-1 records, and encKSW stays null for
                    // Level3CKey records.
                    encKDT_b = new ProtectedBytes(decrypterKWPD.Encrypt(aDtt));
                    if (sk.Version == 2)
                    {
                        ksw2 = new ProtectedBytes(encrypter.Encrypt(akw2act));
                    }
                }

                // System keys are numbered from 1 in file order, which matches the system numbers
                // SaveCryptoKeys uses; every key is stored as Active.
                Transceiver.CreateSystemKey(idSystem, i + 1, sk.FCode, sk.GR, sk.UID, CLIQAPISystemKeyStatus.Active, encKDT, encKDT_b, ksa, kda1, encKSW, ksw2);
            }
        }

        /// <summary>
        /// Stores each file's random key and MAC exactly as read, under file numbers 1 to 3.
        /// </summary>
        private void SaveImportedRandomModifier(Int32 idSystem, CLIQAPIImportInformation importInfo)
        {
            Transceiver.CreateRandomModifier(idSystem, 1, importInfo.RandomModifiersInformation.Files[0].FileRandomKey, importInfo.RandomModifiersInformation.Files[0].MAC);
            Transceiver.CreateRandomModifier(idSystem, 2, importInfo.RandomModifiersInformation.Files[1].FileRandomKey, importInfo.RandomModifiersInformation.Files[1].MAC);
            Transceiver.CreateRandomModifier(idSystem, 3, importInfo.RandomModifiersInformation.Files[2].FileRandomKey, importInfo.RandomModifiersInformation.Files[2].MAC);
        }

        /// <summary>
        /// Stores every encrypted file key unchanged under file number i + 1 and system number j +
        /// 1, which lines up with the numbering in SaveImportedSystemKeys.
        /// </summary>
        private void SaveCryptoKeys(Int32 idSystem, CLIQAPIImportInformation importInfo)
        {
            for (Int32 i = 0; i < 3; i++)
            {
                Int32 numSystems = importInfo.RandomModifiersInformation.Files[i].FileKeys.Count;

                for (Int32 j = 0; j < numSystems; j++)
                {
                    Transceiver.CreateCryptoKey(idSystem, i + 1, j + 1, importInfo.RandomModifiersInformation.Files[i].FileKeys[j]);
                }
            }
        }

        /// <summary>
        /// Maps the character in the file's second byte to DES or AES. Any character not listed
        /// falls back to AES, so this never fails and never returns another method.
        /// </summary>
        private CLIQAPIEncryptionMethod GetEncryptionMethodInImportFile(byte encryptionMethod)
        {
            switch (encryptionMethod)
            {
                case (byte)'0':
                case (byte)'2':
                case (byte)'I':
                case (byte)'L':
                case (byte)'M':
                case (byte)'O':
                case (byte)'R':
                case (byte)'S':
                    return CLIQAPIEncryptionMethod.DES;

                case (byte)'1':
                case (byte)'3':
                case (byte)'D':
                case (byte)'E':
                case (byte)'K':
                case (byte)'N':
                case (byte)'Q':
                case (byte)'T':
                    return CLIQAPIEncryptionMethod.AES;
            }

            return CLIQAPIEncryptionMethod.AES;
        }

        /// <summary>
        /// Returns the array in reverse order through ArrayUtils; used only to test the version-2
        /// MAC byte order.
        /// </summary>
        private byte[] ReverseByteArray(byte[] arrayToReverse)
        {
            ArrayUtils arUtils = new ArrayUtils();
            return arUtils.ReverseArray(arrayToReverse);
        }
    }
}
