/*
 * Migration 671 redefines [backwardsStorage].[UpdateDocument] so that it overwrites the Timestamp
 * and Content of the document stored for a C-Key.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(671, "Update Stored Procedure [backwardsStorage].[UpdateDocument]")]
    public class DBUpdate_671 : DBUpdateBase
    {
        public DBUpdate_671()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Rows are matched by IDCKey, so every document row for that C-Key is overwritten.
            // When none exists, nothing changes and nothing is inserted.
            int countRows = connection.CreateQuery(@"ALTER PROCEDURE [backwardsStorage].[UpdateDocument](
        @IDCKey           INTEGER,
	@Timestamp        DATETIME,
	@Content          IMAGE
) AS
	UPDATE [backwardsStorage].[Documents] SET 
	[Timestamp]=@Timestamp,
	[Content]=@Content
	WHERE [IDCKey]=@IDCKey;").Execute();
        }
    }
}
