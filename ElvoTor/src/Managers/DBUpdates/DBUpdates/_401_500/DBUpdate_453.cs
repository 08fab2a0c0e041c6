/*
 * Migration step 453, described as setting the default password for all users: it hashes a fixed
 * literal with BCrypt and passes the hash to one SQL script.
 */
using BCrypt.Net;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 453, _description: "Set the default passwords for all the users")]
    public class DBUpdate_453 : DBUpdateBase
    {
        public DBUpdate_453()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // BCrypt.HashPassword salts each call randomly, so every run stores a different hash
            // for the same literal.
            ProtectedString passwordHash = new ProtectedString(BCrypt.Net.BCrypt.HashPassword("root"));

            // The hash is bound as the string @pPassword with size 60, the length of a standard
            // BCrypt hash string.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_453)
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
