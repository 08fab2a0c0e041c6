/*
 * Reads and writes mechanical key records through stored procedures: one query loads all keys of a
 * system, others create, update or delete keys, and one counts the keys a person holds. Each
 * method opens its own connection with GenerateDatabaseConnection(true), names a stored procedure,
 * binds parameters, runs the command and disposes the connection before returning or throwing. The
 * only shared state is the field indexer, which both shapes the query result and turns each row
 * into a MechanicalKey. Failures reach the caller as DatabaseManagerBaseException carrying
 * LogStringParameters.ERROR plus a five-digit code, with the caught exception as the inner one
 * where there is one.
 */
using System;
using System.Collections.ObjectModel;

using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Types;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.FieldIndexers;
using System.Runtime.CompilerServices;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    public class MechanicalKeysTransceiver : TransceiverBase, IMechanicalKeysTransceiver
    {
        #region Attributes

        /// <summary>
        /// One instance serves every call. It is passed to ExecuteQuery and then reads the rows
        /// that query returns, so both uses must agree on the same column layout.
        /// </summary>
        private MechanicalKeyFieldIndexer mechanicalKeyFieldIndexer = new MechanicalKeyFieldIndexer();

        #endregion

        #region IMechanicalKeysTransceiver Methods

        /// <summary>
        /// Returns an empty collection, not null, when the system has no keys. Any failure throws
        /// instead of returning a partial list.
        /// </summary>
        public ObservableCollection<MechanicalKey> GetMechanicalKeysBySystem(int idSystem)
        {
            ObservableCollection<MechanicalKey> mechanicalKeysReturned = new ObservableCollection<MechanicalKey>();

            try
            {
                // The connection is created inside the try, so a failure to connect is also
                // wrapped as 04006. The using block disposes the connection before the return
                // below, which is fine because the collection is already fully built in memory.
                using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.MechanicalKeys.GetMechanicalKeysBySystem);
                    IDatabaseCommand cmdParam1 = cmd.AddParameter(SQLKeys.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows wRows = cmd.ExecuteQuery(mechanicalKeyFieldIndexer);

                    // The counter runs from 1 to the row count and only counts iterations. Reading
                    // depends on the row cursor: each pass reads the current row and then advances
                    // it. For example, with 3 rows the loop runs for i = 1, 2 and 3, making three
                    // Read and three NextRow calls.
                    for (int i = 1; i <= wRows.CountRows(); i++)
                    {
                        MechanicalKey mechanicalKeyRead = mechanicalKeyFieldIndexer.Read(wRows);
                        mechanicalKeysReturned.Add(mechanicalKeyRead);
                        wRows.NextRow();
                    }
                }
                ;
                return mechanicalKeysReturned;
            }
            catch (Exception ex)
            {
                // Any exception here, including one from Read partway through the rows, replaces
                // the result with a 04006 error, and the keys collected so far are discarded.
                throw new DatabaseManagerBaseException(/*Error:[4004006] Exception occurred when had get all the mechanical keys by a system*/LogStringParameters.ERROR + "04006", ex);
            }
        }

        /// <summary>
        /// Sends every field of the key, including the caller-supplied ID, IDExternal and
        /// CreationMode, and requires the procedure to report exactly one affected row.
        /// </summary>
        public void CreateMechanicalKey(MechanicalKey mechanicalKey)
        {
            // The try sits inside the using block, so the connection is disposed only after the
            // rethrown or wrapped exception leaves the catch. An exception from
            // GenerateDatabaseConnection itself happens outside the try and reaches the caller
            // unwrapped.
            using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.MechanicalKeys.CreateMechanicalKey);
                    IDatabaseCommand cmdParam1 = cmd.AddParameter(SQLKeys.IDSystem, DatabaseParameterFieldType.Integer, mechanicalKey.IDSystem);
                    IDatabaseCommand cmdParam2 = cmd.AddParameter(SQLKeys.Id, DatabaseParameterFieldType.Integer, mechanicalKey.ID);
                    // String parameters that have a length limit get it from DataModelSizes. Notes
                    // is bound without one.
                    IDatabaseCommand cmdParam3 = cmd.AddParameter(SQLKeys.IDExternal, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.IDExternal, mechanicalKey.IDExternal);
                    IDatabaseCommand cmdParam4 = cmd.AddParameter(SQLKeys.IDKeyLine, DatabaseParameterFieldType.Integer, mechanicalKey.IDKeyLine);
                    IDatabaseCommand cmdParam5 = cmd.AddParameter(SQLKeys.Name, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Name, mechanicalKey.Name);
                    IDatabaseCommand cmdParam6 = cmd.AddParameter(SQLKeys.Marking, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Marking, mechanicalKey.Marking);
                    IDatabaseCommand cmdParam7 = cmd.AddParameter(SQLKeys.AltMarking, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.AltMarking, mechanicalKey.AltMarking);
                    IDatabaseCommand cmdParam8 = cmd.AddParameter(SQLKeys.Notes, DatabaseParameterFieldType.String, mechanicalKey.Notes);
                    IDatabaseCommand cmdParam9 = cmd.AddParameter(SQLKeys.CreationMode, DatabaseParameterFieldType.Byte, mechanicalKey.CreationMode);
                    IDatabaseCommand cmdParam10 = cmd.AddParameter(SQLKeys.Status, DatabaseParameterFieldType.Byte, mechanicalKey.Status);
                    IDatabaseCommand cmdParam11 = cmd.AddParameter(SQLKeys.IDKeyHolder, DatabaseParameterFieldType.Integer, mechanicalKey.IDKeyHolder);
                    IDatabaseCommand cmdParam12 = cmd.AddParameter(SQLKeys.IDHandOut, DatabaseParameterFieldType.Integer, mechanicalKey.IDHandOut);
                    IDatabaseCommand cmdParam13 = cmd.AddParameter(SQLKeys.IDHandIn, DatabaseParameterFieldType.Integer, mechanicalKey.IDHandIn);

                    // The count returned by Execute must be exactly 1. Both zero and more than one
                    // raise 04007, even though no exception came from the database.
                    if (cmd.Execute() != 1)
					{
                        throw new DatabaseManagerBaseException(/*Error [4004007] Mechanical key could not be created*/LogStringParameters.ERROR + "04007");
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    // The error is rethrown as is, so the 04007 raised above keeps its code
                    // instead of being wrapped as 04008 by the general handler below.
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(/*Error:[4004008] Exception occurred when had creating a mechanicalKey on database*/LogStringParameters.ERROR + "04008", ex);
                }
            }
        }

        /// <summary>
        /// The parameters differ from CreateMechanicalKey: IDExternal and CreationMode are not
        /// sent, and StatusChangedNotes is added. Callers therefore cannot change the external ID
        /// or creation mode through this method.
        /// </summary>
        public void UpdateMechanicalKey(MechanicalKey mechanicalKey)
        {
            using (IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.MechanicalKeys.UpdateMechanicalKey);
                    IDatabaseCommand cmdParam1 = cmd.AddParameter(SQLKeys.IDSystem, DatabaseParameterFieldType.Integer, mechanicalKey.IDSystem);
                    IDatabaseCommand cmdParam2 = cmd.AddParameter(SQLKeys.Id, DatabaseParameterFieldType.Integer, mechanicalKey.ID);
                    IDatabaseCommand cmdParam3 = cmd.AddParameter(SQLKeys.IDKeyLine, DatabaseParameterFieldType.Integer, mechanicalKey.IDKeyLine);
                    IDatabaseCommand cmdParam4 = cmd.AddParameter(SQLKeys.Name, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Name, mechanicalKey.Name);
                    IDatabaseCommand cmdParam5 = cmd.AddParameter(SQLKeys.Marking, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.Marking, mechanicalKey.Marking);
                    IDatabaseCommand cmdParam6 = cmd.AddParameter(SQLKeys.AltMarking, DatabaseParameterFieldType.String, DataModelSizes.MechanicalKeys.AltMarking, mechanicalKey.AltMarking);
                    IDatabaseCommand cmdParam7 = cmd.AddParameter(SQLKeys.Notes, DatabaseParameterFieldType.String, mechanicalKey.Notes);
                    IDatabaseCommand cmdParam8 = cmd.AddParameter(SQLKeys.Status, DatabaseParameterFieldType.Byte, mechanicalKey.Status);
                    IDatabaseCommand cmdParam9 = cmd.AddParameter(SQLKeys.IDKeyHolder, DatabaseParameterFieldType.Integer, mechanicalKey.IDKeyHolder);
                    IDatabaseCommand cmdParam10 = cmd.AddParameter(SQLKeys.IDHandOut, DatabaseParameterFieldType.Integer, mechanicalKey.IDHandOut);
                    IDatabaseCommand cmdParam11 = cmd.AddParameter(SQLKeys.IDHandIn, DatabaseParameterFieldType.Integer, mechanicalKey.IDHandIn);
                    IDatabaseCommand cmdParam12 = cmd.AddParameter(SQLKeys.StatusChangedNotes, DatabaseParameterFieldType.String, mechanicalKey.StatusChangedNotes);

                    // The same rule as creation applies: anything other than one affected row
                    // fails with 04009. The next catch keeps that code rather than turning it into
                    // 04010.
                    if (cmd.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(/*Error [4004009] Mechanical key could not be updated*/LogStringParameters.ERROR + "04009");
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(/*Error:[4004010] Exception occurred when had updating a mechanicalKey on database*/LogStringParameters.ERROR + "04010", ex);
                }
            }
        }

        /// <summary>
        /// The affected-row count is not checked, so deleting from a system with no keys succeeds
        /// silently.
        /// </summary>
        public void DeleteMechanicalKeysBySystem(int idSystem)
        {
            // The connection is created before the try, so a connection failure propagates
            // unwrapped rather than as 04011. The finally block disposes the connection on both
            // success and failure.
            IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.MechanicalKeys.DeleteMechanicalKeysBySystem);
                IDatabaseCommand cmdParam1 = cmd.AddParameter(SQLKeys.IDSystem, DatabaseParameterFieldType.Integer, idSystem);
                int execReturn = cmd.Execute();
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(/*Error:[4004011] Exception occurred when had trying to delete all mechanical keys by id system on database*/LogStringParameters.ERROR + "04011", ex);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true only when the counted value is positive. For example, a count of 0 gives
        /// false and a count of 2 gives true.
        /// </summary>
        public bool HasMechanicalKeysInPossessionByPerson(int idPerson, int idSystem)
        {
            // As in the delete methods, a failure to create the connection escapes the try
            // unwrapped, while any failure after that becomes 04012.
            IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.MechanicalKeys.CountMechanicalKeysByPerson);
                IDatabaseCommand cmdParam1 = cmd.AddParameter(SQLKeys.PersonID, DatabaseParameterFieldType.Integer, idPerson);
                IDatabaseCommand cmdParam2 = cmd.AddParameter(SQLKeys.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                // ExecuteValue<int> reads the single value the count procedure returns. A failed
                // read or conversion ends up in the catch below.
                int result = cmd.ExecuteValue<int>();
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(/*Error:[4004012] Exception occurred when counting mechanical keys by personID and idSystem*/LogStringParameters.ERROR + "04012", ex);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Function that deletes a Mechanical Key
        /// </summary>
        /// <param name="mechanicalKey">Mechanical Key to delete /></param>
        public void DeleteMechanicalKey(MechanicalKey mechanicalKey)
        {
            // The key is identified by IDSystem, IDKeyLine and ID together. As with the delete by
            // system, the affected-row count is ignored, so a key that is not found raises no
            // error.
            IDatabaseConnection conn = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand cmd = conn.CreateCommand(StoredProcedureNames.MechanicalKeys.DeleteMechanicalKey);
                IDatabaseCommand cmdParam1 = cmd.AddParameter(SQLKeys.IDSystem, DatabaseParameterFieldType.Integer, mechanicalKey.IDSystem);
                IDatabaseCommand cmdParam2 = cmd.AddParameter(SQLKeys.IDKeyLine, DatabaseParameterFieldType.Integer, mechanicalKey.IDKeyLine);
                IDatabaseCommand cmdParam3 = cmd.AddParameter(SQLKeys.Id, DatabaseParameterFieldType.Integer, mechanicalKey.ID);
                int execReturn = cmd.Execute();
            }
            catch (Exception ex)
            {
                // This uses the same code 04011 as DeleteMechanicalKeysBySystem, so the code alone
                // does not show which of the two deletes failed. The inner exception has to be
                // checked to tell them apart.
                throw new DatabaseManagerBaseException(/*Error:[4004011] Exception occurred when had trying to delete all mechanical keys by id system on database*/LogStringParameters.ERROR + "04011", ex);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }
        }

        #endregion
    }
}
