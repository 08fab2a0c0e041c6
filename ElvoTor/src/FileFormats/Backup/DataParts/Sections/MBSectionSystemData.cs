/*
 * Carries one system record through a backup. GetData loads the stored system with the given ID
 * and copies its fields into this section, and SaveData builds a new system record from those
 * fields and writes it through SystemsService. The two enum fields travel as bytes and are cast
 * back on the way in. The backup type in the context and the import string decide which service
 * call SaveData uses, and whether the section's ID is replaced by the ID of the record it creates.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Systems;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionSystemData : MBDataPart
    {
        private int m_ID;
        private string m_SystemNumber;
        private string m_Project;
        private long m_Version;
        private string m_Notes;
        private string m_CustomerName;
        private string m_CustomerAddress;
        private string m_CustomerCity;
        private string m_CustomerZipCode;
        private string m_CustomerCountry;
        private string m_CustomerPhone;
        private string m_CustomerEmail;
        /// <summary>
        /// Holds a SystemEncryptionMode value narrowed to a byte; it is cast back to the enum in
        /// SaveData.
        /// </summary>
        private byte m_EncryptionMode;
        /// <summary>
        /// Holds a SystemType value narrowed to a byte, cast back in SaveData.
        /// </summary>
        private byte m_Type;

        /// <summary>
        /// The constructor does not set this or EnableApproverCKey, so both start as false until
        /// GetData or a setter assigns them.
        /// </summary>
        private bool m_DSTEnabled;
        private int m_BrandingCode;
        private bool m_EnableApproverCKey;

        /// <summary>
        /// Every string starts as "" rather than null, so a section that was never filled still
        /// copies empty text into the record SaveData builds.
        /// </summary>
        public MBSectionSystemData()
        {
            this.ID = 0;
            this.SystemNumber = "";
            this.Project = "";
            this.Version = 0;
            this.Notes = "";
            this.CustomerName = "";
            this.CustomerAddress = "";
            this.CustomerCity = "";
            this.CustomerZipCode = "";
            this.CustomerCountry = "";
            this.CustomerPhone = "";
            this.CustomerEmail = "";
            this.EncryptionMode = 0;
            this.Type = 0;
            this.BrandingCode = 0;
        }

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string SystemNumber
        {
            get { return m_SystemNumber; }
            set { m_SystemNumber = value; }
        }

        public string Project
        {
            get { return m_Project; }
            set { m_Project = value; }
        }

        public long Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }

        public string Notes
        {
            get { return m_Notes; }
            set { m_Notes = value; }
        }

        public string CustomerName
        {
            get { return m_CustomerName; }
            set { m_CustomerName = value; }
        }

        public string CustomerAddress
        {
            get { return m_CustomerAddress; }
            set { m_CustomerAddress = value; }
        }

        public string CustomerCity
        {
            get { return m_CustomerCity; }
            set { m_CustomerCity = value; }
        }

        public string CustomerZipCode
        {
            get { return m_CustomerZipCode; }
            set { m_CustomerZipCode = value; }
        }

        public string CustomerCountry
        {
            get { return m_CustomerCountry; }
            set { m_CustomerCountry = value; }
        }

        public string CustomerPhone
        {
            get { return m_CustomerPhone; }
            set { m_CustomerPhone = value; }
        }

        public string CustomerEmail
        {
            get { return m_CustomerEmail; }
            set { m_CustomerEmail = value; }
        }

        public byte EncryptionMode
        {
            get { return m_EncryptionMode; }
            set { m_EncryptionMode = value; }
        }

        public byte Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public bool DSTEnabled
        {
            get { return m_DSTEnabled; }
            set { m_DSTEnabled = value; }
        }

        public int BrandingCode
        {
            get { return m_BrandingCode; }
            set { m_BrandingCode = value; }
        }

        public bool EnableApproverCKey
        {
            get { return m_EnableApproverCKey; }
            set { m_EnableApproverCKey = value; }
        }

        /// <summary>
        /// The context argument is not read here; all values come from the one system record
        /// fetched by idSystem.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ElvoTor.DataModel.SystemData system = SystemsTransceiver.GetSystemByID(idSystem);

            this.ID = system.ID;
            this.SystemNumber = system.SystemNumber;
            this.Project = system.Project;
            this.Version = system.Version;
            this.Notes = system.Notes;
            this.CustomerName = system.CustomerName;
            this.CustomerAddress = system.CustomerAddress;
            this.CustomerCity = system.CustomerCity;
            this.CustomerZipCode = system.CustomerZipCode;
            this.CustomerCountry = system.CustomerCountry;
            this.CustomerPhone = system.CustomerPhone;
            this.CustomerEmail = system.CustomerEmail;
            // The byte casts keep only values from 0 to 255, so an enum value outside that range
            // would not come back unchanged through SaveData.
            this.EncryptionMode = (byte)system.EncryptionMode;
            this.Type = (byte)system.Type;
            this.DSTEnabled = system.DSTEnabled;
            this.BrandingCode = system.BrandingCode;
            this.EnableApproverCKey = system.EnableApproverCKey;
        }

        /// <summary>
        /// Copies every field into a fresh SystemData and then writes it with one of two service
        /// calls, or with none when no branch below matches.
        /// </summary>
        public void SaveData(MBContext context, string mksToImport)
        {
            ElvoTor.DataModel.SystemData system = new ElvoTor.DataModel.SystemData();
            system.SystemNumber = this.SystemNumber;
            system.Project = this.Project;
            system.Version = this.Version;
            system.Notes = this.Notes;
            system.CustomerName = this.CustomerName;
            system.CustomerAddress = this.CustomerAddress;
            system.CustomerCity = this.CustomerCity;
            system.CustomerZipCode = this.CustomerZipCode;
            system.CustomerCountry = this.CustomerCountry;
            system.CustomerPhone = this.CustomerPhone;
            system.CustomerEmail = this.CustomerEmail;
            system.EncryptionMode = (ElvoTor.Types.Systems.SystemEncryptionMode)this.EncryptionMode;
            system.Type = (SystemType)this.Type;

            // ID is copied so the Full branch can pass the backed-up ID to CreateSystemExtended;
            // the first branch replaces it with the ID on the returned record.
            system.ID = this.ID;
            system.DSTEnabled = this.DSTEnabled;
            system.BrandingCode = this.BrandingCode;
            system.EnableApproverCKey = EnableApproverCKey;

            // A System backup, or any backup with a non-empty mksToImport, uses CreateSystem. A
            // Full backup with mksToImport "" uses CreateSystemExtended and keeps the backed-up
            // ID. For example, a Full backup with mksToImport "" and ID 12 leaves this.ID at 12,
            // while a System backup refreshes it. Any other backup type with mksToImport "" writes
            // nothing.
            if (context.BackupType == Types.ManagerBackupType.System || mksToImport != "")
            {
                system = SystemsService.CreateSystem(system);
                // Stores the ID of the newly created record in the section, so whatever reads this
                // section afterwards sees that ID and not the backed-up one.
                this.ID = system.ID;
            }
            else if (context.BackupType == Types.ManagerBackupType.Full)
                SystemsService.CreateSystemExtended(system);
        }
    }
}
