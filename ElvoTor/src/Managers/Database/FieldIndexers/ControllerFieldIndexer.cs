/*
 * Turns a database row into a Controller, covering its identity, network endpoint, heartbeat and
 * check times, and certificate details. GenerateFieldIndexes looks up all thirteen column
 * positions by name and stores them in the public fields. Read uses those positions, so it must
 * not run before the lookup. Read builds the whole Controller in one object initializer while a
 * ValidationsIgnorer is in scope.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.DataModel;
using System.Runtime.CompilerServices;
using ElvoTor.DataModel.Events;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Utils;
using ElvoTor.DataModel.Validators;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class ControllerFieldIndexer : IDatabaseFieldIndexer
    {
        /// <summary>
        /// Each index holds -1 until GenerateFieldIndexes replaces it with the position the row set
        /// reports for that column name.
        /// </summary>
        public int IDSystem = -1;
        public int ID = -1;
        public int Name = -1;
        public int Marking = -1;
        public int IPAddress = -1;
        public int Port = -1;
        public int LastHeartbeat = -1;
        public int UseCustomIP = -1;
        public int ServerGenericCertificateThumbprint = -1;
        public int ServerCertificateThumbprint = -1;
        public int LastControllerCheck = -1;
        public int CertificateCA = -1;
        public int ServerCertificateExpirationDate = -1;

        public ControllerFieldIndexer() { }

        public bool IsInitialized
        {
            // Readiness is judged by IDSystem alone; the other twelve indexes are not checked
            // here.
            get { return IDSystem != -1; }
        }

        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            Name = rows.GetFieldIndex("Name");
            Marking = rows.GetFieldIndex("Marking");
            IPAddress = rows.GetFieldIndex("IPAddress");
            Port = rows.GetFieldIndex("Port");
            LastHeartbeat = rows.GetFieldIndex("LastHeartbeat");

            UseCustomIP = rows.GetFieldIndex("UseCustomIP");
            ServerGenericCertificateThumbprint = rows.GetFieldIndex("ServerGenericCertificateThumbprint");
            ServerCertificateThumbprint = rows.GetFieldIndex("ServerCertificateThumbprint");
            LastControllerCheck = rows.GetFieldIndex("LastControllerCheck");
            CertificateCA = rows.GetFieldIndex("CertificateCA");
            ServerCertificateExpirationDate = rows.GetFieldIndex("ServerCertificateExpirationDate");
        }

        public Controller Read(IDatabaseRows rows)
        {
            using (var vignorer = new ValidationsIgnorer())
            {
                // Initializer assignments run top to bottom after the parameterless constructor,
                // so a setter that depends on another property sees only the values assigned above
                // it. Port is read as a string, not a number. CertificateCA is stored as the raw
                // byte array the row returns.
                return new Controller
                {
                    IDSystem = rows.GetInteger(IDSystem),
                    ID = rows.GetInteger(ID),
                    Name = rows.GetString(Name),
                    Marking = rows.GetString(Marking),
                    IPAddress = rows.GetString(IPAddress),
                    Port = rows.GetString(Port),
                    LastHeartbeat = rows.GetDateTime(LastHeartbeat),
                    UseCustomIP = rows.GetBoolean(UseCustomIP),
                    ServerGenericCertificateThumbprint = rows.GetString(ServerGenericCertificateThumbprint),
                    ServerCertificateThumbprint = rows.GetString(ServerCertificateThumbprint),
                    LastControllerCheck = rows.GetDateTime(LastControllerCheck),
                    CertificateCA = rows.GetBytes(CertificateCA),
                    ServerCertificateExpirationDate = rows.GetDateTime(ServerCertificateExpirationDate)
                };
            }
        }
    }
}
