/*
 * Holds database connection settings, server through port, each as a raw byte array.
 */
namespace WPFInstaller.DBConnection
{
    public class DatabaseConnectionFileData
    {
        public byte[] ServerName;
        public byte[] DatabaseName;
        public byte[] Username;
        public byte[] Password;
        public byte[] Port;
    }
}
