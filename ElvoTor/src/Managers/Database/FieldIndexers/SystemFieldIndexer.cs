/*
 * Reads system records from database rows in two steps: GenerateFieldIndexes looks up each
 * column's position by name once, and Read then uses those stored positions to fill a SystemData
 * from the rows. The indexes live in public fields that start at -1, and IsInitialized treats that
 * value in ID as meaning not yet looked up. Callers must run GenerateFieldIndexes on the rows
 * before Read, since Read passes the indexes straight to the row getters.
 */
using ElvoTor.DataModel.Validators.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.Systems;
using System;
using System.Text;

namespace ElvoTor.Managers.Database.FieldIndexers
{
	public class SystemFieldIndexer : IDatabaseFieldIndexer
	{
		/// <summary>
		/// -1 marks an index that has not been looked up; only ID and EnableApproverCKey are ever
		/// checked against it.
		/// </summary>
		public int ID = -1;
		public int SystemNumber = -1;
		public int Project = -1;
		public int Version = -1;
        public int Notes = -1;
        public int CustomerName = -1;
        public int CustomerAddress = -1;
        public int CustomerCity = -1;
        public int CustomerZipCode = -1;
        public int CustomerCountry = -1;
        public int CustomerPhone = -1;
        public int CustomerEmail = -1;
        public int EncryptionMode = -1;
        public int Type = -1;
        public int DSTEnabled = -1;
        public int BrandingCode = -1;
        public int EnableApproverCKey = -1;

        #region Methods

        /// <summary>
        /// Only ID is tested; the other indexes are assumed to be set once ID is.
        /// </summary>
        public bool IsInitialized => ID != -1;

		public void GenerateFieldIndexes(IDatabaseRows rows)
		{
			ID = rows.GetFieldIndex("ID");
			SystemNumber = rows.GetFieldIndex("SystemNumber");
			Project = rows.GetFieldIndex("Project");
			Version = rows.GetFieldIndex("Version");
            Notes = rows.GetFieldIndex("Notes");
            CustomerName = rows.GetFieldIndex("CustomerName");
            CustomerAddress = rows.GetFieldIndex("CustomerAddress");
            CustomerCity = rows.GetFieldIndex("CustomerCity");
            CustomerZipCode = rows.GetFieldIndex("CustomerZipCode");
            CustomerCountry = rows.GetFieldIndex("CustomerCountry");
            CustomerPhone = rows.GetFieldIndex("CustomerPhone");
            CustomerEmail = rows.GetFieldIndex("CustomerEmail");
            EncryptionMode = rows.GetFieldIndex("EncryptionMode");
            Type = rows.GetFieldIndex("Type");
            DSTEnabled = rows.GetFieldIndex("DSTEnabled");
            BrandingCode = rows.GetFieldIndex("BrandingCode");
            EnableApproverCKey = rows.GetFieldIndex("EnableApproverCKey");
		}

        public ElvoTor.DataModel.SystemData Read(IDatabaseRows rows)
        {
            // The ValidationsIgnorer scope is disposed when the block exits, either after the
            // return value is built or when a getter throws.
            using (new ValidationsIgnorer())
            {
                var system = new ElvoTor.DataModel.SystemData();

                system.ID = rows.GetInteger(ID);
                system.SystemNumber = rows.GetString(SystemNumber);
                system.Project = rows.GetString(Project);
                system.Version = rows.GetLong(Version);
                system.Notes = rows.GetString(Notes);
                system.CustomerName = rows.GetString(CustomerName);
                system.CustomerAddress = rows.GetString(CustomerAddress);
                system.CustomerCity = rows.GetString(CustomerCity);
                system.CustomerZipCode = rows.GetString(CustomerZipCode);
                system.CustomerCountry = rows.GetString(CustomerCountry);
                system.CustomerPhone = rows.GetString(CustomerPhone);
                system.CustomerEmail = rows.GetString(CustomerEmail);
                // Casting a byte to an enum does not check that a matching member exists, so a
                // stored value with no member passes through as a bare number.
                system.EncryptionMode = (SystemEncryptionMode)rows.GetByte(EncryptionMode);
                system.Type = (SystemType)rows.GetByte(Type);
                system.DSTEnabled = rows.GetBoolean(DSTEnabled);
                system.BrandingCode = rows.GetInteger(BrandingCode);

                // EnableApproverCKey is the one optional column; while its index is -1, the
                // property keeps the SystemData default.
                if (EnableApproverCKey != -1)
                    system.EnableApproverCKey = rows.GetBoolean(EnableApproverCKey);
                return system;
            }
        }

        #endregion
	}
}
