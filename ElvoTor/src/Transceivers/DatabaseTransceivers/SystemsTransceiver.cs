/*
 * Reads and writes system records by running named stored procedures through connections obtained
 * from the inherited DatabaseManager. Each public method opens its own connection in a using
 * block, builds one command, binds named parameters and executes it. The connection is disposed
 * before the method returns. Query results come back as IDatabaseRows, and the shared
 * systemFieldIndexer turns them into SystemData objects: it is handed to ExecuteQuery and then
 * asked to Read the current row. Any exception raised inside a method is wrapped in a
 * DatabaseManagerBaseException whose message names the method. This includes the exceptions a
 * method throws itself on unexpected row counts.
 */
using System;
using System.Collections.ObjectModel;
using ElvoTor.CustomExceptions.Systems;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Implements ISystemsTransceiver on top of TransceiverBase. No connection or command is kept
    /// between calls, so each method stands alone.
    /// </summary>
    public class SystemsTransceiver : TransceiverBase, ISystemsTransceiver
    {
        /// <summary>
        /// There is one indexer per transceiver instance, reused by GetSystems, GetSystemByID and
        /// GetSystemBySystemNumber both in ExecuteQuery and to map rows into SystemData. It is
        /// created with the object, so it exists before any query runs.
        /// </summary>
        SystemFieldIndexer systemFieldIndexer = new SystemFieldIndexer();

        /// <summary>
        /// Takes no dependencies. The database manager is resolved later, on the first call that
        /// touches DatabaseManager.
        /// </summary>
        public SystemsTransceiver()
        {
        }

        /// <summary>
        /// Returns the single Int32 value that the count procedure yields through ExecuteValue. No
        /// parameters are bound.
        /// </summary>
        public Int32 CountSystems()
        {
            try
            {
                // Every method passes true to GenerateDatabaseConnection and disposes the
                // connection at the end of the using block, even when it returns or throws.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.CountSystems);

                    return databaseCommand.ExecuteValue<Int32>();
                }
            }
            catch (Exception exception)
            {
                // The original exception is kept as the inner exception, so callers must look
                // there for the underlying database error.
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public Int32 CountSystems()", exception);
            }
        }

        /// <summary>
        /// Builds a new collection on every call. With no rows the loop never runs, and an empty
        /// collection, not null, is returned.
        /// </summary>
        public ObservableCollection<SystemData> GetSystems()
        {
            ObservableCollection<SystemData> systems = new ObservableCollection<SystemData>();

            try
            {
                SystemData system = null;

                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystems);

                    IDatabaseRows databaseResponseRows = databaseCommand.ExecuteQuery(systemFieldIndexer);

                    // The row count is taken once up front and fixes how many times the loop
                    // reads. For example, 3 rows give reads at positions 0, 1 and 2, with NextRow
                    // after each read.
                    Int32 totalRows = databaseResponseRows.CountRows();

                    for (Int32 currentRow = 0; currentRow < totalRows; currentRow++)
                    {
                        // Read maps the row the result is currently on, so it must come before
                        // NextRow. Swapping the two would skip the first row.
                        system = systemFieldIndexer.Read(databaseResponseRows);

                        systems.Add(system);

                        databaseResponseRows.NextRow();
                    }
                }

                // Returned after the using block ends, so the connection is already disposed at
                // this point.
                return systems;
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public ObservableCollection<SystemData> GetSystems()", exception);
            }
        }

        /// <summary>
        /// Binds the system number as the _system_number string parameter. Reports true only when
        /// the procedure's value is exactly 1.
        /// </summary>
        public bool ExistsSystemBySystemNumber(string systemNumber)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.ExistsSystemByMKS);

                    IDatabaseCommand databaseCommandAddParameter = databaseCommand.AddParameter("_system_number", DatabaseParameterFieldType.String, systemNumber);

                    // Any other value maps to false: 0 gives false, and so would 2 if the
                    // procedure returned it.
                    return databaseCommand.ExecuteValue<Int32>() == 1;
                }
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public bool ExistsSystemBySystemNumber(string systemNumber)", exception);
            }
        }

        /// <summary>
        /// Returns the version as Int64, read with ExecuteValue&lt;Int64&gt;, for the system with
        /// the given number. No row-count or missing-system check is made here, so that case rests
        /// on ExecuteValue and the procedure.
        /// </summary>
        public Int64 GetSystemVersionBySystemNumber(string systemNumber)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystemVersionByMKS);

                    IDatabaseCommand databaseCommandAddParameter = databaseCommand.AddParameter("_system_number", DatabaseParameterFieldType.String, systemNumber);

                    return databaseCommand.ExecuteValue<Int64>();
                }
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public long GetSystemVersionBySystemNumber(string systemNumber)", exception);
            }
        }

        /// <summary>
        /// Looks up one system by its integer key, returning null when the query yields no rows.
        /// </summary>
        public SystemData GetSystemByID(Int32 idSystem)
        {
            try
            {
                SystemData system = null;

                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystemByID);

                    // _id_system is bound as Integer, matching the Int32 key that CreateSystem
                    // writes into system.ID.
                    IDatabaseCommand databaseCommandAddParameter = databaseCommand.AddParameter("_id_system", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows databaseResponseRows = databaseCommand.ExecuteQuery(systemFieldIndexer);

                    Int32 totalRows = databaseResponseRows.CountRows();

                    // Returning from inside the using block still disposes the connection before
                    // null reaches the caller.
                    if (totalRows == 0)
                    {
                        return null;
                    }

                    // Only one row is read. Unlike GetSystemBySystemNumber, a result with several
                    // rows is not treated as an error here.
                    system = systemFieldIndexer.Read(databaseResponseRows);
                }

                return system;
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public SystemData GetSystemByID(Int32 idSystem)", exception);
            }
        }

        /// <summary>
        /// Looks up a system by number and returns null when none exists, but treats more than one
        /// match as an error.
        /// </summary>
        public SystemData GetSystemBySystemNumber(string systemNumber)
        {
            try
            {
                SystemData system = null;

                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.GetSystemByMKS);

                    IDatabaseCommand databaseCommandAddParameter = databaseCommand.AddParameter("_system_number", DatabaseParameterFieldType.String, systemNumber);

                    IDatabaseRows databaseResponseRows = databaseCommand.ExecuteQuery(systemFieldIndexer);

                    Int32 totalRows = databaseResponseRows.CountRows();

                    // No match gives null, so callers must check the result before use rather than
                    // expect an exception.
                    if (totalRows == 0)
                    {
                        return null;
                    }

                    // Duplicate system numbers are rejected. The
                    // SystemsMoreThanOneSystemWithSameSystemNumberException thrown here is caught
                    // by the catch below, so it reaches the caller only as the inner exception of
                    // a DatabaseManagerBaseException.
                    if (totalRows > 1)
                    {
                        throw new SystemsMoreThanOneSystemWithSameSystemNumberException(systemNumber);
                    }
                    
                    system = systemFieldIndexer.Read(databaseResponseRows);
                }

                return system;
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public ObservableCollection<SystemData> GetSystems()", exception);
            }
        }

        /// <summary>
        /// Inserts a new system from the given object and writes the key produced by the procedure
        /// back into system.ID. It returns the same instance it received, so the caller's object is
        /// changed too.
        /// </summary>
        public SystemData CreateSystem(SystemData system)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.CreateSystem);

                    // Parameters are bound by name, one per SystemData property. Most string
                    // parameters also get a length from DataModelSizes.System, while _notes is
                    // bound without one. _version is bound as BigInteger, while
                    // GetSystemVersionBySystemNumber reads the version back as Int64.
                    IDatabaseCommand databaseCommandAddParameter1 = databaseCommand.AddParameter("_system_number", DatabaseParameterFieldType.String, DataModelSizes.System.SystemNumber, system.SystemNumber);
                    IDatabaseCommand databaseCommandAddParameter2 = databaseCommand.AddParameter("_project", DatabaseParameterFieldType.String, DataModelSizes.System.Project, system.Project);
                    IDatabaseCommand databaseCommandAddParameter3 = databaseCommand.AddParameter("_version", DatabaseParameterFieldType.BigInteger, system.Version);
                    IDatabaseCommand databaseCommandAddParameter4 = databaseCommand.AddParameter("_notes", DatabaseParameterFieldType.String, system.Notes);
                    IDatabaseCommand databaseCommandAddParameter5 = databaseCommand.AddParameter("_customer_name", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerName);
                    IDatabaseCommand databaseCommandAddParameter6 = databaseCommand.AddParameter("_customer_address", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerAddress);
                    IDatabaseCommand databaseCommandAddParameter7 = databaseCommand.AddParameter("_customer_city", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerCity);
                    IDatabaseCommand databaseCommandAddParameter8 = databaseCommand.AddParameter("_customer_zip_code", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerZipCode);
                    IDatabaseCommand databaseCommandAddParameter9 = databaseCommand.AddParameter("_customer_country", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerCountry);
                    IDatabaseCommand databaseCommandAddParameter10 = databaseCommand.AddParameter("_customer_phone", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerPhone);
                    IDatabaseCommand databaseCommandAddParameter11 = databaseCommand.AddParameter("_customer_email", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerEmail);
                    // EncryptionMode and Type go in as Byte values. Among the methods here, only
                    // CreateSystem and CreateSystemExtended pass these two.
                    IDatabaseCommand databaseCommandAddParameter12 = databaseCommand.AddParameter("_encryption_mode", DatabaseParameterFieldType.Byte, system.EncryptionMode);
                    IDatabaseCommand databaseCommandAddParameter13 = databaseCommand.AddParameter("_type", DatabaseParameterFieldType.Byte, system.Type);
                    IDatabaseCommand databaseCommandAddParameter14 = databaseCommand.AddParameter("_dst_enabled", DatabaseParameterFieldType.Boolean, system.DSTEnabled);
                    IDatabaseCommand databaseCommandAddParameter15 = databaseCommand.AddParameter("_branding_code", DatabaseParameterFieldType.Integer, system.BrandingCode);
                    IDatabaseCommand databaseCommandAddParameter16 = databaseCommand.AddParameter("_enable_approver_ckey", DatabaseParameterFieldType.Boolean, system.EnableApproverCKey);

                    // ExecuteQuery is called without the indexer here, since only the new key is
                    // read back, not a full SystemData row.
                    IDatabaseRows databaseResponseRows = databaseCommand.ExecuteQuery();

                    // Exactly one row is expected. Zero or several rows raise an exception that
                    // the catch below wraps again, so the caller sees it nested inside another
                    // DatabaseManagerBaseException.
                    if (databaseResponseRows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException("Exception of Transceiver layer - public SystemData CreateSystem(SystemData system) with databaseFaultData", null);
                    }

                    // Column 0 of that row holds the new key. For example, a returned 42 sets
                    // system.ID to 42 before the object is returned.
                    Int32 idSystem = databaseResponseRows.GetInteger(0);

                    system.ID = idSystem;
                }

                // Returned outside the using block, after the connection is disposed; the object
                // is the caller's own and now carries the ID.
                return system;
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public SystemData CreateSystem(SystemData system)", exception);
            }
        }

        /// <summary>
        /// Inserts a system whose ID the caller already holds, sending system.ID as _id_system
        /// alongside the same fields CreateSystem sends. It returns nothing, since no key is read
        /// back.
        /// </summary>
        public void CreateSystemExtended(SystemData system)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.CreateSystemExtended);

                    // The caller must set system.ID first; this is the only create path that sends
                    // it.
                    IDatabaseCommand databaseCommandAddParameter0 = databaseCommand.AddParameter("_id_system", DatabaseParameterFieldType.Integer, system.ID);
                    IDatabaseCommand databaseCommandAddParameter1 = databaseCommand.AddParameter("_system_number", DatabaseParameterFieldType.String, DataModelSizes.System.SystemNumber, system.SystemNumber);
                    IDatabaseCommand databaseCommandAddParameter2 = databaseCommand.AddParameter("_project", DatabaseParameterFieldType.String, DataModelSizes.System.Project, system.Project);
                    IDatabaseCommand databaseCommandAddParameter3 = databaseCommand.AddParameter("_version", DatabaseParameterFieldType.BigInteger, system.Version);
                    IDatabaseCommand databaseCommandAddParameter4 = databaseCommand.AddParameter("_notes", DatabaseParameterFieldType.String, system.Notes);
                    IDatabaseCommand databaseCommandAddParameter5 = databaseCommand.AddParameter("_customer_name", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerName);
                    IDatabaseCommand databaseCommandAddParameter6 = databaseCommand.AddParameter("_customer_address", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerAddress);
                    IDatabaseCommand databaseCommandAddParameter7 = databaseCommand.AddParameter("_customer_city", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerCity);
                    IDatabaseCommand databaseCommandAddParameter8 = databaseCommand.AddParameter("_customer_zip_code", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerZipCode);
                    IDatabaseCommand databaseCommandAddParameter9 = databaseCommand.AddParameter("_customer_country", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerCountry);
                    IDatabaseCommand databaseCommandAddParameter10 = databaseCommand.AddParameter("_customer_phone", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerPhone);
                    IDatabaseCommand databaseCommandAddParameter11 = databaseCommand.AddParameter("_customer_email", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerEmail);
                    IDatabaseCommand databaseCommandAddParameter12 = databaseCommand.AddParameter("_encryption_mode", DatabaseParameterFieldType.Byte, system.EncryptionMode);
                    IDatabaseCommand databaseCommandAddParameter13 = databaseCommand.AddParameter("_type", DatabaseParameterFieldType.Byte, system.Type);
                    IDatabaseCommand databaseCommandAddParameter14 = databaseCommand.AddParameter("_dst_enabled", DatabaseParameterFieldType.Boolean, system.DSTEnabled);
                    IDatabaseCommand databaseCommandAddParameter15 = databaseCommand.AddParameter("_branding_code", DatabaseParameterFieldType.Integer, system.BrandingCode);
                    IDatabaseCommand databaseCommandAddParameter16 = databaseCommand.AddParameter("_enable_approver_ckey", DatabaseParameterFieldType.Boolean, system.EnableApproverCKey);

                    // The call counts as successful only when Execute returns 1. Any other value,
                    // including 0, raises an exception that the catch wraps.
                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Exception of Transceiver layer - public void CreateSystemExtended(SystemData system) with databaseFaultData", null);
                    }
                }
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public void CreateSystemExtended(SystemData system)", exception);
            }
        }

        /// <summary>
        /// Rewrites the system identified by system.ID with the object's current field values.
        /// Success requires Execute to return exactly 1.
        /// </summary>
        public void UpdateSystem(SystemData system)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.UpdateSystem);

                    // system.ID selects the row to change, so it must hold a key, such as one set
                    // by CreateSystem, before this is called.
                    IDatabaseCommand databaseCommandAddParameter0 = databaseCommand.AddParameter("_id_system", DatabaseParameterFieldType.Integer, system.ID);
                    // Unlike the create methods, _system_number, _encryption_mode and _type are
                    // not bound here, so this call sends no new values for them.
                    IDatabaseCommand databaseCommandAddParameter2 = databaseCommand.AddParameter("_project", DatabaseParameterFieldType.String, DataModelSizes.System.Project, system.Project);
                    IDatabaseCommand databaseCommandAddParameter3 = databaseCommand.AddParameter("_version", DatabaseParameterFieldType.BigInteger, system.Version);
                    IDatabaseCommand databaseCommandAddParameter4 = databaseCommand.AddParameter("_notes", DatabaseParameterFieldType.String, system.Notes);
                    IDatabaseCommand databaseCommandAddParameter5 = databaseCommand.AddParameter("_customer_name", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerName);
                    IDatabaseCommand databaseCommandAddParameter6 = databaseCommand.AddParameter("_customer_address", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerAddress);
                    IDatabaseCommand databaseCommandAddParameter7 = databaseCommand.AddParameter("_customer_city", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerCity);
                    IDatabaseCommand databaseCommandAddParameter8 = databaseCommand.AddParameter("_customer_zip_code", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerZipCode);
                    IDatabaseCommand databaseCommandAddParameter9 = databaseCommand.AddParameter("_customer_country", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerCountry);
                    IDatabaseCommand databaseCommandAddParameter10 = databaseCommand.AddParameter("_customer_phone", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerPhone);
                    IDatabaseCommand databaseCommandAddParameter11 = databaseCommand.AddParameter("_customer_email", DatabaseParameterFieldType.String, DataModelSizes.System.CustomerName, system.CustomerEmail);
                    IDatabaseCommand databaseCommandAddParameter14 = databaseCommand.AddParameter("_dst_enabled", DatabaseParameterFieldType.Boolean, system.DSTEnabled);
                    IDatabaseCommand databaseCommandAddParameter15 = databaseCommand.AddParameter("_branding_code", DatabaseParameterFieldType.Integer, system.BrandingCode);
                    IDatabaseCommand databaseCommandAddParameter16 = databaseCommand.AddParameter("_enable_approver_ckey", DatabaseParameterFieldType.Boolean, system.EnableApproverCKey);

                    // A return value other than 1, such as 0, raises an exception even though the
                    // command itself ran.
                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Exception of Transceiver layer - public void UpdateSystem(SystemData system) with databaseFaultData", null);
                    }
                }
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public void UpdateSystem(SystemData system)", exception);
            }
        }

        /// <summary>
        /// Deletes the system with the given key. Execute must return exactly 1, so a result of 0
        /// throws rather than returning quietly.
        /// </summary>
        public void DeleteSystem(Int32 idSystem)
        {
            try
            {
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.Systems.DeleteSystem);

                    IDatabaseCommand databaseCommandAddParameter = databaseCommand.AddParameter("_id_system", DatabaseParameterFieldType.Integer, idSystem);

                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Exception of Transceiver layer - public void DeleteSystem(Int32 idSystem) with databaseFaultData", null);
                    }
                }
            }
            catch (Exception exception)
            {
                throw new DatabaseManagerBaseException("Exception of Transceiver layer - public void DeleteSystem(Int32 idSystem)", exception);
            }
        }
    }
}
