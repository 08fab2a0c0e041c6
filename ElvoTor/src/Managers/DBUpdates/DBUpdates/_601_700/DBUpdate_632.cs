/*
 * Creates one query on the given connection and executes it at once, reading nothing back. Like
 * its neighbours, this update carries its number only in the DBUpdateInformation attribute.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(632, "Change Stored Procedure [systemCounters].[UpdateSystemCounters] to handle NextIDScheduleTemplate Field")]
    public class DBUpdate_632 : DBUpdateBase
    {
        public DBUpdate_632() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
