/*
 * Runs a single query built from a fixed string on the connection and does nothing else. Its
 * update number, 630, is given only by the DBUpdateInformation attribute.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(630, "Add NextIDScheduleTemplate to the SystemCounters Table")]
    public class DBUpdate_630 : DBUpdateBase
    {
        public DBUpdate_630() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
