/*
 * Maps a database row to a RemotePD. GenerateFieldIndexes stores the position of every named
 * column and Read fills a new RemotePD from the current row through those positions, so indexes
 * must be generated first from rows with the same columns. Three firmware version columns are
 * combined into one FirmwareVersion, byte columns become RemotePDType and RemotePDStatus, and the
 * certificate columns are copied as byte arrays. The static IP settings are read as a group only
 * when UseStaticIP has an index other than -1.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.RemotePDs;


namespace ElvoTor.Managers.Database.FieldIndexers
{

    /// <summary>
    /// Database field indexer for read: <see cref="RemotePD"/>
    /// </summary>
    public class RemotePDFieldIndexer : IDatabaseFieldIndexer
    {

        /* ----- FIELDS ----- */
        public int IDSystem = -1;
        /// <summary>
        /// Column positions from GenerateFieldIndexes, all -1 until it runs; IsInitialized checks
        /// only IDSystem.
        /// </summary>
        public int ID = -1;
        public int IDExternal = -1;
        public int Name = -1;
        public int Marking = -1;
        public int Type = -1;
        public int CLIQGroup = -1;
        public int CLIQUID = -1;
        public int MACAddress = -1;
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;
        public int Hostname = -1;
        public int LastHeartbeat = -1;
        public int Status = -1;
        public int Version = -1;
        public int WallPDCertificate = -1;
        public int WallPDCertificatePrivate = -1;
        public int WallPDCertificateExpirationDate = -1;
        /// <summary>
        /// UseStaticIP guards the four address fields that follow it when Read runs.
        /// </summary>
        public int UseStaticIP = -1;
        public int IPAddress = -1;
        public int SubnetMask = -1;
        public int Gateway = -1;
        public int DNS = -1;


        /* ----- PROPERTIES ----- */
        public bool IsInitialized => IDSystem != -1;


        /* ----- METHODS ----- */
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            IDExternal = rows.GetFieldIndex("IDExternal");
            Name = rows.GetFieldIndex("Name");
            Marking = rows.GetFieldIndex("Marking");
            Type = rows.GetFieldIndex("Type");
            CLIQGroup = rows.GetFieldIndex("CLIQGroup");
            CLIQUID = rows.GetFieldIndex("CLIQUID");
            MACAddress = rows.GetFieldIndex("MACAddress");
            FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
            Hostname = rows.GetFieldIndex("Hostname");
            LastHeartbeat = rows.GetFieldIndex("LastHeartbeat");
            Status = rows.GetFieldIndex("Status");
            Version = rows.GetFieldIndex("Version");
            WallPDCertificate = rows.GetFieldIndex("WallPDCertificate");
            WallPDCertificatePrivate = rows.GetFieldIndex("WallPDCertificatePrivate");
            WallPDCertificateExpirationDate = rows.GetFieldIndex("WallPDCertificateExpirationDate");
            UseStaticIP = rows.GetFieldIndex("UseStaticIP");
            IPAddress = rows.GetFieldIndex("IPAddress");
            SubnetMask = rows.GetFieldIndex("SubnetMask");
            Gateway = rows.GetFieldIndex("Gateway");
            DNS = rows.GetFieldIndex("DNS");
        }


        /// <summary>
        /// The ValidationsIgnorer is disposed only when Read returns, so it covers every assignment
        /// below.
        /// </summary>
        public RemotePD Read(IDatabaseRows rows)
        {

            // ignore all validations for faster response.
            using var validationsIgnorer = new ValidationsIgnorer();

            // create a new RemotePD
            var item = new RemotePD();

            // set the fields
            item.IDSystem = rows.GetInteger(IDSystem);

            item.ID = rows.GetInteger(ID);

            item.IDExternal = rows.GetString(IDExternal);

            item.Name = rows.GetString(Name);

            item.Marking = rows.GetString(Marking);

            // Type and Status are bytes cast straight to their enums, so a byte with no named
            // member still converts without error.
            item.Type = (RemotePDType)rows.GetByte(Type);

            item.CLIQGroup = rows.GetInteger(CLIQGroup);

            item.CLIQUID = rows.GetInteger(CLIQUID);

            item.MACAddress = rows.GetString(MACAddress);

            // FirmwareVersion is constructed from the three version columns in major, minor, stamp
            // order.
            item.FirmwareVersion = new FirmwareVersion
            (
                rows.GetInteger(FirmwareVersionMajor),
                rows.GetInteger(FirmwareVersionMinor),
                rows.GetInteger(FirmwareVersionStamp)
            );

            item.Hostname = rows.GetString(Hostname);

            // LastHeartbeat and WallPDCertificateExpirationDate are the two date-time columns.
            item.LastHeartbeat = rows.GetDateTime(LastHeartbeat);

            item.Status = (RemotePDStatus)rows.GetByte(Status);

            item.Version = rows.GetInteger(Version);

            // Both certificate columns are assigned as returned, with no null check or
            // ProtectedBytes wrapping.
            item.WallPDCertificate = rows.GetBytes(WallPDCertificate);

            item.WallPDCertificatePrivate = rows.GetBytes(WallPDCertificatePrivate);

            item.WallPDCertificateExpirationDate = rows.GetDateTime(WallPDCertificateExpirationDate);

            // The static IP group is read only when UseStaticIP has an index other than -1;
            // IPAddress, SubnetMask, Gateway and DNS are then read without checks of their own, so
            // they depend on being present whenever UseStaticIP is. Otherwise all five properties
            // keep the values the new RemotePD started with.
            if (UseStaticIP != -1)
            {
                item.UseStaticIP = rows.GetBoolean(UseStaticIP);
                item.IPAddress = rows.GetString(IPAddress);
                item.SubnetMask = rows.GetString(SubnetMask);
                item.Gateway = rows.GetString(Gateway);
                item.DNS = rows.GetString(DNS);
            }

            // return the entity
            return item;

        }

    }
}
