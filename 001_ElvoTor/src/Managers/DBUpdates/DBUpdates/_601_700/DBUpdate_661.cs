using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Replaces CreateElectronicKey so that it accepts Article numbers of up to 50 characters.
    /// Longer values depend on the script's own handling.
    /// </summary>
    [DBUpdateInformation(661, "Change the stored procedure [electronicKeys].[CreateElectronicKey] to handle 50 characters for the Article number")]
    public class DBUpdate_661 : DBUpdateBase
    {
        public DBUpdate_661() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored; any failure surfaces as an exception from Execute.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update661.query").Execute();
        }
    }
}
