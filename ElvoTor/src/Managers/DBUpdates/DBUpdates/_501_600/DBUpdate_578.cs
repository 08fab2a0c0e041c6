using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    /// <summary>
    /// Sets [columns].[GetAllColumnsByUser], which update 488 selects by user name, to the user ID and
    /// list the backup passes; 0 for either does not narrow the rows.
    /// </summary>
    [DBUpdateInformation(578, "Change the stored procedure [columns].[GetAllColumnsByUser] to the parameters the program passes")]
    public class DBUpdate_578 : DBUpdateBase
    {
        public DBUpdate_578()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("ALTER PROCEDURE [columns].[GetAllColumnsByUser](@ID_User INTEGER, @Collection INTEGER) AS SELECT [Collection], [ColumnsData] FROM [columns].[Columns] WHERE (@ID_User=0 OR [IDUser]=@ID_User) AND (@Collection=0 OR [Collection]=@Collection)").Execute();
        }
    }
}
