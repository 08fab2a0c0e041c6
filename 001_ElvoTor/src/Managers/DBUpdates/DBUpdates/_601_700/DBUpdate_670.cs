using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Creates the procedure [events].[DeleteChangesInCylindersByKeyLines] from a stored script;
    /// the returned count is not used.
    /// </summary>
    [DBUpdateInformation(670, "Create the stored procedure [events].[DeleteChangesInCylindersByKeyLines]")]
    public class DBUpdate_670 : DBUpdateBase
    {
        public DBUpdate_670() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // Any failure in the script surfaces as an exception from Execute; nothing here
            // catches or retries it.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update670.query").Execute();
        }
    }
}
