using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2301_2400
{
    [DBUpdateInformation(2402, "Create a new table to follow import, migration and restore events")]
    public class DBUpdate_2402 : DBUpdateBase
    {
        public DBUpdate_2402() : base()
        {

        }
        public override void Execute(IDatabaseConnection connection)
        {
            // The table holds only a timestamp per import, migration or restore event. The ID is
            // an identity starting at 1.
            int updated = connection.CreateQuery(@"CREATE TABLE EventsFileManagement(ID INTEGER IDENTITY(1, 1) PRIMARY KEY, Timestamp DATETIME2)").Execute();
            // The index is dropped and then recreated, so it ends up defined on Events(Timestamp)
            // whether or not an index with that name existed before.
            int updated2 = connection.CreateQuery(@"IF EXISTS (SELECT NAME FROM sys.indexes WHERE name = N'IDX_Events_Timestamp') DROP INDEX IDX_Events_Timestamp ON Events;IF NOT EXISTS (SELECT NAME FROM sys.indexes WHERE name = N'IDX_Events_Timestamp') CREATE NONCLUSTERED INDEX IDX_Events_Timestamp ON Events (Timestamp);").Execute();
        }
    }
}
