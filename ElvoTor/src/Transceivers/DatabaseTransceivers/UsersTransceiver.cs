/*
 * Reads and writes user records, passwords and access rights through stored procedures, opening
 * one short-lived database connection per call. Each method gets a connection from
 * DatabaseManager, builds a command with chained AddParameter calls, runs it, and disposes the
 * connection on the way out. Query results become User objects through the shared
 * UserFieldIndexer, while rights travel as a byte array converted by UserRightsParser. Failures
 * leave as DatabaseManagerBaseException: row-count errors raised here pass through unchanged, and
 * any other exception is wrapped with a message from StringTable.
 */
namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    using ElvoTor.DataModel;
    using ElvoTor.DataModel.Sizes;
    using ElvoTor.Managers.Database.DBStoredProcedureNames;
    using ElvoTor.Managers.Database.Exceptions.Base;
    using ElvoTor.Managers.Database.FieldIndexers;
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.Database.Types;
    using ElvoTor.Transceivers.DatabaseTransceivers.Base;
    using ElvoTor.ViewModels.Views.Users;
    using ElvoTor.Utils.Security;
    using ElvoTor.Types.User;
    using ElvoTor.Transceivers.Interfaces;
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Holds no per-call state beyond the field indexer, so every operation is self-contained and
    /// can be called in any order.
    /// </summary>
    public class UsersTransceiver : TransceiverBase, IUsersTransceiver
    {
        /// <summary>
        /// One indexer is reused by every query in this instance. It is handed to ExecuteQuery to
        /// map the result columns and then used by Read to build a User from the current row.
        /// </summary>
        UserFieldIndexer userFieldIndexer = new UserFieldIndexer();

        public UsersTransceiver()
        {
        }

        /// <summary>
        /// Returns every user of one system, in the order the procedure yields them. If the system
        /// has no users, the result is an empty collection rather than null.
        /// </summary>
        public ObservableCollection<User> GetUsersBySystem(int idSystem)
        {
            ObservableCollection<User> users = new ObservableCollection<User>();

            try
            {
                User user = null;

                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.GetUsersBySystem).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, idSystem);
                    IDatabaseRows rows = command.ExecuteQuery(userFieldIndexer);
                    int rowCount = rows.CountRows();
                    // The row count is taken once up front and the loop reads the current row
                    // before advancing. This assumes the row set starts positioned on the first
                    // row; for 3 rows it reads, advances, reads, advances, reads, advances.
                    for (int i = 0; i < rowCount; i++)
                    {
                        user = userFieldIndexer.Read(rows);
                        users.Add(user);
                        rows.NextRow();
                    }
                }

                return users;
            }
            catch (Exception ex)
            {
                // Any failure, including one while opening the connection, is wrapped so callers
                // only need to catch DatabaseManagerBaseException.
                throw new DatabaseManagerBaseException(StringTable.Get(147188), ex);
            }
        }

        /// <summary>
        /// Looks a user up by system and user ID together, so the same user ID under another system
        /// is not matched.
        /// </summary>
        public User GetUserByID(int idSystem, int idUser)
        {
            try
            {
                User user = null;

                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.GetUserByID).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, idSystem).AddParameter(StringTable.Get(104804), DatabaseParameterFieldType.Integer, idUser);
                    IDatabaseRows rows = command.ExecuteQuery(userFieldIndexer);
                    // No matching row means null, not an exception; callers must check for it.
                    if (rows.CountRows() == 0)
                    {
                        return null;
                    }
                    // Only the first row is read; any further rows are ignored.
                    user = userFieldIndexer.Read(rows);
                }

                return user;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(StringTable.Get(147257), ex);
            }
        }

        /// <summary>
        /// Inserts a user whose ID is supplied by the caller along with the system ID, and expects
        /// the procedure to report exactly one affected row.
        /// </summary>
        public void CreateUser(User user)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                // The try sits inside the using, so the connection is disposed even when one of
                // the exceptions below is thrown.
                try
                {
                    // The name is sent with the length limit from DataModelSizes, while notes and
                    // language go without an explicit size.
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.CreateUser).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, user.IDSystem).AddParameter(StringTable.Get(104804), DatabaseParameterFieldType.Integer, user.ID).AddParameter(StringTable.Get(51787), DatabaseParameterFieldType.String, DataModelSizes.Users.Name, user.Name).AddParameter(StringTable.Get(71842), DatabaseParameterFieldType.Byte, user.Status).AddParameter(StringTable.Get(102794), DatabaseParameterFieldType.Byte, user.Role).AddParameter(StringTable.Get(147332), DatabaseParameterFieldType.Integer, user.IDEmployee).AddParameter(StringTable.Get(52269), DatabaseParameterFieldType.String, user.Notes).AddParameter(StringTable.Get(147353), DatabaseParameterFieldType.String, user.Language).AddParameter(StringTable.Get(110370), DatabaseParameterFieldType.Integer, user.IDCKey);
                    // Any count other than 1, such as 0 from a procedure that skipped the insert,
                    // is treated as a failure.
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(StringTable.Get(147370), null);
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(StringTable.Get(147463), ex);
                }
            }
        }

        public void UpdateUser(User user)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    // Takes the same parameters as CreateUser except the employee ID, so an
                    // employee change on the User object is not written by this update.
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.UpdateUser).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, user.IDSystem).AddParameter(StringTable.Get(104804), DatabaseParameterFieldType.Integer, user.ID).AddParameter(StringTable.Get(51787), DatabaseParameterFieldType.String, DataModelSizes.Users.Name, user.Name).AddParameter(StringTable.Get(71842), DatabaseParameterFieldType.Byte, user.Status).AddParameter(StringTable.Get(102794), DatabaseParameterFieldType.Byte, user.Role).AddParameter(StringTable.Get(52269), DatabaseParameterFieldType.String, user.Notes).AddParameter(StringTable.Get(147353), DatabaseParameterFieldType.String, user.Language).AddParameter(StringTable.Get(110370), DatabaseParameterFieldType.Integer, user.IDCKey);
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(StringTable.Get(147536), null);
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(StringTable.Get(147629), ex);
                }
            }
        }

        /// <summary>
        /// Deletes a single user identified by system and user ID; the other fields of the User
        /// object are not sent.
        /// </summary>
        public void DeleteUser(User user)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.DeleteUserByID).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, user.IDSystem).AddParameter(StringTable.Get(104804), DatabaseParameterFieldType.Integer, user.ID);
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(StringTable.Get(147702), null);
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(StringTable.Get(147795), ex);
                }
            }
        }

        /// <summary>
        /// Removes all users of a system. The affected row count is not checked, so a system with
        /// no users completes without error, unlike DeleteUser, which demands exactly one row.
        /// </summary>
        public void DeleteUsersBySystem(int idSystem)
        {
            // Opened outside a using, so the finally block below does the disposal; the null check
            // covers a connection that was never assigned.
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.DeleteUsersBySystem).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, idSystem);
                int affectedRows = command.Execute();
                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(StringTable.Get(147868), ex);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Stores the value from newPassword.GetData() for the user, limited to the size in
        /// DataModelSizes.Users.Password. The user ID goes under a different parameter key than in
        /// the insert, update and delete procedures.
        /// </summary>
        public void SetUserPassword(User user, ProtectedString newPassword)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.SetPassword).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, user.IDSystem).AddParameter(StringTable.Get(97680), DatabaseParameterFieldType.Integer, user.ID).AddParameter(StringTable.Get(147959), DatabaseParameterFieldType.String, DataModelSizes.Users.Password, newPassword.GetData());
                    if (command.Execute() != 1)
                    {
                        throw new DatabaseManagerBaseException(StringTable.Get(147976), null);
                    }
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(StringTable.Get(148079), ex);
                }
            }
        }

        /// <summary>
        /// Serialises the rights with UserRightsParser.DataToRaw and stores the resulting bytes for
        /// the user. No row-count check is made, so any result from Execute counts as success.
        /// </summary>
        public void SetUserRights(int idSystem, int idUser, UserRightItems items)
        {
            IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true);
            try
            {
                byte[] rawRights = UserRightsParser.DataToRaw(items);
                IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.SetUserRights).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, idSystem).AddParameter(StringTable.Get(104804), DatabaseParameterFieldType.Integer, idUser).AddParameter(StringTable.Get(148162), DatabaseParameterFieldType.ByteArray, rawRights);
                int affectedRows = command.Execute();
                return;
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(StringTable.Get(148183), ex);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the stored rights blob and decodes it. The role is passed through so both the
        /// default rights and the decoding step can depend on it.
        /// </summary>
        public UserRightItems GetUserRights(int idSystem, int idUser, UserRole userRole)
        {
            // Starts as an empty array and is replaced by the stored bytes when a row exists.
            byte[] numArray = new byte[0];

            try
            {
                using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.GetUserRights).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, idSystem).AddParameter(StringTable.Get(104804), DatabaseParameterFieldType.Integer, idUser);
                    IDatabaseRows rows = command.ExecuteQuery();
                    if (rows.HasRows(1))
                    {
                        numArray = rows.GetBytes(0);
                    }
                    else
                    {
                        // With no stored rights, the defaults for this user and role are returned
                        // instead of an empty set.
                        return UserRightsParser.GetDefaultUserRights(idUser, userRole);
                    }

                    // Decoding starts from a fresh item for the user and role; RawToData fills it
                    // through the ref parameter before it is returned.
                    UserRightItems userRightItem = new UserRightItems(idUser, userRole);
                    UserRightsParser.RawToData(numArray, idUser, userRole, ref userRightItem);
                    return userRightItem;
                }
            }
            catch (Exception ex)
            {
                throw new DatabaseManagerBaseException(StringTable.Get(148262), ex);
            }
        }

        /// <summary>
        /// Returns whether the given plaintext matches the stored bcrypt hash. A wrong password
        /// yields false, while a missing user or a duplicate password row raises an exception.
        /// </summary>
        public bool AuthenticateUserPassword(User user, ProtectedString password)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseCommand command = connection.CreateCommand(StoredProcedureNames.Users.GetPassword).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, user.IDSystem).AddParameter(StringTable.Get(97680), DatabaseParameterFieldType.Integer, user.ID);
                    IDatabaseRows rows = command.ExecuteQuery();
                    // Exactly one row is required; zero or several rows are both reported as
                    // errors instead of a false result.
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException(StringTable.Get(148341), null);
                    }

                    string data = rows.GetString(0);
                    // BCrypt.Verify reads the salt and cost from the stored hash string itself, so
                    // no salt is stored or passed separately. A stored value that is not in bcrypt
                    // format makes Verify throw, and the general catch wraps that.
                    bool verify = BCrypt.Net.BCrypt.Verify(password.GetData(), data);
                    rows.Close();
                    return verify;
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(StringTable.Get(148446), ex);
                }
            }
        }

        /// <summary>
        /// Returns the stored password column as a string, using the same procedure and the same
        /// one-row rule as AuthenticateUserPassword.
        /// </summary>
        public string GetUserPassword(User user)
        {
            using (IDatabaseConnection connection = DatabaseManager.GenerateDatabaseConnection(true))
            {
                try
                {
                    IDatabaseRows rows = connection.CreateCommand(StoredProcedureNames.Users.GetPassword).AddParameter(StringTable.Get(99861), DatabaseParameterFieldType.Integer, user.IDSystem).AddParameter(StringTable.Get(97680), DatabaseParameterFieldType.Integer, user.ID).ExecuteQuery();
                    if (rows.CountRows() != 1)
                    {
                        throw new DatabaseManagerBaseException(StringTable.Get(148547), null);
                    }

                    // The string is read before the using block ends, while the connection is
                    // still open.
                    return rows.GetString(0);
                }
                catch (DatabaseManagerBaseException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    throw new DatabaseManagerBaseException(StringTable.Get(148634), ex);
                }
            }
        }
    }
}
