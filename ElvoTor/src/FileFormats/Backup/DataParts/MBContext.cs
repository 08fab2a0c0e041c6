using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.Types;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.Compression;
using ElvoTor.Utils.Security;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts
{
    /// <summary>
    /// Reading and writing context of a Manager Backup (MB) file. It holds the header, the data
    /// sections and the photos of the file, and is handed to every section while it collects or
    /// restores its data.
    /// File layout: header length and XML header, SHA-256 hash of the XML data, compressed
    /// length, stored length and the stored data (XML, GZip compressed, AES encrypted when a
    /// password is given). The exporters append the person photo records after it.
    /// </summary>
    public class MBContext
    {
        #region Constants

        /// <summary>
        /// Identifier written in every backup header
        /// </summary>
        private const string BackupFileID = "MB";

        /// <summary>
        /// Current backup file version
        /// </summary>
        private const int BackupFileVersion = 19;

        #endregion

        #region Constructors

        /// <summary>
        /// Context for a full backup, or for reading any backup file
        /// </summary>
        public MBContext()
        {
            Header = new MBHeader();
            Data = new MBData();
            BackupType = ManagerBackupType.None;
            PersonPhotos = new ObservableCollection<PersonPhoto>();
        }

        /// <summary>
        /// Context for the backup of one system
        /// </summary>
        public MBContext(int idSystem)
        {
            Header = new MBHeader();
            Data = new MBData(idSystem);
            BackupType = ManagerBackupType.System;
            PersonPhotos = new ObservableCollection<PersonPhoto>();
        }

        #endregion

        #region Properties

        public MBHeader Header { get; set; }

        public MBData Data { get; set; }

        public ManagerBackupType BackupType { get; set; }

        /// <summary>
        /// ID of the system being restored, set once its system data is saved
        /// </summary>
        public int NewSystemID { get; set; }

        /// <summary>
        /// Person photos read after the backup data
        /// </summary>
        public ObservableCollection<PersonPhoto> PersonPhotos { get; private set; }

        #endregion

        #region Export

        /// <summary>
        /// Collects the configuration and all the systems and writes them to the stream
        /// </summary>
        public MemoryTributary GetFullBackupContent(MemoryTributary stream, ProtectedString password)
        {
            BackupType = ManagerBackupType.Full;

            // The configuration goes first: the systems section reads its company code.
            Data.Configuration.GetData(this);
            Data.Counters.GetData(this);
            Data.HandOutInTextTemplates.GetData(this);
            Data.GeneralColumns.GetData(this);
            Data.Systems.GetData(this);

            WriteContent(stream, password);
            return stream;
        }

        /// <summary>
        /// Collects one system and writes it to the stream
        /// </summary>
        public MemoryTributary GetSystemBackupContent(MemoryTributary stream, int idSystem)
        {
            BackupType = ManagerBackupType.System;

            Data.Systems.GetData(this, idSystem);
            Header.MKS = Data.Systems.Systems[0].SystemNumber;

            WriteContent(stream, null);
            return stream;
        }

        private void WriteContent(Stream stream, ProtectedString password)
        {
            Header.FileID = BackupFileID;
            Header.FileType = (int)BackupType;
            Header.FileVersion = BackupFileVersion;

            byte[] header = Serialize(Header);
            byte[] content = Serialize(Data);
            byte[] hash = SHA256.Create().ComputeHash(content);

            content = new ZipCompression().Compress(content, false);
            // The encrypter fills the last block with zeros, so the compressed length is kept too.
            int compressedLength = content.Length;
            if (password != null)
            {
                content = CreateEncrypter(password).Encrypt(content);
            }

            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(header.Length);
            writer.Write(header);
            writer.Write(hash);
            writer.Write(compressedLength);
            writer.Write(content.Length);
            writer.Write(content);
            writer.Flush();
        }

        #endregion

        #region Import

        /// <summary>
        /// Reads the backup type from the header of a backup file
        /// </summary>
        public ManagerBackupType GetFileTypeFromHeader(Stream stream)
        {
            ReadHeader(new BinaryReader(stream));

            if (Header.FileID != BackupFileID)
            {
                return ManagerBackupType.None;
            }

            return (ManagerBackupType)Header.FileType;
        }

        /// <summary>
        /// Reads the system number from the header of a system backup file
        /// </summary>
        public string GetSystemNumberFromHeader(Stream stream)
        {
            ReadHeader(new BinaryReader(stream));
            return Header.MKS;
        }

        /// <summary>
        /// Reads the data and the photos of a full backup file
        /// </summary>
        public void GetRestoreFullBackupContent(Stream stream, ProtectedString password)
        {
            ReadContent(stream, password);
        }

        /// <summary>
        /// Reads the data and the photos of a system backup file
        /// </summary>
        public void GetRestoreSystemBackupContent(Stream stream)
        {
            ReadContent(stream, null);
        }

        /// <summary>
        /// Writes the data read from the backup file into the database. An empty system number
        /// restores all the systems, and with them the general configuration of a full backup.
        /// </summary>
        public void RestoreSystemBackupData(string systemNumber)
        {
            if (BackupType == ManagerBackupType.Full && systemNumber == "")
            {
                Data.Configuration.SaveData(this);
                Data.Counters.SaveData(this);
                Data.HandOutInTextTemplates.SaveData(this);
                Data.GeneralColumns.SaveData(this);
            }

            Data.Systems.SaveData(this, PersonPhotos, Header, systemNumber);
        }

        private void ReadHeader(BinaryReader reader)
        {
            int headerLength = reader.ReadInt32();
            Header = Deserialize<MBHeader>(reader.ReadBytes(headerLength));
        }

        private void ReadContent(Stream stream, ProtectedString password)
        {
            BinaryReader reader = new BinaryReader(stream);

            ReadHeader(reader);
            byte[] hash = reader.ReadBytes(32);
            int compressedLength = reader.ReadInt32();
            byte[] content = reader.ReadBytes(reader.ReadInt32());

            if (password != null)
            {
                content = CreateEncrypter(password).Decrypt(content);
            }
            content = new ZipCompression().Uncompress(content.Take(compressedLength).ToArray());

            if (!hash.SequenceEqual(SHA256.Create().ComputeHash(content)))
            {
                throw new InvalidDataException("Backup data hash does not match");
            }

            Data = Deserialize<MBData>(content);

            // Photo records: a 4-byte length followed by the encrypted photo, whose last block the
            // encrypter filled with zeros
            CLIQAPIEncrypter photoDecrypter = BackupType == ManagerBackupType.Full ? CreateEncrypter(password) : CreateSystemPhotoEncrypter();
            XmlSerializer photoSerializer = new XmlSerializer(typeof(PersonPhoto));
            while (stream.Position < stream.Length)
            {
                byte[] photo = photoDecrypter.Decrypt(reader.ReadBytes(reader.ReadInt32()));
                int photoLength = Array.FindLastIndex(photo, b => b != 0) + 1;
                PersonPhotos.Add((PersonPhoto)photoSerializer.Deserialize(new MemoryTributary(photo.Take(photoLength).ToArray())));
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// AES encrypter keyed by the password, as the full backup exporter keys the photos
        /// </summary>
        private CLIQAPIEncrypter CreateEncrypter(ProtectedString password)
        {
            HMACSHA256 hmac = new HMACSHA256(new byte[64] /* key placeholder */);
            ProtectedBytes secretKey = new ProtectedBytes(hmac.ComputeHash(Encoding.UTF8.GetBytes(password.GetData())));

            return new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, secretKey.GetData());
        }

        /// <summary>
        /// AES encrypter with the fixed key the system backup exporter uses for the photos
        /// </summary>
        private CLIQAPIEncrypter CreateSystemPhotoEncrypter()
        {
            ProtectedBytes key = new ProtectedBytes(new byte[16] /* key placeholder */);

            return new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, key.GetData());
        }

        private byte[] Serialize<T>(T value)
        {
            MemoryTributary stream = new MemoryTributary();
            new XmlSerializer(typeof(T)).Serialize(stream, value);
            return stream.ToArray();
        }

        private T Deserialize<T>(byte[] data)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryTributary(data));
        }

        #endregion
    }
}
