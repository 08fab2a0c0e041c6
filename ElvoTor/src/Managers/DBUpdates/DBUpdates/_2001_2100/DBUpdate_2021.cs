/*
 * Database update 2021 executes
 * [controllerTaskReceivedNotifications].[CreateIndex__ControllerTaskReceivedNotifications] once,
 * with no parameters. Its attribute describes it as setting up the table's main index.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2021, "Create the main index for the ControllerTaskReceivedNotifications table")]
    public class DBUpdate_2021 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2021()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Only the procedure name is sent from here, so any index definition lives in the
            // procedure.
            int rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[CreateIndex__ControllerTaskReceivedNotifications]")
                .Execute();
        }

        #endregion
    }
}
