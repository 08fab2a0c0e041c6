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
            // A user or collection of 0 does not narrow the rows. A user with no saved columns
            // returns an empty result.
            int countRows = connection.CreateQuery("CREATE PROCEDURE [columns].[GetAllColumnsByUser](@ID_User INTEGER, @Collection INTEGER) AS SELECT [Collection], [ColumnsData] FROM [columns].[Columns] WHERE (@ID_User=0 OR [IDUser]=@ID_User) AND (@Collection=0 OR [Collection]=@Collection)").Execute();
        }
    }
}
