namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedure that removes the counters record of step 192.
    /// </summary>
    [DBUpdateInformation(2421, "Create the stored procedure [counters].[DeleteCounters]")]
    public class DBUpdate_2421 : DBUpdateBase
    {
        public DBUpdate_2421()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string DELETE_COUNTERS =
@"CREATE PROCEDURE [counters].[DeleteCounters]
AS
	DELETE FROM [counters].[Counters]";

            connection.CreateQuery(DELETE_COUNTERS).Execute();
        }
    }
}
