using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Creates the EventsAccessChange table that the index in 663 and the procedures in 664-669
    /// depend on.
    /// </summary>
    [DBUpdateInformation(662, "Create the table EventsAccessChange")]
    public class DBUpdate_662 : DBUpdateBase
    {
        public DBUpdate_662() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Any failure in the script surfaces as an exception from Execute; nothing here
            // catches it.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update662.query").Execute();
        }
    }
}
