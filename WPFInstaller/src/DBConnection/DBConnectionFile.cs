using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Managers.Database.DataModel;
using WPFInstaller.Managers.Installation;
using WPFInstaller.Utils.Installation;

namespace WPFInstaller.DBConnection
{
    /// <summary>
    /// The database connection file that the management program reads: the connection fields,
    /// each encrypted, serialized as XML in the users' application data folder.
    /// </summary>
    public static class DBConnectionFile
    {
        private static byte[] GetEncryptionKey()
        {
            return new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        }

        public static bool ExistsDBConnectionFile()
        {
            return IOManager.ExistsDBConnectionFile();
        }

        public static void GenerateDBConnectionFile(DatabaseConnectionInformation databaseConnectionInfo)
        {
            CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, GetEncryptionKey());

            DatabaseConnectionFileData serializedData = new DatabaseConnectionFileData();
            serializedData.ServerName = encrypter.Encrypt(Encoding.UTF8.GetBytes(databaseConnectionInfo.ServerName.GetData()));
            serializedData.DatabaseName = encrypter.Encrypt(Encoding.UTF8.GetBytes(databaseConnectionInfo.DatabaseName.GetData()));
            serializedData.Username = encrypter.Encrypt(Encoding.UTF8.GetBytes(databaseConnectionInfo.Username.GetData()));
            serializedData.Password = encrypter.Encrypt(Encoding.UTF8.GetBytes(databaseConnectionInfo.Password.GetData()));
            serializedData.Port = encrypter.Encrypt(Encoding.UTF8.GetBytes(databaseConnectionInfo.Port.GetData()));

            XmlSerializer xs = new XmlSerializer(typeof(DatabaseConnectionFileData));
            StringWriter sw = new UTF8StringWriter();
            using (XmlWriter writer = XmlWriter.Create(sw))
            {
                xs.Serialize(writer, serializedData);
            }

            Directory.CreateDirectory(Path.GetDirectoryName(IOManager.DBConnectionLocation()));
            File.WriteAllBytes(IOManager.DBConnectionLocation(), Encoding.UTF8.GetBytes(sw.ToString()));
        }

        /// <summary>
        /// Reads the connection file in place, so that it can be written again in the current
        /// form. Returns null when there is no readable file.
        /// </summary>
        public static DatabaseConnectionInformation ConvertDBConnectionFile()
        {
            try
            {
                DatabaseConnectionFileData data;
                using (FileStream fs = new FileStream(IOManager.DBConnectionLocation(), FileMode.Open))
                {
                    data = (DatabaseConnectionFileData)new XmlSerializer(typeof(DatabaseConnectionFileData)).Deserialize(fs);
                }

                CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, GetEncryptionKey());
                Func<byte[], string> read = field => Encoding.UTF8.GetString(encrypter.Decrypt(field)).Replace('\0', ' ').Trim();

                return new DatabaseConnectionInformation(read(data.ServerName), read(data.DatabaseName), read(data.Username), read(data.Password), read(data.Port));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
