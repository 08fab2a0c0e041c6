/*
 * Database update 2020 executes
 * [controllerTaskReceivedNotifications].[CreateSchema__ControllerTaskReceivedNotifications] once,
 * with no parameters. It is described as creating the controllerTaskReceivedNotifications schema.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2020, "Create the schema controllerTaskReceivedNotifications")]
    public class DBUpdate_2020 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2020()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // No guard here checks whether the schema already exists, so whether a repeat run
            // succeeds depends on the procedure.
            int rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[CreateSchema__ControllerTaskReceivedNotifications]")
                .Execute();
        }

        #endregion
    }
}
