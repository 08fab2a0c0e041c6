/*
 * Database update 2014 executes two parameterless stored procedures in sequence. One is in the
 * remotePDs schema and one is in the controllers schema, and both are named for adding a
 * LastHeartbeat column.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2014, "Add LastHeartbeat in remotePDs and controllers tables")]
    public class DBUpdate_2014 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2014()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsAffected = connection.CreateQuery("EXECUTE [remotePDs].[AddColumn__LastHeartbeat]")
                .Execute();
            // This call runs only after the remotePDs call returns. If that call throws, the
            // controllers procedure is never executed.
            rowsAffected = connection.CreateQuery("EXECUTE [controllers].[AddColumn__LastHeartbeat]")
                .Execute();
        }

        #endregion
    }
}
