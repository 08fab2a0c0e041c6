using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(497, "Create Stored Procedure [aesRandomModifiers].[GetRandomModifier]")]
    public class DBUpdate_497 : DBUpdateBase
    {
        public DBUpdate_497()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Returns the random modifier of the system and file given.
            int countRows = connection.CreateQuery(@"CREATE PROCEDURE [aesRandomModifiers].[GetRandomModifier] @RIDSystem INT, @RIDFile TINYINT AS SELECT * FROM [aesRandomModifiers].[AESRandomModifiers] WHERE IDSystem = @RIDSystem AND IDFile = @RIDFile;").Execute();
        }
    }
}
