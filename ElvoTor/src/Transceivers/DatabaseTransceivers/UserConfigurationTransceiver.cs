/*
 * Reads, creates, updates and deletes per-user configuration rows keyed by a system id and a user
 * id, each through a stored procedure run on a connection from DatabaseManager that is disposed
 * when the method ends. Reading goes through the shared field indexer, which both shapes the query
 * result and turns the rows into a UserConfiguration. Reading a pair that has no row stores a
 * default UserConfiguration and hands that same object back, so later reads find a stored row. The
 * default insert, CreateUserConfiguration and UpdateUserConfiguration each send the same
 * twenty-one parameters, so a setting added to one must be added to all three. Failures surface as
 * DatabaseManagerBaseException, with any other exception kept as its inner exception.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.Managers.Database.Exceptions.Base;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers.Base;

namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    /// <summary>
    /// Transceiver class for retrieving user configuration.
    /// </summary>
    public class UserConfigurationTransceiver : TransceiverBase, IUserConfigurationTransceiver
    {
        /// <summary>
        /// One indexer per transceiver, reused by every GetUserConfiguration call: it is handed to
        /// ExecuteQuery to describe the result, and its Read then turns those rows into the
        /// returned object.
        /// </summary>
        private UserConfigurationFieldIndexer t_userConfigurationFieldIndexer = new UserConfigurationFieldIndexer();

        //---------CONSTRUCTORS--------------

        public UserConfigurationTransceiver()
        {
        }

        //------------------------------------
        #region IUserConfigurationTransceiver::Functions
        //---------PUBLIC-------------------

        /// <summary>
        /// Returns one set of user configuration from the database, creating a default one if none exists.
        /// </summary>
        /// <param name="idSystem">The idSystem to retrieve.</param>
        /// <param name="idUser">The idUser to retrieve.</param>
        /// <returns>User configuration details.</returns>
        public UserConfiguration GetUserConfiguration(int idSystem, int idUser)
        {
            try
            {
                // Assigned on both paths below, either to the defaults that were inserted or to
                // what the indexer reads.
                UserConfiguration userConfiguration = null;
                // The using block disposes the connection on every exit, including the early
                // return and any throw inside; the lookup and the default insert share this one
                // connection.
                using (IDatabaseConnection cn = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Only the two ids are sent to the lookup procedure, so the pair alone selects
                    // the configuration.
                    IDatabaseCommand cmd = cn.CreateCommand(StoredProcedureNames.UserConfiguration.GetUserConfiguration);
                    cmd.AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("@idUser",DatabaseParameterFieldType.Integer,idUser);

                    // Passing the indexer here makes the rows come back in the layout its Read
                    // expects further down.
                    IDatabaseRows dbRows = cmd.ExecuteQuery(t_userConfigurationFieldIndexer);
                    // An empty result is the only case that triggers the insert below; any other
                    // count goes to the indexer's Read instead.
                    if (dbRows.CountRows() == 0)
                    {
                        // A freshly constructed object supplies the default values; the same
                        // instance is both written to the database and returned, so the caller
                        // sees the values that were sent.
                        userConfiguration = new UserConfiguration();

                        // Create a default user configuration if one doesn't exist in the database
                        IDatabaseCommand createCmd = cn.CreateCommand(StoredProcedureNames.UserConfiguration.CreateUserConfiguration);
                        createCmd.AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);
                        createCmd.AddParameter("@idUser", DatabaseParameterFieldType.Integer, idUser);
                        // The nested Lockchart, CKeysLockchart and Lists objects are dereferenced
                        // directly, so if the constructor left any of them null the resulting
                        // exception would be wrapped by the generic catch below.
                        createCmd.AddParameter("@LockchartHeaderExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.HeaderExpanded);
                        // Splitter positions go as Double, while zoom and the ShowStates and
                        // ShowStructure values go as Integer; these types must match those used in
                        // the create and update methods.
                        createCmd.AddParameter("@LockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterLeft);
                        createCmd.AddParameter("@LockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterTop);
                        createCmd.AddParameter("@LockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.Lockchart.ZoomValue);
                        createCmd.AddParameter("@LockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.Flipped);
                        createCmd.AddParameter("@CKeysLockchartHeaderExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.HeaderExpanded);
                        createCmd.AddParameter("@CKeysLockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterLeft);
                        createCmd.AddParameter("@CKeysLockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterTop);
                        createCmd.AddParameter("@CKeysLockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.CKeysLockchart.ZoomValue);
                        createCmd.AddParameter("@CKeysLockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.Flipped);
                        createCmd.AddParameter("@ListsKeyListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.KeyListShowAll);
                        createCmd.AddParameter("@ListsCylinderListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.CylinderListShowAll);
                        createCmd.AddParameter("@ListsLockchartShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowAll);
                        createCmd.AddParameter("@ListsLockchartShowOnlyElectronic", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowOnlyElectronic);
                        createCmd.AddParameter("@ListsPersonListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.PersonListShowAll);
                        createCmd.AddParameter("@ListsRemoteListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.RemoteListShowAll);
                        createCmd.AddParameter("@ListsLockchartShowStates", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStates);
                        createCmd.AddParameter("@ListsLockchartShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStructure);
                        createCmd.AddParameter("@ListsKeyListShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.KeyListShowStructure);
                        // The value Execute returns must be exactly 1; a result of 0, or of 2,
                        // counts as failure, and the method throws rather than return defaults
                        // that may not have been saved.
                        if (createCmd.Execute() != 1)
                        {
                            throw new DatabaseManagerBaseException("Failed to create user configuration.");
                        }

                        // Returning here skips the Read below, since dbRows held no rows to read.
                        return userConfiguration;
                    }

                    // Read receives the rows from the lookup; if more than one row came back,
                    // which one it uses is decided inside the indexer, not here.
                    userConfiguration = t_userConfigurationFieldIndexer.Read(dbRows);
                }

                // Reached only when the lookup found at least one row.
                return userConfiguration;
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Exceptions already of this type, including the "Failed to create" one thrown
                // above, pass straight through without another wrapper, so callers see the
                // specific message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Anything else, such as a connection failure or a null nested object, is wrapped
                // with this context message and kept as the inner exception.
                throw new DatabaseManagerBaseException("An exception occured trying to get the user configuration from the database.", ex);
            }
        }

        /// <summary>
        /// Creates a new UserConfiguration in the database.
        /// </summary>
        /// <param name="idSystem">The idSystem to associate with the user configuration.</param>
        /// <param name="idUser">The idUser to associate with the user configuration.</param>
        /// <param name="userConfiguration">The user configuration details to create a new UserConfiguration from.</param>
        public void CreateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            try
            {
                // No lookup is made first, so whether a row already exists for the pair is left to
                // the procedure; its outcome shows up either as an exception wrapped below or as a
                // result other than 1.
                using (IDatabaseConnection cn = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand cmd = cn.CreateCommand(StoredProcedureNames.UserConfiguration.CreateUserConfiguration);
                    cmd.AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("@idUser", DatabaseParameterFieldType.Integer, idUser);
                    // A null userConfiguration, or a null Lockchart, CKeysLockchart or Lists,
                    // fails on this and the following lines and is reported through the generic
                    // wrapper below rather than as an argument error.
                    cmd.AddParameter("@LockchartHeaderExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.HeaderExpanded);
                    cmd.AddParameter("@LockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterLeft);
                    cmd.AddParameter("@LockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterTop);
                    cmd.AddParameter("@LockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.Lockchart.ZoomValue);
                    cmd.AddParameter("@LockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.Flipped);
                    cmd.AddParameter("@CKeysLockchartHeaderExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.HeaderExpanded);
                    cmd.AddParameter("@CKeysLockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterLeft);
                    cmd.AddParameter("@CKeysLockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterTop);
                    cmd.AddParameter("@CKeysLockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.CKeysLockchart.ZoomValue);
                    cmd.AddParameter("@CKeysLockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.Flipped);
                    cmd.AddParameter("@ListsKeyListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.KeyListShowAll);
                    cmd.AddParameter("@ListsCylinderListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.CylinderListShowAll);
                    cmd.AddParameter("@ListsLockchartShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowAll);
                    cmd.AddParameter("@ListsLockchartShowOnlyElectronic", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowOnlyElectronic);
                    cmd.AddParameter("@ListsPersonListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.PersonListShowAll);
                    cmd.AddParameter("@ListsRemoteListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.RemoteListShowAll);
                    cmd.AddParameter("@ListsLockchartShowStates", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStates);
                    cmd.AddParameter("@ListsLockchartShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStructure);
                    cmd.AddParameter("@ListsKeyListShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.KeyListShowStructure);
                    // Same rule as the default insert in GetUserConfiguration: anything other than
                    // exactly 1 is treated as a failed create.
                    if (cmd.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Failed to create user configuration.");
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // The "Failed to create" exception above leaves the method unchanged instead of
                // being wrapped a second time.
                throw ex;
            }
            catch (Exception ex)
            {
                // Other exceptions, including a null reference from the parameter lines, get this
                // message with the original as inner exception.
                throw new DatabaseManagerBaseException("An exception occured trying to create the user configuration.", ex);
            }
        }

        /// <summary>
        /// Updates the UserConfiguration to the given user configuration details.
        /// </summary>
        /// <param name="idSystem">The idSystem to update the user configuration for.</param>
        /// <param name="idUser">The idUser to update the user configuration for.</param>
        /// <param name="userConfiguration">The user configuration to update to.</param>
        public void UpdateUserConfiguration(int idSystem, int idUser, UserConfiguration userConfiguration)
        {
            try
            {
                using (IDatabaseConnection cn = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Same parameter names, types and order as the create path; only the procedure
                    // differs.
                    IDatabaseCommand cmd = cn.CreateCommand(StoredProcedureNames.UserConfiguration.UpdateUserConfiguration);
                    cmd.AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("@idUser", DatabaseParameterFieldType.Integer, idUser);
                    cmd.AddParameter("@LockchartHeaderExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.HeaderExpanded);
                    cmd.AddParameter("@LockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterLeft);
                    cmd.AddParameter("@LockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.Lockchart.SplitterTop);
                    cmd.AddParameter("@LockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.Lockchart.ZoomValue);
                    cmd.AddParameter("@LockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.Lockchart.Flipped);
                    cmd.AddParameter("@CKeysLockchartHeaderExpanded", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.HeaderExpanded);
                    cmd.AddParameter("@CKeysLockchartSplitterLeft", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterLeft);
                    cmd.AddParameter("@CKeysLockchartSplitterTop", DatabaseParameterFieldType.Double, userConfiguration.CKeysLockchart.SplitterTop);
                    cmd.AddParameter("@CKeysLockchartZoomValue", DatabaseParameterFieldType.Integer, userConfiguration.CKeysLockchart.ZoomValue);
                    cmd.AddParameter("@CKeysLockchartFlipped", DatabaseParameterFieldType.Boolean, userConfiguration.CKeysLockchart.Flipped);
                    cmd.AddParameter("@ListsKeyListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.KeyListShowAll);
                    cmd.AddParameter("@ListsCylinderListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.CylinderListShowAll);
                    cmd.AddParameter("@ListsLockchartShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowAll);
                    cmd.AddParameter("@ListsLockchartShowOnlyElectronic", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.LockchartShowOnlyElectronic);
                    cmd.AddParameter("@ListsPersonListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.PersonListShowAll);
                    cmd.AddParameter("@ListsRemoteListShowAll", DatabaseParameterFieldType.Boolean, userConfiguration.Lists.RemoteListShowAll);
                    cmd.AddParameter("@ListsLockchartShowStates", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStates);
                    cmd.AddParameter("@ListsLockchartShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.LockchartShowStructure);
                    cmd.AddParameter("@ListsKeyListShowStructure", DatabaseParameterFieldType.Integer, userConfiguration.Lists.KeyListShowStructure);
                    // A result other than 1 throws, so update never falls back to creating a row;
                    // GetUserConfiguration is the path that inserts defaults for a missing pair.
                    if (cmd.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException("Failed to update user configuration.");
                    }
                }
            }
            catch (DatabaseManagerBaseException ex)
            {
                // Keeps the "Failed to update" message above from being wrapped again.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other exception, for example from a null userConfiguration, is wrapped with
                // this message.
                throw new DatabaseManagerBaseException("An exception occured trying to update the user configuration.", ex);
            }
        }

        /// <summary>
        /// Deletes all user configurations for the given user on the given system.
        /// </summary>
        /// <param name="idSystem">The idSystem of the user configurations to delete.</param>
        /// <param name="idUser">The idUser of the user configurations to delete.</param>
        public void DeleteUserConfiguration(int idSystem, int idUser)
        {
            // This method has only one catch, so every exception raised inside, including a
            // DatabaseManagerBaseException, is wrapped in a new one carrying this method's
            // message.
            try 
            {
                using (IDatabaseConnection cn = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Both ids are passed, limiting the delete to the one user on the one system.
                    IDatabaseCommand cmd = cn.CreateCommand(StoredProcedureNames.UserConfiguration.DeleteUserConfigurationByUser);
                    cmd.AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    cmd.AddParameter("@idUser", DatabaseParameterFieldType.Integer, idUser);
                    // The result is not checked, so deleting a pair that has no configuration
                    // completes without an error.
                    int rowsAffected = cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // Whatever failed, the caller receives a DatabaseManagerBaseException with the
                // original exception as its inner exception.
                throw new DatabaseManagerBaseException("An exception occured trying to delete the user configuration for the given user.", ex);
            }
        }

        /// <summary>
        /// Deletes all user configurations for the given system.
        /// </summary>
        /// <param name="idSystem">The idSystem to delete all user configurations for.</param>
        public void DeleteUserConfigurationBySystem(int idSystem)
        {
            // As in DeleteUserConfiguration, a single catch means every exception, of any type, is
            // wrapped once more.
            try
            {
                using (IDatabaseConnection cn = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    // Unlike DeleteUserConfiguration, no user id is sent, so the procedure
                    // receives only the system.
                    IDatabaseCommand cmd = cn.CreateCommand(StoredProcedureNames.UserConfiguration.DeleteUserConfigurationBySystem);
                    cmd.AddParameter("@idSystem", DatabaseParameterFieldType.Integer, idSystem);
                    // Not compared with any count, so a system with no stored configurations is
                    // deleted from without an error.
                    int rowsAffected = cmd.Execute();
                }
            }
            catch (Exception ex)
            {
                // Keeps the failure in the module's own exception type, with the cause as inner
                // exception.
                throw new DatabaseManagerBaseException("An exception occured trying to delete the user configuration for the given system.", ex);
            }
        }

        #endregion IUserConfigurationTransceiver::Functions

    }
}
