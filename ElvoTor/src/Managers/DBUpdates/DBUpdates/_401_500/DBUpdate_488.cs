/*
 * Migration 488 creates [columns].[GetAllColumnsByUser], which returns every column of each
 * [columns].[Columns] row whose Username equals @Username.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(488, "Create the stored proceudre [columns].[GetAllColumnsByUser]")]
    public class DBUpdate_488 : DBUpdateBase
    {
        public DBUpdate_488()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // @Username is CHAR(100), so a longer argument is cut to 100 characters before the
            // comparison.
            int countRows = connection.CreateQuery("CREATE PROCEDURE [columns].[GetAllColumnsByUser](@Username CHAR(100)) AS SELECT * FROM [columns].[Columns] WHERE [Username]=@Username").Execute();
        }
    }
}
