/*
 * Stores and loads access-sequence records through stored procedures, opening one database
 * connection per call. Each method gets a connection from the inherited DatabaseManager, binds
 * named parameters taken from an Accesses object or a system ID, runs the command and disposes the
 * connection before it returns. Reads use a single shared field indexer that is handed to the
 * query and then turns each row into an Accesses object. Writes first flatten the typed access
 * data into a plain byte array. Errors raised while building or running a command are rethrown as
 * DatabaseManagerBaseException.
 */
namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    using System;
    using System.Collections.ObjectModel;
    using ElvoTor.DataModel;
    using Base;
    using ElvoTor.Managers.Database.DBStoredProcedureNames;
    using ElvoTor.Managers.Database.Exceptions.Base;
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.Database.Types;
    using ElvoTor.Managers.Database.FieldIndexers;
    using ElvoTor.Transceivers.Interfaces;

    public class AccessesTransceiver : TransceiverBase, IAccessesTransceiver
    {
        #region Private Members

        /// <summary>
        /// One indexer instance is kept per transceiver and reused by every read: it is handed to
        /// ExecuteQuery and then used to read each row into an Accesses object.
        /// </summary>
        private AccessesFieldIndexer logAccessesIdentifier = new AccessesFieldIndexer();

        #endregion

        #region CTOR/DTOR

        public AccessesTransceiver()
            : base()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves all access sequences for a given system
        /// </summary>
        /// <param name="idSystem">ID of the system whose access sequences are to be retrieved</param>
        /// <returns>Collection of access sequences</returns>
        public ObservableCollection<Accesses> GetAccessesBySystem(int idSystem)
        {
            // If the query yields no rows the loop never runs and this empty collection is
            // returned, not null.
            ObservableCollection<Accesses> accessesColl = new ObservableCollection<Accesses>();
            try
            {
                using (IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand iDBCmd = iDBConnection.CreateCommand(StoredProcedureNames.Accesses.GetAccessesBySystem);
                    IDatabaseCommand iDBCmdParameter = iDBCmd.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                    // The same indexer that reads the rows below is passed to the query.
                    IDatabaseRows iDBRows = iDBCmd.ExecuteQuery(logAccessesIdentifier);

                    int iRowCount = iDBRows.CountRows();
                    // Runs exactly CountRows times, and the counter is never used as an index.
                    // Read takes the current row and NextRow advances, so three rows give Read,
                    // NextRow three times over, with NextRow also called after the last row.
                    for (int iIDRow = 1; iIDRow <= iRowCount; iIDRow++)
                    {
                        Accesses Accesses = logAccessesIdentifier.Read(iDBRows);
                        accessesColl.Add(Accesses);
                        iDBRows.NextRow();
                    }
                }

                // The using block has already disposed the connection here; the collection was
                // filled in memory, so it stays usable.
                return accessesColl;
            }
            catch (Exception ex)
            {
                // Every exception, including one already of this type, is wrapped once more with
                // this message, and the original is kept as the inner exception.
                throw new DatabaseManagerBaseException("Error getting access sequences for system", ex);
            }
        }

        /// <summary>
        /// Creates a new access sequence
        /// </summary>
        /// <param name="accesses">Access sequence details</param>
        public void CreateAccesses(Accesses accesses)
        {
            // The connection is opened outside the try, so an exception from
            // GenerateDatabaseConnection is not wrapped; the using still disposes the connection
            // however the try ends.
            using (IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand dbAddAccesses = iDBConnection.CreateCommand(StoredProcedureNames.Accesses.CreateAccesses);
                    IDatabaseCommand dbAddAccessesParam = dbAddAccesses.AddParameter("@id_system", DatabaseParameterFieldType.Integer, accesses.IDSystem);
                    // The cylinder parameter comes from ID.IDKey and the type from ID.KeyType;
                    // together with the system ID, these three are also what DeleteAccesses uses
                    // to pick a row.
                    IDatabaseCommand dbAddAccessesParam1 = dbAddAccesses.AddParameter("@id_cylinder", DatabaseParameterFieldType.Integer, accesses.ID.IDKey);
                    IDatabaseCommand dbAddAccessesParam2 = dbAddAccesses.AddParameter("@id_type", DatabaseParameterFieldType.Byte, accesses.ID.KeyType);
                    IDatabaseCommand dbAddAccessesParam3 = dbAddAccesses.AddParameter("@first_index", DatabaseParameterFieldType.Integer, accesses.FirstIndex);
                    // The conversion runs here, inside the try, so a null AccessesData array
                    // surfaces as a wrapped DatabaseManagerBaseException.
                    IDatabaseCommand dbAddAccessesParam4 = dbAddAccesses.AddParameter("@access_data", DatabaseParameterFieldType.ByteArray, convertTypedBytesToBytes(accesses.AccessesData));

                    // Exactly one affected row counts as success; zero or several rows raise the
                    // exception below.
                    if (dbAddAccesses.Execute() != 1)
                        throw new DatabaseManagerBaseException("Unexpected result from create access sequence", null);
                }
                catch (DatabaseManagerBaseException dbEx)
                {
                    // Lets the result-count exception above pass out as it is, instead of being
                    // caught by the general handler and wrapped a second time.
                    throw dbEx;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Error create access sequence", ex);
                }
            }
        }

        /// <summary>
        /// Updates an existing access sequence
        /// </summary>
        /// <param name="accesses">Access sequence details</param>
        public void UpdateAccesses(Accesses accesses)
        {
            // Follows the same steps and sends the same five parameters as CreateAccesses, but
            // calls the update procedure.
            using (IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand dbUpdateAccesses = iDBConnection.CreateCommand(StoredProcedureNames.Accesses.UpdateAccesses);
                    IDatabaseCommand dbUpdateAccessesParam = dbUpdateAccesses.AddParameter("@id_system", DatabaseParameterFieldType.Integer, accesses.IDSystem);
                    IDatabaseCommand dbUpdateAccessesParam1 = dbUpdateAccesses.AddParameter("@id_cylinder", DatabaseParameterFieldType.Integer, accesses.ID.IDKey);
                    IDatabaseCommand dbUpdateAccessesParam2 = dbUpdateAccesses.AddParameter("@id_type", DatabaseParameterFieldType.Byte, accesses.ID.KeyType);
                    IDatabaseCommand dbUpdateAccessesParam3 = dbUpdateAccesses.AddParameter("@first_index", DatabaseParameterFieldType.Integer, accesses.FirstIndex);
                    IDatabaseCommand dbUpdateAccessesParam4 = dbUpdateAccesses.AddParameter("@access_data", DatabaseParameterFieldType.ByteArray, convertTypedBytesToBytes(accesses.AccessesData));

                    // Any result other than exactly 1 is reported as failure and is passed on
                    // unwrapped by the handler below.
                    if (dbUpdateAccesses.Execute() != 1)
                        throw new DatabaseManagerBaseException("Unexpected result from update access sequence", null);
                }
                catch (DatabaseManagerBaseException dbEx)
                {
                    throw dbEx;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException("Error update access sequence", ex);
                }
            }
        }

        /// <summary>
        /// Deletes all access sequences for a given system
        /// </summary>
        /// <param name="idSystem">ID of the system whose access sequences are to be deleted</param>
        public void DeleteAccessesBySystem(int idSystem)
        {
            // Uses try/finally instead of using; the connection is still obtained before the try,
            // so a failure to open it is not wrapped.
            IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand dbDeleteAccessesBySystem = iDBConnection.CreateCommand(StoredProcedureNames.Accesses.DeleteAccessesBySystem);
                IDatabaseCommand dbDeleteAccessesBySystemParam = dbDeleteAccessesBySystem.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                // The row count is never checked, so zero deleted rows is not reported as an
                // error.
                int rowResult = dbDeleteAccessesBySystem.Execute();
                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error deleting access sequences by system", ex);
            }
            finally
            {
                // The null-conditional call disposes the connection on both the return path and
                // the throw path.
                iDBConnection?.Dispose();
            }
        }

        /// <summary>
        /// Deletes a specific access sequence
        /// </summary>
        /// <param name="accesses">Access sequence to delete</param>
        public void DeleteAccesses(Accesses accesses)
        {
            IDatabaseConnection iDBConnection = this.DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand dbDeleteAccesses = iDBConnection.CreateCommand(StoredProcedureNames.Accesses.DeleteAccesses);
                // Only system, cylinder and type are sent; FirstIndex and AccessesData of the
                // argument play no part in choosing what is deleted.
                IDatabaseCommand dbDeleteAccessesParam = dbDeleteAccesses.AddParameter("@id_system", DatabaseParameterFieldType.Integer, accesses.IDSystem);
                IDatabaseCommand dbDeleteAccessesParam1 = dbDeleteAccesses.AddParameter("@id_cylinder", DatabaseParameterFieldType.Integer, accesses.ID.IDKey);
                IDatabaseCommand dbDeleteAccessesParam2 = dbDeleteAccesses.AddParameter("@id_type", DatabaseParameterFieldType.Byte, accesses.ID.KeyType);
                // As in DeleteAccessesBySystem, the result is ignored, so a call that matches
                // nothing still returns normally.
                int rowResult = dbDeleteAccesses.Execute();
                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException("Error deleting access sequence", ex);
            }
            finally
            {
                iDBConnection?.Dispose();
            }
        }

        #endregion

        #region Helper Methods

        private byte[] convertTypedBytesToBytes(ElvoTor.Types.Accesses.AccessType[] typedBytes)
        {
            // The output has the same length and order as the input, with each element cast to
            // byte; an input of four entries yields four bytes, element i landing at index i.
            byte[] bytes = new byte[typedBytes.Length];
            for (int i = 0; i < bytes.Length; ++i)
            {
                bytes[i] = (byte)typedBytes[i];
            }
            return bytes;
        }

        #endregion
    }
}
