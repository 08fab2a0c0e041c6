using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    /// <summary>
    /// Comes after 732 so that CreateElectronicKey takes ExternalID as VarChar only once the
    /// ElectronicKeys column has been changed.
    /// </summary>
    [DBUpdateInformation(733, "Change Stored Procedure [electronicKeys].[CreateElectronicKey] to handle ExternalID as VarChar")]
    public class DBUpdate_733 : DBUpdateBase
    {
        public DBUpdate_733() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored; whether the procedure is replaced depends only on the
            // script's own statements.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update733.query").Execute();
        }
    }
}
