/*
 * Saves database connection settings to an XML file in the user's application data folder and
 * reads them back. On save, each of the five values in a DatabaseConnectionInformation is turned
 * into UTF-8 bytes and encrypted with AES-CBC. The results are stored in a
 * DatabaseConnectionFileData, serialized to XML and written out. Loading runs the same steps in
 * reverse, with the same key, and builds a new DatabaseConnectionInformation. All three public
 * methods derive the same file path from the location manager, so the file written is the one
 * checked and read.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.Encodings;
using ElvoTor.Utils.Security;
using System;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Unicode;
using System.Xml;
using System.Xml.Serialization;

namespace ElvoTor.Managers.Database.DataModel
{
    public class DatabaseConnectionFile
    {
        //Atributos
        /// <summary>
        /// Gestiona las ubicaciones usadas por la aplicación
        /// </summary>
        private ILocationManager locationManager;

        //Constantes
        /// <summary>
        /// Nombre del archivo de conexión a la base de datos
        /// </summary>
        private const string DatabaseConnectionFileName = "DBConnection.xml";

        //Constructor de clase
        /// <summary>
        /// Constructor de la clase DatabaseConnectionFile para el locationManager proporcionado.
        /// </summary>
        /// <param name="locationManager">Gestor de ubicaciones de la aplicación</param>
        public DatabaseConnectionFile(ILocationManager locationManager)
        {
            this.locationManager = locationManager;
        }

        //Métodos privados
        /// <summary>
        /// Devuelve la clave de cifrado del archivo de conexión de la base de datos
        /// </summary>
        /// <returns>Un ProtectedBytes que contiene la clave de encriptación</returns>
        private ProtectedBytes GetEncryptionKey()
        {
            // Generate and Load both build their encrypter from these bytes, so the two must stay
            // identical; a file written under different bytes will not decrypt back to its
            // original values.
            byte[] Key = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            return new ProtectedBytes(Key);
        }

        //Métodos públicos
        /// <summary>
        /// Comprueba si existe el fichero de configuración de conexión a la base de datos
        /// </summary>
        /// <returns>True si el fichero existe, False en caso contrario</returns>
        public bool ExistsDatabaseConnectionFile()
        {
            // Uses the same folder and file name as the save and load methods, so a true result
            // means LoadDatabaseConnectionFile will at least find the file.
            return File.Exists(Path.Combine(this.locationManager.GetUsersApplicationDataLocation(), DatabaseConnectionFileName));
        }

        /// <summary>
        /// Genera el fichero de configuración de la conexión a la base de datos
        /// </summary>
        /// <param name="databaseConnectionInfo">Información de la base de datos</param>
        public void GenerateDatabaseConnectionFile(DatabaseConnectionInformation databaseConnectionInfo)
        {
            try
            {
                byte[] document = new byte[] { };

                string fileToSave = Path.Combine(this.locationManager.GetUsersApplicationDataLocation(), DatabaseConnectionFileName);

                DatabaseConnectionFileData serializedData = new DatabaseConnectionFileData();

                // All five values are first read out of their ProtectedString wrappers as UTF-8
                // bytes; the encryption steps below then replace each plain array with its
                // ciphertext before anything is serialized.
                serializedData.ServerName = Encoding.UTF8.GetBytes(databaseConnectionInfo.ServerName.GetData());
                serializedData.DatabaseName = Encoding.UTF8.GetBytes(databaseConnectionInfo.DatabaseName.GetData());
                serializedData.Port = Encoding.UTF8.GetBytes(databaseConnectionInfo.Port.GetData());
                serializedData.Username = Encoding.UTF8.GetBytes(databaseConnectionInfo.Username.GetData());
                serializedData.Password = Encoding.UTF8.GetBytes(databaseConnectionInfo.Password.GetData());

                // One encrypter is built and reused for every field, and each field is encrypted
                // separately, so Load can decrypt each field on its own.
                CLIQAPIEncrypter encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, GetEncryptionKey().GetData());

                serializedData.ServerName = encrypter.Encrypt(serializedData.ServerName);
                serializedData.DatabaseName = encrypter.Encrypt(serializedData.DatabaseName);
                serializedData.Username = encrypter.Encrypt(serializedData.Username);
                serializedData.Password = encrypter.Encrypt(serializedData.Password);
                serializedData.Port = encrypter.Encrypt(serializedData.Port);

                // XmlSerializer writes each byte[] field as base64 text, so the file holds one
                // base64 element per encrypted value.
                XmlSerializer xs = new XmlSerializer(typeof(DatabaseConnectionFileData));
                // XmlWriter takes the encoding it names in the XML declaration from the
                // StringWriter's Encoding; the finished text is then encoded to UTF-8 bytes for
                // the file.
                StringWriter sw = new UTF8StringWriter();
                using (XmlWriter writer = XmlWriter.Create(sw))
                {
                    xs.Serialize(writer, serializedData);
                    string xml = sw.ToString();
                    document = Encoding.UTF8.GetBytes(xml);
                }

                // FileMode.Create replaces and truncates any existing file, so saving always
                // overwrites the previous settings completely.
                using (FileStream s = new FileStream(fileToSave, FileMode.Create))
                {
                    s.Write(document, 0, document.Length);
                }
            }
            catch (Exception)
            {
                // Any failure in encoding, encrypting, serializing or writing reaches the caller
                // as a new plain Exception, with no message and no inner exception.
                throw new Exception();
            }
        }

        /// <summary>
        /// Reads the file, decrypts each field with the key from GetEncryptionKey and returns a new
        /// DatabaseConnectionInformation, or null if any step fails.
        /// </summary>
        public DatabaseConnectionInformation LoadDatabaseConnectionFile()
        {
            try
            {
                string serverName = "";
                string databaseName = "";
                string username = "";
                string password = "";
                string port = "";

                XmlSerializer xs = new XmlSerializer(typeof(DatabaseConnectionFileData));
                // FileMode.Open throws when the file does not exist; that exception is caught
                // below, and the method returns null.
                FileStream fs = new FileStream(Path.Combine(this.locationManager.GetUsersApplicationDataLocation(), DatabaseConnectionFileName), FileMode.Open);
                using (fs)
                {
                    DatabaseConnectionFileData deserializedData = (DatabaseConnectionFileData)xs.Deserialize(fs);

                    CLIQAPIEncrypter ase = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, GetEncryptionKey().GetData());

                    byte[] serverBytes = ase.Decrypt(deserializedData.ServerName);
                    byte[] databaseBytes = ase.Decrypt(deserializedData.DatabaseName);
                    byte[] usernameBytes = ase.Decrypt(deserializedData.Username);
                    byte[] passwordBytes = ase.Decrypt(deserializedData.Password);
                    byte[] portBytes = ase.Decrypt(deserializedData.Port);

                    // Null characters left after decryption become spaces and are trimmed. For
                    // example, "5432\0\0" becomes "5432  ", which becomes "5432". Leading or
                    // trailing spaces in a real value are removed as well.
                    serverName = System.Text.Encoding.UTF8.GetString(serverBytes).Replace('\0', ' ').Trim();
                    databaseName = System.Text.Encoding.UTF8.GetString(databaseBytes).Replace('\0', ' ').Trim();
                    username = System.Text.Encoding.UTF8.GetString(usernameBytes).Replace('\0', ' ').Trim();
                    password = System.Text.Encoding.UTF8.GetString(passwordBytes).Replace('\0', ' ').Trim();
                    port = System.Text.Encoding.UTF8.GetString(portBytes).Replace('\0', ' ').Trim();
                }

                return new DatabaseConnectionInformation(serverName, databaseName, username, password, port);
            }
            catch (Exception)
            {
                // A missing file, malformed XML, a decryption error or a wrong key all lead to
                // null, so callers must check for null rather than catch.
                return null;
            }
        }
    }

    /// <summary>
    /// Carries the encrypted bytes of each setting between the save and load methods; the fields
    /// are public so XmlSerializer writes and reads them, and they hold ciphertext, not plain
    /// values.
    /// </summary>
    public class DatabaseConnectionFileData
    {
        public byte[] ServerName;
        public byte[] DatabaseName;
        public byte[] Username;
        public byte[] Password;
        public byte[] Port;
    }
}
