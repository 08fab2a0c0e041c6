using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Must run after 672, because the updated CreateElectronicKey procedure refers to the
    /// UseSchedule column added there.
    /// </summary>
    [DBUpdateInformation(673, "Change stored procedure [electronicKeys].[CreateElectronicKey] to handle the field UseSchedule")]
    public class DBUpdate_673 : DBUpdateBase
    {
        public DBUpdate_673() { }

        public override void Execute(IDatabaseConnection connection)
        {
            // The returned count is ignored; the script alone decides how the procedure is
            // replaced.
            int added = connection.CreateQuery("DBQueries.UpdateDB.Update673.query").Execute();
        }
    }
}
