/*
 * Database update 2017 executes [configuration].[AddColumn__OfflineRemoteSettings] once. The
 * attribute lists that single call as adding four configuration columns: HeartbeatTime,
 * EnableOfflineSettings, OfflineRevalidationsPerKey and OfflineRevalidationPeriod.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2017, "Add HeartbeatTime, EnableOfflineSettings, OfflineRevalidationsPerKey and OfflineRevalidationPeriod in configuration table")]
    public class DBUpdate_2017 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2017()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsAffected = connection.CreateQuery("EXECUTE [configuration].[AddColumn__OfflineRemoteSettings]")
                .Execute();
        }

        #endregion
    }
}
