/*
 * Holds the five connection settings, each wrapped in its own ProtectedString. The constructor
 * stores the plain strings passed in, and Dispose calls Clear on every wrapper.
 * DatabaseConnectionFile reads the values back through GetData when saving, so an instance must
 * still hold its data at that point.
 */
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.Managers.Database.DataModel
{
    public class DatabaseConnectionInformation : IDisposable
    {
        public ProtectedString ServerName { get; private set; }
        public ProtectedString DatabaseName { get; private set; }
        public ProtectedString Username { get; private set; }
        public ProtectedString Password { get; private set; }
        public ProtectedString Port { get; private set; }

        public DatabaseConnectionInformation(string serverName, string databaseName, string username, string password, string port)
        {
            ConfigureInstance(serverName, databaseName, username, password, port);
        }

        /// <summary>
        /// All five wrappers are created before any value is stored, so every property is non-null
        /// once the constructor returns.
        /// </summary>
        private void ConfigureInstance(string serverName, string databaseName, string username, string password, string port)
        {
            this.ServerName = new ProtectedString();
            this.DatabaseName = new ProtectedString();
            this.Username = new ProtectedString();
            this.Password = new ProtectedString();
            this.Port = new ProtectedString();

            this.ServerName.SetData(serverName);
            this.DatabaseName.SetData(databaseName);
            this.Username.SetData(username);
            this.Password.SetData(password);
            this.Port.SetData(port);
        }

        /// <summary>
        /// Clears each field but keeps the wrapper objects, so the properties stay non-null after
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            this.ServerName.Clear();
            this.DatabaseName.Clear();
            this.Username.Clear();
            this.Password.Clear();
            this.Port.Clear();
        }
    }
}
