using System;
using System.Collections.ObjectModel;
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

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    ///<summary>
    ///CLIQCylinderGroupsTransceiver contains CRUD methods for the CLIQCylinderGroup model
    ///</summary>
    public class CLIQCylinderGroupsTransceiver : TransceiverBase, ICLIQCylinderGroupsTransceiver
    {
        ///<summary>
        /// <para>Field indexer for the CLIQCylinderGroup model.</para>
        /// Stores an index assignment for each of the fields of the objects.
        ///</summary>
        private CLIQCylinderGroupFieldIndexer fieldIndexer = new CLIQCylinderGroupFieldIndexer();

        ///<summary>
        ///Default constructor.
        ///</summary>
        public CLIQCylinderGroupsTransceiver()
        {

        }

        /// <summary>
        ///  Retrieves all objects of type CLIQCylinderGroup from the Database that belong to the given system.
        /// </summary>
        /// <param name="idSystem">The System ID of the CLIQCylinderGroups to retrieve.</param>
        /// <returns>An ObservableCollection of CLIQCylinderGroup objects.</returns>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at data retrieval, handling or type conversion.</exception>
        public ObservableCollection<CLIQCylinderGroup> GetCLIQCylinderGroupsBySystem(int idSystem)
        {
            // The collection is built up here and only returned once the connection has been
            // disposed; an empty result set yields an empty collection, never null.
            ObservableCollection<CLIQCylinderGroup> cliqCylinderGroups = new ObservableCollection<CLIQCylinderGroup>();
            try
            {
                // Any failure from opening the connection onward, including reading rows, is
                // wrapped as a DatabaseManagerBaseException with the original exception as inner
                // cause.
                using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.CLIQCylinderGroups.GetCLIQCylinderGroupsBySystem);

                    databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows databaseRows = databaseCommand.ExecuteQuery(fieldIndexer);

                    // The loop counts from 1 to CountRows() only to run once per row; the row data
                    // comes from the cursor, which begins on the first row and is advanced by
                    // NextRow() after each read.
                    for (int i = 1; i <= databaseRows.CountRows(); i++)
                    {
                        // The indexer handed to ExecuteQuery is the same one that reads here, so
                        // its field positions match the columns the query returned.
                        CLIQCylinderGroup cliqCylinderGroup = fieldIndexer.Read(databaseRows);
                        cliqCylinderGroups.Add(cliqCylinderGroup);

                        // NextRow() must follow Read(); moving it earlier would skip the first row
                        // and read past the last one.
                        databaseRows.NextRow();
                    }
                }
                return cliqCylinderGroups;

            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("Could not retrieve the system's CLIQCylinderGroups!", e);
            }
        }

        /// <summary>
        ///  Inserts a CLIQCylinderGroup object's data into the database as a new entry.
        /// </summary>
        /// <param name="cliqCylinderGroup">The CLIQCylinderGroup object to be saved into the database.</param>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at insert.</exception>
        public void CreateCLIQCylinderGroup(CLIQCylinderGroup cliqCylinderGroup)
        {
            // Here the try sits inside the using, so a failure while opening the connection is not
            // caught or wrapped by this method.
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.CLIQCylinderGroups.CreateCLIQCylinderGroup);

                    databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, cliqCylinderGroup.IDSystem);
                    databaseCommand.AddParameter("@id", DatabaseParameterFieldType.Integer, cliqCylinderGroup.ID);
                    databaseCommand.AddParameter("@id_external", DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.IDExternal, cliqCylinderGroup.IDExternal);
                    databaseCommand.AddParameter("@name", DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.Name, cliqCylinderGroup.Name);
                    databaseCommand.AddParameter("@device_type", DatabaseParameterFieldType.Integer, cliqCylinderGroup.DeviceType);
                    databaseCommand.AddParameter("@future_planned", DatabaseParameterFieldType.Boolean, cliqCylinderGroup.FuturePlanned);
                    databaseCommand.AddParameter("@gr", DatabaseParameterFieldType.Integer, cliqCylinderGroup.GR);
                    databaseCommand.AddParameter("@accesses_index", DatabaseParameterFieldType.Integer, cliqCylinderGroup.AccessesIndex);
                    // Exactly one affected row counts as success; zero rows, or more than one,
                    // fails, as in the case of a duplicate key that the procedure ignores.
                    if (databaseCommand.Execute() != 1)
                    {
                        // This is thrown with no inner exception, so it reaches the caller through
                        // the rethrow below rather than being wrapped a second time.
                        throw new DatabaseManagerBaseException("Could not insert CLIQCylinderGroup. Returned Execute() result is not 1.", null);
                    }
                    return;
                }
                catch (DatabaseManagerBaseException databaseManagerException)
                {
                    // Rethrowing keeps the message about the row count, which the general catch
                    // would otherwise replace; throw with a variable resets the stack trace to
                    // this line.
                    throw databaseManagerException;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Could not insert CLIQCylinderGroup into the Server!", e);
                }
            }
        }

        /// <summary>
        ///  Updates an existing data entry with the passed CLIQCylinderGroup object's data.
        /// </summary>
        /// <param name="cliqCylinderGroup">The CLIQCylinderGroup object whose data will update the Database.</param>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at update.</exception>
        public void UpdateCLIQCylinderGroup(CLIQCylinderGroup cliqCylinderGroup)
        {
            using (IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.CLIQCylinderGroups.UpdateCLIQCylinderGroup);

                    databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, cliqCylinderGroup.IDSystem);
                    databaseCommand.AddParameter("@id", DatabaseParameterFieldType.Integer, cliqCylinderGroup.ID);
                    databaseCommand.AddParameter("@id_external", DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.IDExternal, cliqCylinderGroup.IDExternal);
                    databaseCommand.AddParameter("@name", DatabaseParameterFieldType.String, DataModelSizes.CylinderGroups.Name, cliqCylinderGroup.Name);
                    databaseCommand.AddParameter("@device_type", DatabaseParameterFieldType.Integer, cliqCylinderGroup.DeviceType);
                    databaseCommand.AddParameter("@future_planned", DatabaseParameterFieldType.Boolean, cliqCylinderGroup.FuturePlanned);
                    databaseCommand.AddParameter("@gr", DatabaseParameterFieldType.Integer, cliqCylinderGroup.GR);
                    databaseCommand.AddParameter("@accesses_index", DatabaseParameterFieldType.Integer, cliqCylinderGroup.AccessesIndex);
                    // If no group matches IDSystem and ID, zero rows are affected, so updating a
                    // group that is missing is reported as an error, not ignored.
                    if (databaseCommand.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Could not update CLIQCylinderGroup. Returned Execute() result is not 1.", null);
                    }
                    return;
                }
                catch (DatabaseManagerBaseException databaseManagerException)
                {
                    throw databaseManagerException;
                }
                catch (Exception e)
                {
                    throw new DatabaseManagerBaseException("Could not update CLIQCylinderGroup on the Server!", e);
                }
            }
        }


        /// <summary>
        ///  Deletes all  CLIQCylinderGroup objects' data from the database matching the IDSystem.
        /// </summary>
        /// <param name="idSystem">The System ID of the CLIQCylinderGroups that need to be deleted from the Database.</param>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at delete.</exception>
        public void DeleteCLIQCylinderGroupsBySystem(int idSystem)
        {
            // The connection is disposed in finally. It is opened outside the try, so a failure to
            // open it reaches the caller unwrapped.
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.CLIQCylinderGroups.DeleteCLIQCylinderGroupsBySystem);

                databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, idSystem);
                // The affected row count is not checked, so deleting a system with no groups
                // succeeds quietly.
                int rowCount = databaseCommand.Execute();
                return;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("Could not delete CLIQCylinderGroups from the Server!", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }


        /// <summary>
        ///  Deletes one CLIQCylinderGroup objects' data from the database matching the IDSystem and ID.
        /// </summary>
        /// <param name="cliqCylinderGroup">The CLIQCylinderGroup object to be deleted from the database.</param>
        /// <exception cref="DatabaseManagerBaseException">The connection type to the server could not be generated or an exception arises at delete.</exception>
        public void DeleteCLIQCylinderGroup(CLIQCylinderGroup cliqCylinderGroup)
        {
            IDatabaseConnection databaseConnection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand databaseCommand = databaseConnection.CreateCommand(StoredProcedureNames.CLIQCylinderGroups.DeleteCLIQCylinderGroup);

                databaseCommand.AddParameter("@id_system", DatabaseParameterFieldType.Integer, cliqCylinderGroup.IDSystem);
                databaseCommand.AddParameter("@id", DatabaseParameterFieldType.Integer, cliqCylinderGroup.ID);
                // No row count is required here, so deleting a group that has already gone does
                // not raise an error.
                int rowCount = databaseCommand.Execute();
                return;
            }
            catch (Exception e)
            {
                throw new DatabaseManagerBaseException("Could not delete CLIQCylinderGroup from the Server!", e);
            }
            finally
            {
                databaseConnection?.Dispose();
            }
        }
    }
}
