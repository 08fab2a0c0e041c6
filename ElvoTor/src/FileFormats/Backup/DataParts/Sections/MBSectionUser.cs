/*
 * Carries one user of a system through a backup, together with that user's stored password hash,
 * rights block and nested configuration and column sections. GetData fills the section from a User
 * and from database queries. Supervisors also get their separately held password, encrypted for
 * the backup and stored as hex. SaveData recreates the user under a given system ID, restores the
 * hash, and writes rights only for non-supervisors. For supervisors it re-registers the decrypted
 * password against a system number taken from the context's system list, then restores the nested
 * sections.
 */
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Managers.Database;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils;
using ElvoTor.Utils.Security;
using ElvoTor.Utils.Users;
using ElvoTor.ViewModels.Views.Users;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionUser : MBDataPart
    {
        private int m_IDSystem;
        private int m_ID;
        private int m_IDEmployee;
        private string m_Name;
        private byte m_Role;
        private byte m_Status;
        private string m_Notes;
        private string m_Language;

        private int m_IDCKey;

        /// <summary>
        /// Raw rights block, 80 zero bytes by default; GetData replaces it with the output of
        /// UserRightsParser.DataToRaw, and SaveData hands it back to RawToData.
        /// </summary>
        private byte[] m_UserRights;

        /// <summary>
        /// Hash read straight from the database in GetData and restored as is, wrapped in a
        /// ProtectedString, in SaveData.
        /// </summary>
        private string m_PasswordHash;

        /// <summary>
        /// Hex text of the supervisor password as encrypted for the backup; only supervisors get a
        /// value, and "" means there is nothing to restore.
        /// </summary>
        private string m_Password;

        /// <summary>
        /// Nested sections, created empty in the constructor, that GetData and SaveData fill and
        /// restore along with the user.
        /// </summary>
        private MBSectionUserConfigurations m_UserConfigurations;
        private MBSectionUserColumns m_UserColumns;

        public MBSectionUser()
        {
            m_IDSystem = 0;
            m_ID = 0;
            m_IDEmployee = 0;
            m_Name = "";
            m_Role = 0;
            m_Status = 0;
            m_Notes = "";
            m_Language = "";
            m_IDCKey = 0;
            m_PasswordHash = "";
            m_Password = "";
            m_UserConfigurations = new MBSectionUserConfigurations();
            m_UserColumns = new MBSectionUserColumns();
            m_UserRights = new byte[80];
        }

        public int IDSystem
        {
            get { return m_IDSystem; }
            set { m_IDSystem = value; }
        }

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public int IDEmployee
        {
            get { return m_IDEmployee; }
            set { m_IDEmployee = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public byte Role
        {
            get { return m_Role; }
            set { m_Role = value; }
        }

        public byte Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public string Notes
        {
            get { return m_Notes; }
            set { m_Notes = value; }
        }

        public string Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        public int IDCKey
        {
            get { return m_IDCKey; }
            set { m_IDCKey = value; }
        }

        public byte[] UserRights
        {
            get { return m_UserRights; }
            set { m_UserRights = value; }
        }

        public string PasswordHash
        {
            get { return m_PasswordHash; }
            set { m_PasswordHash = value; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        public MBSectionUserConfigurations UserConfigurations
        {
            get { return m_UserConfigurations; }
            set { m_UserConfigurations = value; }
        }

        public MBSectionUserColumns UserColumns
        {
            get { return m_UserColumns; }
            set { m_UserColumns = value; }
        }

        public void GetData(MBContext context, ElvoTor.DataModel.User user)
        {
            IDSystem = user.IDSystem;
            ID = user.ID;
            IDEmployee = user.IDEmployee;
            Name = user.Name;
            Role = (byte)user.Role;
            Status = (byte)user.Status;
            Notes = user.Notes;
            Language = user.Language;
            IDCKey = user.IDCKey;

            // The connection is opened on creation and disposed when the using block ends. The
            // hash is the first column of the query result, and the result is closed before the
            // connection goes away.
            using (var databaseConnection = DatabaseManager.GenerateDatabaseConnection(openConnection: true))
            {
                var readCommand = databaseConnection.CreateCommand(StoredProcedureNames.Users.GetPassword)
                    .AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, user.IDSystem)
                    .AddParameter("@ID", DatabaseParameterFieldType.Integer, user.ID);
                var results = readCommand.ExecuteQuery();
                PasswordHash = results.GetString(0);
                results.Close();
            }

            // Supervisor passwords are kept by SupervisorPasswordFileManager rather than in this
            // query, so they are fetched and encrypted separately.
            if (user.Role == ElvoTor.Types.User.UserRole.Supervisor)
            {
                SupervisorPasswordFileManager supervisorMan = new SupervisorPasswordFileManager();
                byte[] encryptedSupervisorPassword = supervisorMan.EncryptSupervisorPasswordForBackup(user.IDSystem);
                // A null result becomes "", which makes SaveData skip restoring the supervisor
                // password.
                if (encryptedSupervisorPassword != null)
                    Password = HexadecimalUtils.ByteArrayToHexadecimal(encryptedSupervisorPassword);
                else
                    Password = "";
            }

            UserConfigurations.GetData(context, user);
            UserColumns.GetData(context, user);
            // The role is passed along with the IDs when reading the rights, and the result is
            // converted to the raw byte form stored in UserRights.
            UserRights = UserRightsParser.DataToRaw(UsersService.GetUserRights(user.IDSystem, user.ID, user.Role));
        }

        /// <summary>
        /// The new user gets the idSystem argument, not the backed-up IDSystem; IDSystem is used
        /// only to find the matching entry in the context's system list.
        /// </summary>
        public void SaveData(MBContext context, int idSystem, MBHeader header)
        {
            ElvoTor.DataModel.User user = new ElvoTor.DataModel.User();
            user.IDSystem = idSystem;
            user.ID = this.ID;
            user.IDEmployee = this.IDEmployee;
            user.Name = this.Name;
            user.Role = (ElvoTor.Types.User.UserRole)this.Role;
            user.Status = (ElvoTor.Types.User.UserStatus)this.Status;
            user.Notes = this.Notes;
            user.Language = this.Language;
            user.IDCKey = this.IDCKey;
            // The password and rights below are set on the same user object after CreateUser has
            // run.
            UsersTransceiver.CreateUser(user);
            UsersTransceiver.SetUserPassword(user, new ProtectedString(PasswordHash));

            /*
             * Only non supervisor users have rights
             * Supervisors don't have row due to being 
             * hardcoded as superuser
             */
            ElvoTor.DataModel.UserRightItems userRights = new ElvoTor.DataModel.UserRightItems();
            if (user.Role != ElvoTor.Types.User.UserRole.Supervisor)
            {
                // RawToData fills userRights through the ref parameter, and the result is stored
                // under this.ID, the same value as user.ID.
                UserRightsParser.RawToData(UserRights, user.ID, user.Role, ref userRights);
                UsersService.SetUserRights(idSystem, this.ID, userRights);
            }

            if (user.Role == ElvoTor.Types.User.UserRole.Supervisor)
            {
                SupervisorPasswordFileManager supervisorMan = new SupervisorPasswordFileManager();
                // An empty Password, as written for a supervisor whose password could not be
                // fetched, skips the restore.
                if (Password.Length > 0)
                {
                    byte[] backupEncryptedSupervisorPassword = HexadecimalUtils.HexadecimalToByteArray(Password);
                    // Chooses which system entry supplies the system number. A Full backup
                    // searches by the backed-up IDSystem, a System backup always takes entry 0,
                    // and any other backup type leaves -1, which skips the restore.
                    int systemIndex = -1;
                    if (context.BackupType == Types.ManagerBackupType.Full)
                        systemIndex = GetSystemIndexByIDSystem(context, this.IDSystem);
                    else if (context.BackupType == Types.ManagerBackupType.System)
                        systemIndex = 0;

                    // Decrypts the backup copy and registers it under the new idSystem, the
                    // matched entry's SystemNumber and the user's name.
                    if (systemIndex != -1)
                        supervisorMan.AddSupervisorInfo(idSystem, context.Data.Systems.Systems[systemIndex].SystemNumber, user.Name, supervisorMan.DecryptSupervisorPasswordFromBackup(backupEncryptedSupervisorPassword));
                }
            }

            // The header is passed to the configuration section only; both nested sections receive
            // the already created user.
            UserConfigurations.SaveData(context, user, header);
            UserColumns.SaveData(context, user);
        }

        /// <summary>
        /// Linear search that returns the first position whose ID matches. For example, with system
        /// IDs [4, 7] and idSystem 7 it returns 1; with no match, or an empty list, it returns -1.
        /// </summary>
        private int GetSystemIndexByIDSystem(MBContext context, int idSystem)
        {
            int contextSystemsCount = context.Data.Systems.Systems.Count;
            for (int systemIndex = 0; systemIndex < contextSystemsCount; systemIndex++)
                if (context.Data.Systems.Systems[systemIndex].ID == idSystem)
                    return systemIndex;

            return -1;
        }
    }
}
