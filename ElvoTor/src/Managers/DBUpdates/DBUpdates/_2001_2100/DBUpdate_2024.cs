/*
 * Database update 2024 executes
 * [controllerTaskReceivedNotifications].[CreateStoredProcedure__GetControllerTaskReceivedNotificationsBySystem]
 * once, with no parameters. That procedure is named for creating a by-system read procedure.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2024, "Create the stored procedure [controllerTaskReceivedNotifications].[GetControllerTaskReceivedNotificationsBySystem]")]
    public class DBUpdate_2024 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2024()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // This pairs with update 2023: both are named for procedures keyed by system, one
            // reading notifications and the other deleting them.
            int rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[CreateStoredProcedure__GetControllerTaskReceivedNotificationsBySystem]")
                .Execute();
        }

        #endregion
    }
}
