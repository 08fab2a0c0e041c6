using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Builds the main index on EventsAccessChange, so it has to follow 662, which creates that
    /// table.
    /// </summary>
    [DBUpdateInformation(663, "Create the main index for the table EventsAccessChange")]
    public class DBUpdate_663 : DBUpdateBase
    {
        public DBUpdate_663() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Any failure in the script surfaces as an exception from Execute; nothing here
            // catches it.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update663.query").Execute();
        }
    }
}
