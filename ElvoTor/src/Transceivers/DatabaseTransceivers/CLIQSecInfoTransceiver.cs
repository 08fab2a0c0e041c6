#region Using

using System;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Security;

#endregion // Using

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Transceives CLIQSecInfo data to and from the database
    /// </summary>
    public class CLIQSecInfoTransceiver : TransceiverBase, ICLIQSecInfoTransceiver
    {
        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public CLIQSecInfoTransceiver()
            : base()
        {
        }

        #endregion // Constructor

        #region ICLIQSecInfoTransceiver Implementation

        /// <summary>
        /// Reads the one stored blob for the system and returns it as a string after UnProtect.
        /// Zero rows or several rows is an error.
        /// </summary>
        public string GetCLIQSecInfoBySystem(int idSystem)
        {
            try
            {
                byte[] cliqSecInfo = null;

                using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = l_Connection.CreateCommand(StoredProcedureNames.CLIQSecInfo.GetInfoBySystem);
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows rows = command.ExecuteQuery();

                    // This generic Exception is caught below and wrapped as the inner exception of
                    // a DatabaseManagerBaseException.
                    if (rows.CountRows() != 1)
                    {
                        throw new Exception("GetCLIQSecInfoBySystem: Expected one CLIQSecInfo in database");
                    }
                    // Only the first column is read, so the stored procedure must return the blob
                    // in column 0.
                    cliqSecInfo = rows.GetBytes(0);
                    rows.Close();
                }

                // Decryption runs only after the connection is disposed. If it fails, that failure
                // is wrapped like a database error.
                var protector = new CLIQSecInfoDatabaseProtector();
                return protector.UnProtect(cliqSecInfo);
            }
            catch (Exception exc)
            {
                //An unexpected exception was thrown (probably a database exception, but not necessarily)
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("CLIQSecInfoTransceiver::GetCLIQSecInfoBySystem()->Unexpected exception", exc);
            }
        }

        /// <summary>
        /// Encrypts the string with Protect before storing it, so only bytes that UnProtect can
        /// read back reach the database. Exactly one row must be inserted.
        /// </summary>
        public void CreateCLIQSecInfo(int idSystem, string cliqSecInfo)
        {
            using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = l_Connection.CreateCommand(StoredProcedureNames.CLIQSecInfo.CreateInfo);
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    var protector = new CLIQSecInfoDatabaseProtector();
                    // The same protector type has to be used here and in the read path, or the
                    // stored data cannot be read back.
                    byte[] cliqSecInfoData = protector.Protect(cliqSecInfo);
                    command.AddParameter("CLIQSecInfo", DatabaseParameterFieldType.ByteArray, cliqSecInfoData);
                    int rowsAffected = command.Execute();
                    if (rowsAffected != 1)
                    {
                        //We should have one row affected and ony one or something went really wrong (probablt in the stored procedure)
                        throw new DatabaseManagerBaseException("CLIQSecInfoTransceiver::CreateCLIQSecInfo()-> Database problem (probably in the stored procedure)");
                    }
                }
                catch (DatabaseManagerBaseException exc1)
                {
                    throw exc1;
                }
                catch (Exception exc2)
                {
                    //An unexpected exception was thrown (probably a database exception, but not necessarily)
                    //wrap it up into a DatabaseManagerBaseException and throw it 
                    throw new DatabaseManagerBaseException("CLIQSecInfoTransceiver::CreateCLIQSecInfo()->Unexpected exception", exc2);
                }
            }
        }

        /// <summary>
        /// Replaces the stored blob with a newly protected one. If no row exists for the system,
        /// zero rows are affected and this throws, so the create has to run first.
        /// </summary>
        public void UpdateCLIQSecInfo(int idSystem, string cliqSecInfo)
        {
            using (IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = l_Connection.CreateCommand(StoredProcedureNames.CLIQSecInfo.UpdateInfo);
                    command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                    var protector = new CLIQSecInfoDatabaseProtector();
                    byte[] cliqSecInfoData = protector.Protect(cliqSecInfo);
                    command.AddParameter("CLIQSecInfo", DatabaseParameterFieldType.ByteArray, cliqSecInfoData);

                    int rowsAffected = command.Execute();
                    if (rowsAffected != 1)
                    {
                        //We should have one row affected and ony one or something went really wrong (probablt in the stored procedure)
                        throw new DatabaseManagerBaseException("CLIQSecInfoTransceiver::UpdateCLIQSecInfo()-> Database problem (probably in the stored procedure)");
                    }
                }
                catch (DatabaseManagerBaseException exc1)
                {
                    throw exc1;
                }
                catch (Exception exc2)
                {
                    //An unexpected exception was thrown (probably a database exception, but not necessarily)
                    //wrap it up into a DatabaseManagerBaseException and throw it 
                    throw new DatabaseManagerBaseException("CLIQSecInfoTransceiver::UpdateCLIQSecInfo()->Unexpected exception", exc2);
                }
            }
        }

        /// <summary>
        /// Deletes the system's blob. If there was nothing to delete, nothing is reported.
        /// </summary>
        public void DeleteCLIQSecInfoBySystem(int idSystem)
        {
            IDatabaseConnection l_Connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand l_Command = l_Connection.CreateCommand(StoredProcedureNames.CLIQSecInfo.DeleteInfoBySystem);
                l_Command.AddParameter("IDSystem", DatabaseParameterFieldType.Integer, idSystem);
                
                int l_iRowsAffected = l_Command.Execute();
            }
            catch (Exception exc2)
            {
                //wrap it up into a DatabaseManagerBaseException and throw it 
                throw new DatabaseManagerBaseException("CLIQSecInfoTransceiver::DeleteCLIQSecInfoBySystem()->Unexpected exception", exc2);
            }
            finally
            {
                if (l_Connection != null)
                    l_Connection.Dispose();
            }
        }

        #endregion // ICLIQSecInfoTransceiver Implementation

    } // CLIQSecInfoTransceiver
} // ElvoTor.Transceivers.DatabaseTransceivers
