using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2301_2400
{
    [DBUpdateInformation(2403, "Create stored procedures to update table EventsFileManagement")]
    public class DBUpdate_2403 : DBUpdateBase
    {
        public DBUpdate_2403() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // Timestamps are returned as seconds since 1970-01-01, for example 1970-01-02 00:00:00
            // gives 86400.
            int updated = connection.CreateQuery(@"CREATE PROCEDURE GetEventsFileManagement AS SELECT DATEDIFF(SECOND, '1970-01-01 00:00:00', ID) AS ID, DATEDIFF(SECOND, '1970-01-01 00:00:00', Timestamp) AS Timestamp FROM EventsFileManagement ORDER BY Timestamp;").Execute();
            // Returns the new identity as INT, so the caller can read the ID of the row it
            // inserted.
            int updated2 = connection.CreateQuery(@"CREATE PROCEDURE InsertEventsFileManagement(@Timestamp datetime2) AS INSERT INTO EventsFileManagement (Timestamp) VALUES(@Timestamp); SELECT CAST(SCOPE_IDENTITY() AS INT);").Execute();
            int updated3 = connection.CreateQuery(@"CREATE PROCEDURE UpdateEventsFileManagement(@ID int, @Timestamp datetime2) AS UPDATE EventsFileManagement SET Timestamp = @Timestamp WHERE ID = @ID").Execute();
            int updated4 = connection.CreateQuery(@"CREATE PROCEDURE DeleteEventsFileManagement(@ID int) AS DELETE FROM EventsFileManagement WHERE ID = @ID").Execute();
        }
    }
}
