/*
 * Database update 2022 executes
 * [controllerTaskReceivedNotifications].[CreateStoredProcedure__CreateControllerTaskReceivedNotification]
 * once, without parameters. That procedure is named for creating another stored procedure.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2022, "Create the stored procedure [controllerTaskReceivedNotifications].[CreateControllerTaskReceivedNotification]")]
    public class DBUpdate_2022 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2022()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Update 2025 executes the matching ChangeStoredProcedure__ variant for this same
            // CreateControllerTaskReceivedNotification target.
            int rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[CreateStoredProcedure__CreateControllerTaskReceivedNotification]")
                .Execute();
        }

        #endregion
    }
}
