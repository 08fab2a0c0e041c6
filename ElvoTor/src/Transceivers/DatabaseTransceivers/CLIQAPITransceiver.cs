using System;
using System.Collections.Generic;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Security;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
	/// <summary>
	///  AES Software transceiver 
	/// </summary>
	public class CLIQAPITransceiver : TransceiverBase, ICLIQAPITransceiver
	{
        /// <summary>
        /// Cached indexers are reused by the single-record and by-FCode reads, while the list reads
        /// by system create their own.
        /// </summary>
        private CLIQAPISystemKeyFieldIndexer _SystemKeyFieldIndexer = new CLIQAPISystemKeyFieldIndexer();
        private CLIQAPIGroupFieldIndexer _GroupFieldIndexer = new CLIQAPIGroupFieldIndexer();
        private CLIQAPIRandomModifierFieldIndexer _RandomModFieldIndexer = new CLIQAPIRandomModifierFieldIndexer();

        /// <summary>
        /// Default constructor
        /// </summary>
        public CLIQAPITransceiver()
			: base()
		{
		}
		#region Software

		/// <summary>
		/// Returns the Software Information from database.
		/// In case the record doesn't exist NULL is returned.
		/// </summary>
		/// <param name="idSystem"></param>
		/// <returns></returns>
        public CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem)
        {
            // Initialize
            CLIQAPISoftwareInformation info = new CLIQAPISoftwareInformation();

            // Every failure, including a null result from the query layer, comes out as
            // DatabaseManagerBaseException with the original as inner exception.
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSoftware.GetSoftware);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery();

                    // Return NULL if no records were found/returned
                    if (rows.CountRows() == 0)
                        return null;

                    // Set the return values
                    info.IDSystem = rows.GetInteger(0);
                    // The company and FCode are stored as bytes and cast straight back to their
                    // enums, so the stored values must match the enum values.
                    info.AACompany = (CLIQAPIAACompany)rows.GetByte(1);
                    info.SwFCode = (CLIQAPIFCode)rows.GetByte(2);
                    info.KPWD = new ProtectedBytes(rows.GetBytes(3));
                    return info;
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Software information retrieval failed!", e);
            }
        }

		/// <summary>
		/// Create a Software Information database record
		/// </summary>
		/// <param name="idSystem"></param>
		/// <param name="aaCompany"></param>
		/// <param name="softwareFCode"></param>
		/// <param name="kpwdData"></param>
        public void CreateSoftwareInformation(int idSystem, CLIQAPIAACompany aaCompany, CLIQAPIFCode softwareFCode, ProtectedBytes kpwdData)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSoftware.CreateSoftware);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdRAACompany = cmd.AddParameter("RAACompany", DatabaseParameterFieldType.Byte, (byte)aaCompany);
                    // The FCode is cast to byte but declared as Integer, unlike the group and key
                    // FCode parameters.
                    IDatabaseCommand cmdSwFCode = cmd.AddParameter("SwFCode", DatabaseParameterFieldType.Integer, (byte)softwareFCode);
                    // The KPWD parameter has a fixed size of 120 bytes.
                    IDatabaseCommand cmdKPWD = cmd.AddParameter("KPWD", DatabaseParameterFieldType.ByteArray, 120, kpwdData.GetData());

                    // Execute the command
                    int nonQueryResult = cmd.Execute();

                    // Check if the command executed successfully
                    if (nonQueryResult != 1)
                        throw new DatabaseManagerBaseException("AES Software creation failed!", null);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Software creation failed!", e);
            }
        }

		/// <summary>
		/// Deletes the Software Information record from database.
		/// </summary>
		/// <param name="idSystem"></param>
        public void DeleteSoftwareBySystem(int idSystem)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSoftware.DeleteSoftwareBySystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the command
                    int nonQueryResult = cmd.Execute();
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Software deletion failed!", e);
            }
        }

		/// <summary>
		/// Gets the KPWD data from database.
		/// </summary>
		/// <param name="idSystem"></param>
		/// <returns></returns>
         public ProtectedBytes GetKPWDData(int idSystem)
         {
             try
             {
                 // Generate a database connection
                 using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                 {
                     // Create the command and its parameters
                     IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSoftware.GetKPWD);
                     IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                     // Execute the query
                     IDatabaseRows rows = cmd.ExecuteQuery();

                     // Return NULL if no records were found/returned
                     if (rows.CountRows() == 0)
                         return null;

                     // Get the return values
                     return new ProtectedBytes(rows.GetBytes(0));
                 }
             }
             catch (Exception e)
             {
                 throw new DatabaseManagerBaseException("AES Software KPWD retrieval failed!", e);
             }
         }
        #endregion

		#region Systems

		/// <summary>
		/// Gets the System Information from database.
		/// In case the record doesn't exist NULL is returned.
		/// </summary>
		/// <param name="idSystem"></param>
		/// <returns></returns>
        public CLIQAPISystemInformation GetSystemInformation(int idSystem)
        {
            // Initialize
            CLIQAPISystemInformation info = new CLIQAPISystemInformation();

            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystems.GetSystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery();

                    // Return NULL if no records were found/returned
                    if (rows.CountRows() == 0)
                        return null;

                    // Set the return values
                    info.IDSystem = rows.GetInteger(0);
                    info.AACompany = (CLIQAPIAACompany)rows.GetByte(1);
                    info.MKS = rows.GetString(2);
                    // The system type is read as an integer, unlike the byte-sized company value.
                    info.SystemType = (CLIQAPISystemType)rows.GetInteger(3);
                    info.Kdm = new ProtectedBytes(rows.GetBytes(4));
                    info.Kdes = new ProtectedBytes(rows.GetBytes(5));

                    // The common update key column can be empty, so KCommonUpdateKey stays unset
                    // when the column returns null.
                    byte[] byteArray = rows.GetBytes(6);
                    if (byteArray != null)
                    {
                        info.KCommonUpdateKey = new ProtectedBytes(byteArray);
                    }
                    return info;
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System information retrieval failed!", e);
            }
        }

		/// <summary>
		/// Create a System Information database record
		/// </summary>
		/// <param name="idSystem"></param>
		/// <param name="aaCompany"></param>
		/// <param name="mks"></param>
		/// <param name="systemType"></param>
		/// <param name="kdm"></param>
		/// <param name="kdes"></param>
		/// <param name="kCommonUpdateKey"></param>
        public void CreateSystemInformation(int idSystem, CLIQAPIAACompany aaCompany, string mks, CLIQAPISystemType systemType, ProtectedBytes kdm, ProtectedBytes kdes, ProtectedBytes kCommonUpdateKey)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystems.CreateSystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdRAACompany = cmd.AddParameter("RAACompany", DatabaseParameterFieldType.Byte, (byte)aaCompany);
                    // MKS is sent as a string of size 15, the same size used by GetIDSystemByMKS.
                    IDatabaseCommand cmdMKS = cmd.AddParameter("MKS", DatabaseParameterFieldType.String, CLIQAPIMKSUtils.MKSLength, mks);
                    IDatabaseCommand cmdSystemType = cmd.AddParameter("SystemType", DatabaseParameterFieldType.Integer, systemType);
                    IDatabaseCommand cmdKdm = cmd.AddParameter("Kdm", DatabaseParameterFieldType.ByteArray, kdm.GetData());
                    IDatabaseCommand cmdKdes = cmd.AddParameter("Kdes", DatabaseParameterFieldType.ByteArray, kdes.GetData());
                    // A null common update key is stored as an empty byte array, not left out, so
                    // the procedure always gets this parameter.
                    if (kCommonUpdateKey != null)
                    {
                        IDatabaseCommand cmdKCommonUpdateKey = cmd.AddParameter("KCommonUpdateKey", DatabaseParameterFieldType.ByteArray, kCommonUpdateKey.GetData());
                    }
                    else
                    {
                        IDatabaseCommand cmdKCommonUpdateKey = cmd.AddParameter("KCommonUpdateKey", DatabaseParameterFieldType.ByteArray, new Byte[0]);
                    }

                    // Execute the command
                    int nonQueryResult = cmd.Execute();

                    // Check if the command executed successfully
                    if (nonQueryResult != 1)
                        throw new DatabaseManagerBaseException("AES System Information creation failed!", null);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System creation failed!", e);
            }
        }

        /// <summary>
        /// Updates the record in [aesSystems].[AES_Systems].
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="kCommonUpdateKey"></param>
        public void UpdateSystemInformation(int idSystem, ProtectedBytes kCommonUpdateKey)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystems.UpdateSystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // kCommonUpdateKey must not be null here; unlike CreateSystemInformation there
                    // is no empty-array fallback.
                    IDatabaseCommand cmdKCommonUpdateKey = cmd.AddParameter("KCommonUpdateKey", DatabaseParameterFieldType.ByteArray, kCommonUpdateKey.GetData());
                                        
                    // Execute the command
                    int nonQueryResult = cmd.Execute();

                    // Check if the command executed successfully
                    if (nonQueryResult != 1)
                        throw new DatabaseManagerBaseException("AES System Information update failed!", null);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System information update failed!", e);
            }
        }


        /// <summary>
        /// Deletes the System Information record from database.
        /// </summary>
        /// <param name="idSystem"></param>
        public void DeleteSystem(int idSystem)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystems.DeleteSystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the command
                    int nonQueryResult = cmd.Execute();
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System deletion failed!", e);
            }
        }


		/// <summary>
		/// Gets the first system matching the MKS from database.
		/// </summary>
		/// <param name="mks"></param>
		/// <returns></returns>
		public int GetIDSystemByMKS(string mks)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystems.GetIDSystemByMKS);
					IDatabaseCommand cmdMKS = cmd.AddParameter("MKS", DatabaseParameterFieldType.String, CLIQAPIMKSUtils.MKSLength, mks);

					// Execute the query
					IDatabaseRows rows = cmd.ExecuteQuery();

					// Return -1 if no records were found/returned
					if (rows.CountRows() == 0)
						return -1;

					// Get the return values
					return rows.GetInteger(0);
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES Systems RIDSystem from MKS retrieval failed!", e);
			}
		}

		/// <summary>
		/// Disables the unique index IX_AESSystems_MKS
		/// </summary>
		public void DisableAESSystemsMKSIndex()
		{
			DatabaseManager.DisableIndex("IX_AESSystems_MKS", "[aesSystems].[AES_Systems]");
		}

		/// <summary>
		/// Enables the unique index IX_AESSystems_MKS
		/// </summary>
		public void EnableAESSystemsMKSIndex()
		{
			DatabaseManager.EnableIndex("IX_AESSystems_MKS", "[aesSystems].[AES_Systems]");
		}
		#endregion

		#region Groups

        /// <summary>
        /// Gets the list with groups from database.
        /// </summary>
        /// <param name="idSystem"></param>
        /// <returns></returns>
        public List<CLIQAPIGroupInformation> GetGroupsBySystem(int idSystem)
        {
            // Initialize
            List<CLIQAPIGroupInformation> list = new List<CLIQAPIGroupInformation>();
            CLIQAPIGroupFieldIndexer indexer = new CLIQAPIGroupFieldIndexer();

            // The first row is read before NextRow is called, so the loop relies on the query
            // leaving the cursor on the first row.
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESGroups.GetGroupsBySystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(indexer);

                    if (rows.CountRows() == 0)
                        return list;

                    // Each pass reads the current row and then moves on; the loop ends when
                    // NextRow reports no further row.
                    do
                    {
                        // Get the record's information
                        CLIQAPIGroupInformation info = indexer.Read(rows);

                        // Add the information to the list
                        list.Add(info);
                    } while (rows.NextRow());
                }
                return list;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Groups retrieval failed!", e);
            }
        }

        /// <summary>
        /// Create a Group database record
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="fCode"></param>
        /// <param name="group"></param>
        /// <param name="sid"></param>
        /// <param name="kgr"></param>
        public void CreateGroup(int idSystem, CLIQAPIFCode fCode, int group, ProtectedBytes sid, ProtectedBytes kgr)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESGroups.CreateGroup);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdGroupFCode = cmd.AddParameter("GroupFCode", DatabaseParameterFieldType.Byte, (byte)fCode);
                    IDatabaseCommand cmdGroupNumber = cmd.AddParameter("GroupNumber", DatabaseParameterFieldType.Integer, group);
                    IDatabaseCommand cmdGroupSID = cmd.AddParameter("GroupSID", DatabaseParameterFieldType.ByteArray, sid.GetData());

                    // GroupKGr is only sent when a group key is given; the other parameters are
                    // always required.
                    if (kgr != null)
                    {
                        IDatabaseCommand cmdGroupKGr = cmd.AddParameter("GroupKGr", DatabaseParameterFieldType.ByteArray, kgr.GetData());
                    }
                    
                    // Execute the command
                    int nonQueryResult = cmd.Execute();

                    // Check if the command executed successfully
                    if (nonQueryResult != 1)
                        throw new DatabaseManagerBaseException("AES Group creation failed!", null);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Group creation already exists!", e);
            }
        }


        /// <summary>
		/// Deletes the Groups by system id
		/// </summary>
		/// <param name="idSystem"></param>
		public void DeleteGroupsBySystem(int idSystem)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESGroups.DeleteGroupsBySystem);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

					// Execute the command
					int nonQueryResult = cmd.Execute();
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES Group deletion failed!", e);
			}
		}

        /// <summary>
		/// Gets a Group's information from database.
		/// In case the record doesn't exist NULL is returned.
		/// </summary>
		/// <param name="idSystem"></param>
		/// <param name="fCode"></param>
		/// <param name="group"></param>
		/// <returns></returns>
        public CLIQAPIGroupInformation GetGroup(int idSystem, CLIQAPIFCode fCode, int group)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESGroups.GetGroup);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdGroupFCode = cmd.AddParameter("GroupFCode", DatabaseParameterFieldType.Byte, fCode);
                    IDatabaseCommand cmdGroupNumber = cmd.AddParameter("GroupNumber", DatabaseParameterFieldType.Integer, group);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(_GroupFieldIndexer);

                    // Return NULL if no records were found/returned
                    if (rows.CountRows() == 0)
                        return null;

                    // Return the record
                    return _GroupFieldIndexer.Read(rows);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Group information retrieval failed!", e);
            }
        }

        /// <summary>
        /// Gets all the groups from database
        /// </summary>
        /// <param name="idSystem"></param>
        /// <param name="fCode"></param>
        /// <returns></returns>
        public List<CLIQAPIGroupInformation> GetGroupsByFCode(int idSystem, CLIQAPIFCode fCode)
        {
            // Initialize
            List<CLIQAPIGroupInformation> list = new List<CLIQAPIGroupInformation>();

            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESGroups.GetGroupsByFCode);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdGroupFCode = cmd.AddParameter("GroupFCode", DatabaseParameterFieldType.Byte, fCode);                    

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(_GroupFieldIndexer);

                    if (rows.CountRows() == 0)
                        return list;

                    do
                    {
                        // Get the record's information
                        CLIQAPIGroupInformation info = _GroupFieldIndexer.Read(rows);

                        // Add the information to the list
                        list.Add(info);
                    } while (rows.NextRow());
                }
                return list;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Groups retrieval failed!", e);
            }
        }

        #endregion

		#region System Keys

		/// <summary>
		/// Gets the System Keys from database.
		/// </summary>
		/// <param name="idSystem"></param>
		/// <returns></returns>
        public List<CLIQAPISystemKeyInformationExtended> GetSystemKeysBySystem(int idSystem)
        {
            CLIQAPISystemKeyExtendedFieldIndexer indexer = new CLIQAPISystemKeyExtendedFieldIndexer();
      
            try
            {
                List<CLIQAPISystemKeyInformationExtended> list = new List<CLIQAPISystemKeyInformationExtended>();

                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.GetSystemKeysBySystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(indexer);

                    if (rows.CountRows() == 0)
                        return list;

                    do
                    {
                        // Get the record's information
                        CLIQAPISystemKeyInformationExtended info = indexer.Read(rows);

                        // Add the information to the list
                        list.Add(info);
                    } while (rows.NextRow());
                }
                return list;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System Keys retrieval failed!", e);
            }
        }

		/// <summary>
		/// Create a System Key database record
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <param name="fCode"></param>
		/// <param name="group"></param>
		/// <param name="uid"></param>
		/// <param name="status"></param>
		/// <param name="kswid"></param>
		/// <param name="kswidpwd"></param>
		/// <param name="pin"></param>
		/// <param name="puk"></param>
		/// <param name="v2hmac"></param>
        public void CreateSystemKey(int idSystem, int idSystemKey, CLIQAPIFCode fCode, int group, int uid, CLIQAPISystemKeyStatus status, ProtectedBytes kswid,
            ProtectedBytes kswidpwd, ProtectedBytes pin, ProtectedBytes puk, ProtectedBytes kUpdate, ProtectedBytes kV2HmacKey)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.CreateSystemKey);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdRSystemKey = cmd.AddParameter("RSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
                    IDatabaseCommand cmdKeyFCode = cmd.AddParameter("KeyFCode", DatabaseParameterFieldType.Byte, (byte)fCode);
                    IDatabaseCommand cmdKeyGroup = cmd.AddParameter("KeyGroup", DatabaseParameterFieldType.Integer, group);
                    IDatabaseCommand cmdKeyUID = cmd.AddParameter("KeyUID", DatabaseParameterFieldType.Integer, uid);
                    IDatabaseCommand cmdKeyStatus = cmd.AddParameter("KeyStatus", DatabaseParameterFieldType.Byte, status);
                   
                    // KSWID, PIN, PUK and KUpdate are added only when they are given, so a null
                    // leaves the parameter to the stored procedure's own handling.
                    if(kswid != null)
                    {
                        IDatabaseCommand cmdKeyKSWID = cmd.AddParameter("KeyKSWID", DatabaseParameterFieldType.ByteArray, kswid.GetData());
                    }

                    // KSWIDPWD is always sent: a null becomes an empty byte array rather than a
                    // missing parameter.
                    if (kswidpwd != null) 
                    { 
                        IDatabaseCommand cmdKeyKSWIDPWD = cmd.AddParameter("KeyKSWIDPWD", DatabaseParameterFieldType.ByteArray, kswidpwd.GetData()); 
                    } 
                    else 
                    { 
                        IDatabaseCommand cmdKeyKSWIDPWD = cmd.AddParameter("KeyKSWIDPWD", DatabaseParameterFieldType.ByteArray, new Byte[0]); 
                    }

		            if (pin != null)
		            {
                        IDatabaseCommand cmdKeyPIN = cmd.AddParameter("KeyPIN", DatabaseParameterFieldType.ByteArray, pin.GetData());
		            }

		            if (puk != null)
		            {
                        IDatabaseCommand cmdKeyPUK = cmd.AddParameter("KeyPUK", DatabaseParameterFieldType.ByteArray, puk.GetData());
		            }

                    if (kUpdate != null)
                    {
                        IDatabaseCommand cmdKeyKUpdate = cmd.AddParameter("KeyKUpdate", DatabaseParameterFieldType.ByteArray, kUpdate.GetData());
                    }

                    // The key version follows from the HMAC key alone: with kV2HmacKey the record
                    // is stored as version 2, without it as version 1 with a null HMAC value.
                    // Callers cannot set the version any other way.
                    if (kV2HmacKey != null)
                    {
                        IDatabaseCommand cmdKeyVersion = cmd.AddParameter("KeyVersion", DatabaseParameterFieldType.Integer, 2);
                        IDatabaseCommand cmdKeyV2HmacKey = cmd.AddParameter("KeyV2HmacKey", DatabaseParameterFieldType.ByteArray, kV2HmacKey.GetData());
                    }
                    else
                    {
                        IDatabaseCommand cmdKeyVersion = cmd.AddParameter("KeyVersion", DatabaseParameterFieldType.Integer, 1);
                        // The cast to object picks the overload that takes a value and sends an
                        // explicit null, rather than leaving the parameter out.
                        IDatabaseCommand cmdKeyV2HmacKey = cmd.AddParameter("KeyV2HmacKey", DatabaseParameterFieldType.ByteArray, null);
                    }

                    // Execute the command
                    int nonQueryResult = cmd.Execute();

                    // Check if the command executed successfully
                    if (nonQueryResult != 1)
                        throw new DatabaseManagerBaseException("AES System Key creation failed!", null);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System Key creation failed!", e);
            }
        }

		/// <summary>
		/// Deletes the System Keys by system id
		/// </summary>
		/// <param name="idSystem"></param>
		public void DeleteSystemKeysBySystem(int idSystem)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.DeleteSystemKeysBySystem);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

					// Execute the command
					int nonQueryResult = cmd.Execute();
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES System Key deletion failed!", e);
			}
		}

		/// <summary>
		/// Gets the System Key's KSWIDPWD from database.
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <param name="fCode"></param>
		/// <param name="group"></param>
		/// <param name="uid"></param>
        public ProtectedBytes GetSystemKeyKSWIDPWD(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.GetKSWIDPWD);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdKeyFCode = cmd.AddParameter("KeyFCode", DatabaseParameterFieldType.Byte, fCode);
                    IDatabaseCommand cmdKeyGroup = cmd.AddParameter("KeyGroup", DatabaseParameterFieldType.Integer, group);
                    IDatabaseCommand cmdKeyUID = cmd.AddParameter("KeyUID", DatabaseParameterFieldType.Integer, uid);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery();

                    // Return NULL if no records were found/returned
                    if (rows.CountRows() == 0)
                        return null;
                    
                    // Get the return values
                    return new ProtectedBytes(rows.GetBytes(0));
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System Key KSWIDPWD retrieval failed!", e);
            }
        }

		/// <summary>
		/// Gets the System Key information from database
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <param name="group"></param>
		/// <param name="uid"></param>
		/// <returns></returns>
		public CLIQAPISystemKeyInformation GetSystemKey(int idSystem, int group, int uid)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.GetSystemKeyByGRUID);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
					IDatabaseCommand cmdKeyFCode = cmd.AddParameter("KeyFCode", DatabaseParameterFieldType.Byte, CLIQAPIFCode.Level3CKey);
					IDatabaseCommand cmdKeyGroup = cmd.AddParameter("KeyGroup", DatabaseParameterFieldType.Integer, group);
					IDatabaseCommand cmdKeyUID = cmd.AddParameter("KeyUID", DatabaseParameterFieldType.Integer, uid);

					// Execute the query
					IDatabaseRows rows = cmd.ExecuteQuery(_SystemKeyFieldIndexer);

					// Return NULL if no records were found/returned
					if (rows.CountRows() == 0)
						return null;

					// Get the return values
					return _SystemKeyFieldIndexer.Read(rows); 
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES System Key information retrieval failed!", e);
			}
		}

		/// <summary>
		/// Gets the System Key's for the specific RIDSystem and Key Group/UID combination. A join is performed
		/// to get the extra values of the specific FCode.
		/// </summary>
		/// <param name="idSystem"></param>
		/// <param name="group"></param>
		/// <param name="uid"></param>
		/// <returns></returns>
        public CLIQAPISystemKeyInformationExtended GetSystemKeyExtended(int idSystem, int group, int uid)
        {
            // Initialize
            CLIQAPISystemKeyExtendedFieldIndexer indexer = new CLIQAPISystemKeyExtendedFieldIndexer();

            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.GetSystemKeyByGRUID);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdKeyFCode = cmd.AddParameter("KeyFCode", DatabaseParameterFieldType.Byte, CLIQAPIFCode.Level3CKey);
                    IDatabaseCommand cmdKeyGroup = cmd.AddParameter("KeyGroup", DatabaseParameterFieldType.Integer, group);
                    IDatabaseCommand cmdKeyUID = cmd.AddParameter("KeyUID", DatabaseParameterFieldType.Integer, uid);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(indexer);

                    // Return NULL if no records were found/returned
                    if (rows.CountRows() == 0)
                        return null;
  
                    // Get the return values
                    return indexer.Read(rows);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES System Key (extended) information retrieval failed!", e);
            }
        }

		/// <summary>
		/// Disables the System Key with the specified values
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <PARAM name="RSystemKey"></PARAM>
		public void DisableSystemKey(int idSystem, int idSystemKey)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.SetSystemKeyState);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
					IDatabaseCommand cmdRSystemKey = cmd.AddParameter("RSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
					// Status 0 is the value written to mark the key disabled; the row stays in the
					// table.
					IDatabaseCommand cmdKeyStatus = cmd.AddParameter("KeyStatus", DatabaseParameterFieldType.Byte, 0);

					// Execute the command
					int nonQueryResult = cmd.Execute();
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES System Key state update", e);
			}
		}

		/// <summary>
		/// Replaces the System Key with the specified values
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <PARAM name="RSystemKey"></PARAM>
		public void ReplaceMasterCKey(int idSystem, int idSystemKey)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.ReplaceSystemKey);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
					IDatabaseCommand cmdRSystemKey = cmd.AddParameter("RSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
					// Replacing the key writes an empty KSWIDPWD for it.
					IDatabaseCommand cmdKeyKSWIDPWD = cmd.AddParameter("KeyKSWIDPWD", DatabaseParameterFieldType.ByteArray, new Byte[0]);

					// Execute the command
					int nonQueryResult = cmd.Execute();
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES System Key state update", e);
			}
		}
        #endregion

		#region AdaptiveS RemoteProgramming

		/// <summary>
		/// Gets the Remote Programming Data (PD) from database
		/// Gets the System Key's for the specific RIDSystem and Key Group/UID combination. A join is performed
		/// to get the extra values of the specific FCode.
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <param name="fCode"></param>
		/// <param name="group"></param>
		/// <param name="uid"></param>
        public CLIQAPISystemKeyInformationExtended GetRemotePD(int idSystem, CLIQAPIFCode fCode, int group, int uid)
        {
            // Initialize
            CLIQAPISystemKeyExtendedFieldIndexer indexer = new CLIQAPISystemKeyExtendedFieldIndexer();

            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.GetSystemKeyByGRUID);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdKeyFCode = cmd.AddParameter("KeyFCode", DatabaseParameterFieldType.Byte, fCode);
                    IDatabaseCommand cmdKeyGroup = cmd.AddParameter("KeyGroup", DatabaseParameterFieldType.Integer, group);
                    IDatabaseCommand cmdKeyUID = cmd.AddParameter("KeyUID", DatabaseParameterFieldType.Integer, uid);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(indexer);

                    // Return NULL if no records were found/returned
                    if (rows.CountRows() == 0)
                        return null;

                    // Get the return values
                    return indexer.Read(rows);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("Remote programming data retrieval (PD) failed!", e);
            }
        }
      #endregion

		#region Adaptive Random Modifiers

		/// <summary>
		/// Gets the list with all random modifiers for a certain system
		/// </summary>
		/// <param name="idSystem"></param>
		/// <returns></returns>
        public List<CLIQAPIRandomModifierInformation> GetRandomModifiersBySystem(int idSystem)
        {
            // Initialize
            List<CLIQAPIRandomModifierInformation> list = new List<CLIQAPIRandomModifierInformation>();

            CLIQAPIRandomModifierFieldIndexer indexer = new CLIQAPIRandomModifierFieldIndexer();

            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESRandomModifiers.GetRandomModifiersBySystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(indexer);

                    if (rows.CountRows() == 0)
                        return list;

                    do
                    {
                        // Get the record's information
                        CLIQAPIRandomModifierInformation info = indexer.Read(rows);

                        // Add the information to the list
                        list.Add(info);
                    } while (rows.NextRow());
                }
                return list;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Random modifiers retrieval failed!", e);
            }
        }

		/// <summary>
		/// Create a Random Modifier database record
		/// </summary>
		/// <param name="idSystem"></param>
		/// <param name="idFile"></param>
		/// <param name="keyModifier"></param>
		/// <param name="mac"></param>
        public void CreateRandomModifier(int idSystem, int idFile, ProtectedBytes keyModifier, ProtectedBytes mac)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESRandomModifiers.CreateRandomModifier);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // RIDFile is declared as Byte, so idFile is meant to fit in one byte.
                    IDatabaseCommand cmdRIDFile = cmd.AddParameter("RIDFile", DatabaseParameterFieldType.Byte, idFile);
                    IDatabaseCommand cmdKeyRM = cmd.AddParameter("KeyRM", DatabaseParameterFieldType.ByteArray, keyModifier.GetData());
                    IDatabaseCommand cmdMAC = cmd.AddParameter("MAC", DatabaseParameterFieldType.ByteArray, mac.GetData());
                    
                    // Execute the command
                    int nonQueryResult = cmd.Execute();

                    // Check if the command executed successfully
                    if (nonQueryResult != 1)
                        throw new DatabaseManagerBaseException("AES Random Modifier creation failed!", null);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Random Modifier creation failed!", e);
            }
        }

		/// <summary>
		/// Deletes the Random Modifiers by system id
		/// </summary>
		/// <param name="idSystem"></param>
		public void DeleteRandomModifiersBySystem(int idSystem)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESRandomModifiers.DeleteRandomModifiersBySystem);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

					// Execute the command
					int nonQueryResult = cmd.Execute();
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES Random Modifiers deletion failed!", e);
			}
		}

		/// <summary>
		/// Gets the specific Random Modifier
		/// </summary>
		/// <param name="idSystem"></param>
		/// <param name="idFile"></param>
		/// <returns></returns>
        public CLIQAPIRandomModifierInformation GetRandomModifier(int idSystem, int idFile)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESRandomModifiers.GetRandomModifier);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdRIDFile = cmd.AddParameter("RIDFile", DatabaseParameterFieldType.Byte, idFile);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(_RandomModFieldIndexer);

                    // Return NULL if not exactly one record was returned
                    if (rows.CountRows() != 1)
                        return null;

                    // Return the record
                    return _RandomModFieldIndexer.Read(rows);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Random modifier information retrieval failed!", e);
            }
        }

        #endregion

		#region Adaptive Crypto Keys

		/// <summary>
		/// Returns a list with all crypto keys information objects for a specific System.
		/// </summary>
		/// <param name="idSystem"></param>
		/// <returns></returns>
        public List<CLIQAPICryptoKeyInformation> GetCryptoKeysBySystem(int idSystem)
        {
            // Initialize
            List<CLIQAPICryptoKeyInformation> list = new List<CLIQAPICryptoKeyInformation>();
            // A fresh indexer is used for each call, so concurrent list reads do not share state.
            CLIQAPICryptoKeyFieldIndexer indexer = new CLIQAPICryptoKeyFieldIndexer();

            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESCryptoKeys.GetCryptoKeysBySystem);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery(indexer);

                    if (rows.CountRows() == 0)
                        return list;

                    do
                    {
                        // Get the record's information
                        CLIQAPICryptoKeyInformation info = indexer.Read(rows);

                        // Add the information to the list
                        list.Add(info);
                    } while (rows.NextRow());
                }
                return list;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Crypto keys retrieval failed!", e);
            }
        }

		/// <summary>
		/// Create a Crypto Key database record
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <param name="RIDFile"></param>
		/// <param name="cryptoKey"></param>
        public void CreateCryptoKey(int idSystem, int idFile, int idSystemKey, ProtectedBytes cryptoKey)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESCryptoKeys.CreateCryptoKey);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseCommand cmdRIDFile = cmd.AddParameter("RIDFile", DatabaseParameterFieldType.Byte, idFile);
                    // RSystemKey is declared as Integer, as in CreateSystemKey and
                    // DeleteCryptoKeysBySystemKey.
                    IDatabaseCommand cmdRSystemKey = cmd.AddParameter("RSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
                    IDatabaseCommand cmdKeyData = cmd.AddParameter("KeyData", DatabaseParameterFieldType.ByteArray, cryptoKey.GetData());

                    // Execute the command
                    int nonQueryResult = cmd.Execute();

                    // Check if the command executed successfully
                    if (nonQueryResult != 1)
                        throw new DatabaseManagerBaseException("AES Crypto Key creation failed!", null);
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Crypto Key creation failed!", e);
            }
        }

		/// <summary>
		/// Deletes the Crypto Keys by system id
		/// </summary>
		/// <param name="idSystem"></param>
		public void DeleteCryptoKeysBySystem(int idSystem)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESCryptoKeys.DeleteCryptoKeysBySystem);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);

					// Execute the command
					int nonQueryResult = cmd.Execute();
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES Crypto Keys deletion failed!", e);
			}
		}

		/// <summary>
		/// Deletes the Crypto Keys by system and key ids
		/// </summary>
		/// <param name="idSystem"></param>
		/// <param name="idSystemKey"></param>
		public void DeleteCryptoKeysBySystemKey(int idSystem,int idSystemKey)
		{
			try
			{
				// Generate a database connection
				using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
				{
					// Create the command and its parameters
					IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESSystemKeys.DeleteCryptoKeysBySystemKey);
					IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
					IDatabaseCommand cmdRSystemKey = cmd.AddParameter("RSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);

					// Execute the command
					int nonQueryResult = cmd.Execute();
				}
			}
			catch (Exception e)
			{
				throw new DatabaseManagerBaseException("AES Crypto Keys deletion failed!", e);
			}
		}

		/// <summary>
		/// Gets the specific Crypto Key
		/// </summary>
		/// <param name="RIDSystem"></param>
		/// <param name="RIDFile"></param>
		/// <returns></returns>
        public ProtectedBytes GetCryptoKey(int idSystem, int idSystemKey, int idFile)
        {
            try
            {
                // Generate a database connection
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Create the command and its parameters
                    IDatabaseCommand cmd = connection.CreateCommand(StoredProcedureNames.CLIQAPI.AESCryptoKeys.GetCryptoKey);
                    IDatabaseCommand cmdRIDSystem = cmd.AddParameter("RIDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // Here RIDFile is Integer, unlike the Byte type
                    // used in CreateCryptoKey.
                    IDatabaseCommand cmdRSystemKey = cmd.AddParameter("RSystemKey", DatabaseParameterFieldType.Integer, idSystemKey);
                    IDatabaseCommand cmdRIDFile = cmd.AddParameter("RIDFile", DatabaseParameterFieldType.Integer, idFile);

                    // Execute the query
                    IDatabaseRows rows = cmd.ExecuteQuery();

                    // Return NULL if not exactly one record was returned
                    if (rows.CountRows() != 1)
                        return null;

                    // Return the record
                    return new ProtectedBytes(rows.GetBytes(0));
                }
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("AES Crypto Key information retrieval failed!", e);
            }
        }
		#endregion
	}
}
