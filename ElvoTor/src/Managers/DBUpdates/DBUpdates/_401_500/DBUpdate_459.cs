/*
 * Migration step 459, described as setting the default password for normal users: it hashes a
 * fixed literal with BCrypt and passes the hash to one SQL script.
 */
using BCrypt.Net;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 459, _description: "Set the default passwords for all the normal users")]
    public class DBUpdate_459 : DBUpdateBase
    {
        public DBUpdate_459()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Each call to HashPassword uses a fresh random salt, so repeated runs produce
            // different hashes for the same literal.
            ProtectedString passwordHash = new ProtectedString(BCrypt.Net.BCrypt.HashPassword("admin"));

            // The hash is bound as the string @pPassword with size 60, matching the length of a
            // standard BCrypt hash string.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_459)
                .AddParameter(
                    "@pPassword",
                    DatabaseParameterFieldType.String,
                    60,
                    passwordHash.GetData()
                )
                .Execute();
        }
    }
}
