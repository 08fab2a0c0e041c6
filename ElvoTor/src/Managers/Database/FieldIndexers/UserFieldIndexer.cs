/*
 * Maps one database row onto a new User. GenerateFieldIndexes stores each column's position by
 * name, and Read fetches the values by those positions inside a ValidationsIgnorer scope, so
 * GenerateFieldIndexes must run first on a row set with the same layout.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.User;
using ElvoTor.Utils.ListSizes;
using ElvoTor.DataModel.Validators.Utils;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    public class UserFieldIndexer : IDatabaseFieldIndexer
    {
        //Fixed settings (fields indexes initialized to -1)
        public int IDSystem = -1;
        public int ID = -1;
        public int Name = -1;
        public int Role = -1;
        public int Status = -1;
        public int IDEmployee = -1;
        public int Notes = -1;
        public int Language = -1;
        public int IDCKey = -1;

        public UserFieldIndexer()
        {

        }

        //Returns true if the indexer is already initialized, false otherwise
        public bool IsInitialized
        {
            // Only IDSystem is tested, so a true result does not show that the other columns were
            // found.
            get { return (IDSystem != -1); }
        }

        //Generates the field indexes to improve the reading performance
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            Name = rows.GetFieldIndex("Name");
            Role = rows.GetFieldIndex("Role");
            Status = rows.GetFieldIndex("Status");
            IDEmployee = rows.GetFieldIndex("IDEmployee");
            Notes = rows.GetFieldIndex("Notes");
            Language = rows.GetFieldIndex("Language");
            IDCKey = rows.GetFieldIndex("IDCKey");
        }

        //Read the setting from the database and assings them to a new user object
        public User Read(IDatabaseRows rows)
        {
            using (var validationsIgnorer = new ValidationsIgnorer())
            {
                User user = new User();

                user.IDSystem = rows.GetInteger(IDSystem);
                user.ID = rows.GetInteger(ID);
                user.Name = rows.GetString(Name);
                // The Role and Status bytes are cast to their enums with no range check, so a
                // stored value with no matching member comes through as its number.
                user.Role = (UserRole)rows.GetByte(Role);
                user.Status = (UserStatus)rows.GetByte(Status);
                user.IDEmployee = rows.GetInteger(IDEmployee);
                user.Notes = rows.GetString(Notes);
                user.Language = rows.GetString(Language);

                // IDCKey is the only guarded column here; when its index is -1, the property keeps
                // the default it got from new User().
                if (IDCKey != -1)
                {
                    user.IDCKey = rows.GetInteger(IDCKey);
                }

                return user;
            }
        }
    }
}
