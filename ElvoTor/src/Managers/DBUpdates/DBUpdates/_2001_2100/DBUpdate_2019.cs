/*
 * Database update 2019 executes
 * [controllerTaskReceivedNotifications].[AddTable__ControllerTaskReceivedNotifications] once, with
 * no parameters. It is described as creating the ControllerTaskReceivedNotifications table.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2019, "Create the table ControllerTaskReceivedNotifications")]
    public class DBUpdate_2019 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2019()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // No arguments are sent, so the table's columns are defined entirely by the procedure
            // on the server.
            int rowsAffected = connection.CreateQuery("EXECUTE [controllerTaskReceivedNotifications].[AddTable__ControllerTaskReceivedNotifications]")
                .Execute();
        }

        #endregion
    }
}
