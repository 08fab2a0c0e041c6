/*
 * Moves KeyGroup records between the application and the database through stored procedures: it
 * reads all groups of a system, inserts one, updates one and deletes all groups of a system. Each
 * public method opens its own connection from DatabaseManager and builds a command for a named
 * procedure. It adds typed parameters taken from the KeyGroup or the system id, executes the
 * command and disposes the connection before leaving. The only shared state is the
 * KeyGroupFieldIndexer field, which both shapes the query result and turns each result row into a
 * KeyGroup. Failures leave every method as a DatabaseManagerBaseException tagged with the method
 * name.
 */
#region Using Directives

using ElvoTor.Managers.Database;
using System;
using System.Collections.ObjectModel;
using System.Linq;

using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;
using ElvoTor.Transceivers.Interfaces;

#endregion

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Represents the KeyGroups Transceiver class. Takes care of the Database calls for this specific kind of entity.
    /// </summary>
    public class KeyGroupsTransceiver : TransceiverBase, IKeyGroupsTransceiver
    {
        #region Properties

        /// <summary>
        /// Gets the FieldIndexer of the KeyGroup DataModel.
        /// </summary>
        private KeyGroupFieldIndexer m_KeyGroupFieldIndexer = new KeyGroupFieldIndexer();

        #endregion

        #region Public methods

        /// <summary>
        /// Public method that gets all the key groups from the specified system.
        /// </summary>
        /// <param name="idSystem">The system id we want to retrieve the key groups from.</param>
        /// <returns>An observable collection of key groups.</returns>
        public ObservableCollection<KeyGroup> GetKeyGroupsBySystem(Int32 idSystem)
        {
            // Created before the query, so a system with no rows yields an empty collection rather
            // than null.
            ObservableCollection<KeyGroup> keyGroups = new ObservableCollection<KeyGroup>();

            // The try encloses the using block, so an exception raised while the connection is
            // being disposed is wrapped as well.
            try
            {
                using (IDatabaseConnection dbConnection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = dbConnection.CreateCommand(StoredProcedureNames.KeyGroups.GetKeyGroupsBySystem);
                    IDatabaseCommand param = command.AddParameter(DataModelFieldNames.KeyGroups.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                    IDatabaseRows results = command.ExecuteQuery(m_KeyGroupFieldIndexer);
                    // Counts down from CountRows() to 1, so the count only fixes how many rows are
                    // read. For 3 rows, keygroup takes 3, 2 and 1, and three KeyGroups are added.
                    // A count of 0 skips the loop entirely.
                    for (Int32 keygroup = results.CountRows(); keygroup > 0; --keygroup)
                    {
                        // Read is called before NextRow on each pass, so each row is consumed
                        // before the cursor moves on. Swapping the two would skip the row the
                        // result starts on.
                        KeyGroup kg = m_KeyGroupFieldIndexer.Read(results);
                        keyGroups.Add(kg);

                        results.NextRow();
                    }
                }

                // Reached only after the using block has closed the connection, so the caller gets
                // a fully built collection.
                return keyGroups;
            }
            catch (Exception exc)
            {
                // Any failure, from opening the connection to reading rows, is rethrown with this
                // tag, and the original exception becomes the inner exception.
                throw new DatabaseManagerBaseException("[KeyGroupsManager::GetKeyGroupsBySystem]", exc);
            }
        }

        /// <summary>
        /// Method that instructs the manager to create a new KeyGroup row in the database.
        /// </summary>
        /// <param name="keyGroup">The keygroup to create.</param>
        public void CreateKeyGroup(ElvoTor.DataModel.KeyGroup keyGroup)
        {
            // Here the try sits inside the using block, so the connection is disposed whenever an
            // exception leaves the try.
            using (IDatabaseConnection dbConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = dbConnection.CreateCommand(StoredProcedureNames.KeyGroups.CreateKeyGroup);

                    // Twelve parameters carry the KeyGroup fields. The length-limited strings
                    // IDExternal and Name use the overload that also takes a size from
                    // DataModelSizes, while Notes is passed without one.
                    IDatabaseCommand param1 = command.AddParameter(DataModelFieldNames.KeyGroups.IDSystem, DatabaseParameterFieldType.Integer, keyGroup.IDSystem);
                    IDatabaseCommand param2 = command.AddParameter(DataModelFieldNames.KeyGroups.ID, DatabaseParameterFieldType.Integer, keyGroup.ID);
                    IDatabaseCommand param3 = command.AddParameter(DataModelFieldNames.KeyGroups.IDExternal, DatabaseParameterFieldType.String, DataModelSizes.KeyGroups.IDExternal, keyGroup.IDExternal);
                    IDatabaseCommand param4 = command.AddParameter(DataModelFieldNames.KeyGroups.IDKeyLine, DatabaseParameterFieldType.Integer, keyGroup.IDKeyLine);
                    IDatabaseCommand param5 = command.AddParameter(DataModelFieldNames.KeyGroups.Name, DatabaseParameterFieldType.String, DataModelSizes.KeyGroups.Name, keyGroup.Name);
                    IDatabaseCommand param6 = command.AddParameter(DataModelFieldNames.KeyGroups.Notes, DatabaseParameterFieldType.String, keyGroup.Notes);
                    IDatabaseCommand param7 = command.AddParameter(DataModelFieldNames.KeyGroups.ElectronicKeyQty, DatabaseParameterFieldType.Integer, keyGroup.ElectronicKeyQty);
                    IDatabaseCommand param8 = command.AddParameter(DataModelFieldNames.KeyGroups.CLIQGroup, DatabaseParameterFieldType.Integer, keyGroup.CLIQGroup);
                    IDatabaseCommand param9 = command.AddParameter(DataModelFieldNames.KeyGroups.CLIQFCode, DatabaseParameterFieldType.Byte, keyGroup.CLIQFCode);
                    IDatabaseCommand param10 = command.AddParameter(DataModelFieldNames.KeyGroups.Status, DatabaseParameterFieldType.Byte, keyGroup.Status);
                    IDatabaseCommand param11 = command.AddParameter(DataModelFieldNames.KeyGroups.GroupSIDWrong, DatabaseParameterFieldType.Boolean, keyGroup.GroupSIDWrong);
                    IDatabaseCommand param12 = command.AddParameter(DataModelFieldNames.KeyGroups.GroupPosition, DatabaseParameterFieldType.Integer, keyGroup.GroupPosition);

                    // Execute returns the number of affected rows, which is the only success check
                    // this method makes.
                    Int32 rows = command.Execute();

                    // Exactly one row must be inserted. A count of 0 or of 2 both count as failure
                    // and throw an exception with no inner exception.
                    if (rows != 1)
                    {
                        throw new DatabaseManagerBaseException("[KeyGroupsManager::CreateKeyGroup] Couldn't create the keygroup.", null);
                    }
                }
                catch (DatabaseManagerBaseException exc)
                {
                    // Exceptions already of this type, including the row-count one above, pass
                    // through unchanged so they are not nested inside a second
                    // DatabaseManagerBaseException.
                    throw exc;
                }
                catch (Exception exc)
                {
                    // Any other error, such as a failure in CreateCommand or Execute, is wrapped
                    // with the method tag.
                    throw new DatabaseManagerBaseException("[KeyGroupsManager::CreateKeyGroup]", exc);
                }
            }
        }

        /// <summary>
        /// Method that instructs the manager to update an existing KeyGroup in the database.
        /// </summary>
        /// <param name="keyGroup">The keygroup to update.</param>
        public void UpdateKeyGroup(ElvoTor.DataModel.KeyGroup keyGroup)
        {
            using (IDatabaseConnection dbConnection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = dbConnection.CreateCommand(StoredProcedureNames.KeyGroups.UpdateKeyGroup);

                    // Ten parameters are sent. Unlike CreateKeyGroup, IDExternal and CLIQFCode are
                    // left out, and IDKeyLine is added last rather than right after IDExternal.
                    IDatabaseCommand param1 = command.AddParameter(DataModelFieldNames.KeyGroups.IDSystem, DatabaseParameterFieldType.Integer, keyGroup.IDSystem);
                    IDatabaseCommand param2 = command.AddParameter(DataModelFieldNames.KeyGroups.ID, DatabaseParameterFieldType.Integer, keyGroup.ID);
                    IDatabaseCommand param3 = command.AddParameter(DataModelFieldNames.KeyGroups.Name, DatabaseParameterFieldType.String, DataModelSizes.KeyGroups.Name, keyGroup.Name);
                    IDatabaseCommand param4 = command.AddParameter(DataModelFieldNames.KeyGroups.Notes, DatabaseParameterFieldType.String, keyGroup.Notes);
                    IDatabaseCommand param5 = command.AddParameter(DataModelFieldNames.KeyGroups.ElectronicKeyQty, DatabaseParameterFieldType.Integer, keyGroup.ElectronicKeyQty);
                    IDatabaseCommand param6 = command.AddParameter(DataModelFieldNames.KeyGroups.CLIQGroup, DatabaseParameterFieldType.Integer, keyGroup.CLIQGroup);
                    IDatabaseCommand param7 = command.AddParameter(DataModelFieldNames.KeyGroups.Status, DatabaseParameterFieldType.Byte, keyGroup.Status);
                    IDatabaseCommand param8 = command.AddParameter(DataModelFieldNames.KeyGroups.GroupSIDWrong, DatabaseParameterFieldType.Boolean, keyGroup.GroupSIDWrong);
                    IDatabaseCommand param9 = command.AddParameter(DataModelFieldNames.KeyGroups.GroupPosition, DatabaseParameterFieldType.Integer, keyGroup.GroupPosition);
                    IDatabaseCommand param10 = command.AddParameter(DataModelFieldNames.KeyGroups.IDKeyLine, DatabaseParameterFieldType.Integer, keyGroup.IDKeyLine);

                    Int32 rows = command.Execute();

                    // Any affected count other than one throws, with the same pass-through and
                    // wrapping rules as CreateKeyGroup.
                    if (rows != 1)
                    {
                        throw new DatabaseManagerBaseException("[KeyGroupsManager::UpdateKeyGroup] Couldn't update the keygroup.", null);
                    }
                }
                catch (DatabaseManagerBaseException exc)
                {
                    throw exc;
                }
                catch (Exception exc)
                {
                    throw new DatabaseManagerBaseException("[KeyGroupsManager::UpdateKeyGroup]", exc);
                }
            }
        }

        /// <summary>
        /// Method that instructs the manager to delete all the keygroups from an specified system.
        /// </summary>
        /// <param name="idSystem">The system id.</param>
        public void DeleteKeyGroupsBySystem(Int32 idSystem)
        {
            // Opened outside any using block. The finally below disposes it whether the command
            // succeeds or throws.
            IDatabaseConnection dbConnection = DatabaseManager.GenerateDatabaseConnection(true);

            try
            {
                IDatabaseCommand command = dbConnection.CreateCommand(StoredProcedureNames.KeyGroups.DeleteKeyGroupsBySystem);
                IDatabaseCommand commParam = command.AddParameter(DataModelFieldNames.KeyGroups.IDSystem, DatabaseParameterFieldType.Integer, idSystem);

                // No particular row count is required, so a system that has no key groups
                // completes without an exception.
                Int32 rows = command.Execute();
            }
            catch (Exception exc)
            {
                // Any error from creating or running the command is wrapped with the method tag.
                // The connection is still disposed by the finally block.
                throw new DatabaseManagerBaseException("[KeyGroupsManager::DeleteKeyGroupsBySystem]", exc);
            }
            finally
            {
                // If GenerateDatabaseConnection returned null, CreateCommand fails inside the try
                // and that failure is wrapped. This check then keeps Dispose from throwing a
                // second NullReferenceException over it.
                if (dbConnection != null)
                {
                    dbConnection.Dispose();
                }
            }
        }
        #endregion
    }
}
