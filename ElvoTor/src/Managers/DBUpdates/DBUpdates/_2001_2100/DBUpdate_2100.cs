using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    /// <summary>
    /// DB update that sets the default lockchart edit mode
    /// </summary>
    [DBUpdateInformation(2100, "Set the default lockchart edit mode as Cylinders = 0")]

    public class DBUpdate_2100 : DBUpdateBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DBUpdate_2100()
        {

        }

        /// <summary>
        /// Execute the DB Update
        /// </summary>
        /// <param name="connection">Databse connection</param>
        public override void Execute(Database.Interfaces.IDatabaseConnection connection)
        {
            // Every row of Lockcharts is updated, with no filter, so each existing chart is set to
            // edit mode 0 whatever value it held before.
            string query = string.Format("UPDATE Lockcharts SET EditChartMode = 0");

            // The affected row count is discarded; an empty Lockcharts table simply updates
            // nothing.
            _ = connection.CreateQuery(query).Execute();
        }
    }
}
