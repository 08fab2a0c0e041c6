/*
 * Reads and writes CKey records through named stored procedures, using one connection from
 * DatabaseManager per call that is disposed when the call ends. Reads pass the shared
 * CKeyFieldIndexer to ExecuteQuery and then use the same indexer to turn the current row into a
 * CKey. Writes bind CKey properties as typed parameters, packing ListSizes into bytes with the
 * shared ListSizesUtils and splitting FirmwareVersion into three integers. Failures leave as
 * DatabaseManagerBaseException with the method name as message. In the write methods, the
 * connection is opened before the try, so a failure while opening it is not wrapped.
 */
using ElvoTor.CustomExceptions.CKeys;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.ListSizes;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.DatabaseTransceivers;

public class CKeysTransceiver : TransceiverBase, ICKeysTransceiver
{
    /// <summary>
    /// One indexer instance serves every read method: the same object given to ExecuteQuery is the
    /// one whose Read maps the row, so the two calls are made as a pair.
    /// </summary>
    private CKeyFieldIndexer cKeyFieldIndexer = new CKeyFieldIndexer();
    private ListSizesUtils listSizesUtils = new ListSizesUtils();

    public CKeysTransceiver()
    {
    }

    /// <summary>
    /// Looks up the key by system plus CLIQ group and UID. It returns null when nothing matches and
    /// expects at most one match. The connection opens inside the try, so opening errors are
    /// wrapped too.
    /// </summary>
    public CKey GetCKeyByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID)
    {
        CKey cKey = null;
        try
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                IDatabaseRows rowsRead = connection.CreateCommand(StoredProcedureNames.CKeys.GetCKeyByCLIQIdentity)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                    .AddParameter("@cliq_group", DatabaseParameterFieldType.Integer, cliqGroup)
                    .AddParameter("@cliq_uid", DatabaseParameterFieldType.Integer, cliqUID)
                    .ExecuteQuery(cKeyFieldIndexer);

                // No matching row means no key. Returning here still disposes the connection
                // through the using block.
                if (rowsRead.CountRows() == 0)
                    return null;

                // A duplicate CLIQ identity is an error, not a choice of row. This exception is
                // raised inside the try, so the catch below wraps it: callers receive a
                // DatabaseManagerBaseException with this exception as its inner exception.
                if (rowsRead.CountRows() > 1)
                    throw new CKeysMoreThanOneCKeyWithSameCLIQIdentityInSystemException(idSystem, cliqGroup, cliqUID);

                // With exactly one row, the row the result currently points at is the match.
                cKey = cKeyFieldIndexer.Read(rowsRead);
            }
            return cKey;
        }
        catch (Exception e)
        {
            // Wraps every failure, the duplicate-identity case included, under the method name.
            throw new DatabaseManagerBaseException("GetCKeyByCLIQOIdentity", e);
        }
    }

    /// <summary>
    /// Unlike the CLIQ lookup, there is no check for several rows. If more than one came back, only
    /// the current row would be mapped.
    /// </summary>
    public CKey GetCKeyByID(int idSystem, int idCKey)
    {
        CKey cKey = null;
        try
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                IDatabaseRows rowsRead = connection.CreateCommand(StoredProcedureNames.CKeys.GetCKeyByID)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                    .AddParameter("@id_c_key", DatabaseParameterFieldType.Integer, idCKey)
                    .ExecuteQuery(cKeyFieldIndexer);

                // An unknown ID within the system gives null rather than an exception.
                if (rowsRead.CountRows() == 0)
                    return null;

                cKey = cKeyFieldIndexer.Read(rowsRead);
            }
            return cKey;
        }
        catch (Exception e)
        {
            throw new DatabaseManagerBaseException("GetCKeyByID", e);
        }
    }

    public ObservableCollection<CKey> GetCKeysBySystem(int idSystem)
    {
        // Created before the query, so a system without keys yields an empty collection, never
        // null.
        ObservableCollection<CKey> cKeys = new ObservableCollection<CKey>();
        try
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                IDatabaseRows rowsRead = connection.CreateCommand(StoredProcedureNames.CKeys.GetCKeysBySystem)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                    .ExecuteQuery(cKeyFieldIndexer);

                // The cursor starts on the first row, so each pass reads and then advances. For
                // count 3: read row 1, advance, read row 2, advance, read row 3, advance past the
                // end. Advancing before reading would skip row 1.
                for (int i = 1, count = rowsRead.CountRows(); i <= count; i++)
                {
                    CKey readedCKey = cKeyFieldIndexer.Read(rowsRead);
                    cKeys.Add(readedCKey);
                    rowsRead.NextRow();
                }
            }
            return cKeys;
        }
        catch (Exception e)
        {
            throw new DatabaseManagerBaseException("GetCKeysBySystem", e);
        }
    }

    /// <summary>
    /// Inserts a new key row with the ID supplied by the caller. This includes IDExternal and
    /// Marking, which the update does not send.
    /// </summary>
    public void CreateCKey(CKey cKey)
    {
        using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
        {
            try
            {
                // The three size-limited strings take their lengths from DataModelSizes.CKeys.
                // Notes is passed without a size. FirmwareVersion is flattened into the major,
                // minor and stamp parameters.
                int optCount = connection.CreateCommand(StoredProcedureNames.CKeys.CreateCKey)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, cKey.IDSystem)
                    .AddParameter("@id", DatabaseParameterFieldType.Integer, cKey.ID)
                    .AddParameter("@id_external", DatabaseParameterFieldType.String, DataModelSizes.CKeys.IDExternal, cKey.IDExternal)
                    .AddParameter("@name", DatabaseParameterFieldType.String, DataModelSizes.CKeys.Name, cKey.Name)
                    .AddParameter("@marking", DatabaseParameterFieldType.String, DataModelSizes.CKeys.Marking, cKey.Marking)
                    .AddParameter("@id_user", DatabaseParameterFieldType.Integer, cKey.IDUser)
                    .AddParameter("@id_hand_out", DatabaseParameterFieldType.Integer, cKey.IDHandOut)
                    .AddParameter("@id_hand_in", DatabaseParameterFieldType.Integer, cKey.IDHandIn)
                    .AddParameter("@type", DatabaseParameterFieldType.Byte, cKey.Type)
                    .AddParameter("@status", DatabaseParameterFieldType.Byte, cKey.Status)
                    .AddParameter("@cliq_group", DatabaseParameterFieldType.Integer, cKey.CLIQGroup)
                    .AddParameter("@cliq_uid", DatabaseParameterFieldType.Integer, cKey.CLIQUID)
                    .AddParameter("@programmed_mode", DatabaseParameterFieldType.Byte, cKey.ProgrammedMode)
                    .AddParameter("@notes", DatabaseParameterFieldType.String, cKey.Notes)
                    .AddParameter("@group_sid_wrong", DatabaseParameterFieldType.Boolean, cKey.GroupSIDWrong)
                    .AddParameter("@total_memory_size", DatabaseParameterFieldType.Integer, cKey.TotalMemorySize)
                    .AddParameter("@upgrade_cylinder_firmwares_mode", DatabaseParameterFieldType.Boolean, cKey.UpgradeCylinderFirmwaresMode)
                    .AddParameter("@list_versions_sizes", DatabaseParameterFieldType.ByteArray, listSizesUtils.GetBytes(cKey.ListSizes))
                    .AddParameter("@asic_version", DatabaseParameterFieldType.Integer, cKey.ASICVersion)
                    .AddParameter("@major_version", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Major)
                    .AddParameter("@minor_version", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Minor)
                    .AddParameter("@stamp_version", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Stamp)
                    .Execute();

                // Anything other than one affected row counts as failure, whether 0 or 2. The
                // exception is thrown inside the try.
                if(optCount != 1)
                    throw new DatabaseManagerBaseException("CreateCKey: unexpected number of affected rows", null);
            }
            catch(DatabaseManagerBaseException e)
            {
                // Lets an existing DatabaseManagerBaseException, such as the row-count one above,
                // pass without being wrapped a second time.
                throw e;
            }
            catch(Exception e)
            {
                // Any other failure during parameter binding or execution is wrapped under the
                // method name.
                throw new DatabaseManagerBaseException("CreateCKey", e);
            }
        }
    }

    /// <summary>
    /// Rewrites the key identified by IDSystem and ID. Unlike create, it sends StatusChangedNotes
    /// and leaves out IDExternal and Marking, so those two columns are not passed to the update.
    /// </summary>
    public void UpdateCKey(CKey cKey)
    {
        using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
        {
            try
            {
                int optCount = connection.CreateCommand(StoredProcedureNames.CKeys.UpdateCKey)
                    .AddParameter("@id_system", DatabaseParameterFieldType.Integer, cKey.IDSystem)
                    .AddParameter("@id", DatabaseParameterFieldType.Integer, cKey.ID)
                    .AddParameter("@name", DatabaseParameterFieldType.String, DataModelSizes.CKeys.Name, cKey.Name)
                    .AddParameter("@id_user", DatabaseParameterFieldType.Integer, cKey.IDUser)
                    .AddParameter("@id_hand_out", DatabaseParameterFieldType.Integer, cKey.IDHandOut)
                    .AddParameter("@id_hand_in", DatabaseParameterFieldType.Integer, cKey.IDHandIn)
                    .AddParameter("@status", DatabaseParameterFieldType.Byte, cKey.Status)
                    .AddParameter("@type", DatabaseParameterFieldType.Byte, cKey.Type)
                    .AddParameter("@notes", DatabaseParameterFieldType.String, cKey.Notes)
                    .AddParameter("@status_changed_notes", DatabaseParameterFieldType.String, cKey.StatusChangedNotes)
                    .AddParameter("@programmed_mode", DatabaseParameterFieldType.Byte, cKey.ProgrammedMode)
                    .AddParameter("@group_sid_wrong", DatabaseParameterFieldType.Boolean, cKey.GroupSIDWrong)
                    .AddParameter("@total_memory_size", DatabaseParameterFieldType.Integer, cKey.TotalMemorySize)
                    .AddParameter("@upgrade_cylinder_firmwares_mode", DatabaseParameterFieldType.Boolean, cKey.UpgradeCylinderFirmwaresMode)
                    .AddParameter("@list_versions_sizes", DatabaseParameterFieldType.ByteArray, listSizesUtils.GetBytes(cKey.ListSizes))
                    .AddParameter("@cliq_group", DatabaseParameterFieldType.Integer, cKey.CLIQGroup)
                    .AddParameter("@cliq_uid", DatabaseParameterFieldType.Integer, cKey.CLIQUID)
                    .AddParameter("@asic_version", DatabaseParameterFieldType.Integer, cKey.ASICVersion)
                    .AddParameter("@major_version", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Major)
                    .AddParameter("@minor_version", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Minor)
                    .AddParameter("@stamp_version", DatabaseParameterFieldType.Integer, cKey.FirmwareVersion.Stamp)
                    .Execute();

                // The same single-row rule as create. If no row matches the system and ID, that
                // gives 0 and raises.
                if(optCount != 1)
                    throw new DatabaseManagerBaseException("UpdateCKey: unexpected number of affected rows", null);
            }
            catch(DatabaseManagerBaseException e)
            {
                // Already-wrapped errors keep their own message instead of being nested under
                // "UpdateCKey".
                throw e;
            }
            catch(Exception e)
            {
                throw new DatabaseManagerBaseException("UpdateCKey", e);
            }
        }
    }

    /// <summary>
    /// Removes all keys of a system. The using declaration keeps the connection until the method
    /// returns.
    /// </summary>
    public void DeleteCKeysBySystem(int idSystem)
    {
        using IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
        try
        {
            // The affected-row count is discarded, so deleting from a system with no keys is not
            // an error.
            _ = connection.CreateCommand(StoredProcedureNames.CKeys.DeleteCKeysBySystem)
                .AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem)
                .Execute();
        }
        catch (Exception e)
        {
            throw new DatabaseManagerBaseException("DeleteCKeysBySystem", e);
        }
    }

    /// <summary>
    /// Asks the database how many keys the user holds in the system and reduces that count to a
    /// yes/no answer.
    /// </summary>
    public bool HasCKeysInPossessionByUser(int idUser, int idSystem)
    {
        using IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
        try
        {
            // Parameters are added with separate calls on the command instead of a chain. Both
            // must be bound before ExecuteValue runs.
            IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.CKeys.CountCKeysByUser);
            command.AddParameter("@id_user", DatabaseParameterFieldType.Integer, idUser);
            command.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);

            // A single scalar count is compared with 1: a count of 0 gives false, while 1 or 3
            // give true.
            return command.ExecuteValue<int>() >= 1;
        }
        catch (Exception e)
        {
            // The message names a different method than this one, so search logs by that text when
            // tracing failures here.
            throw new DatabaseManagerBaseException("GetCKeysInPossessionByUser", e);
        }
    }
}
