/*
 * Executes one query created on the passed connection, with no parameters and no result read back.
 * The class holds no state, and its constructor only chains to DBUpdateBase.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(631, "Change Stored Procedure [systemCounters].[CreateSystemCounters] to handle NextIDScheduleTemplate Field")]
    public class DBUpdate_631 : DBUpdateBase
    {
        public DBUpdate_631() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
