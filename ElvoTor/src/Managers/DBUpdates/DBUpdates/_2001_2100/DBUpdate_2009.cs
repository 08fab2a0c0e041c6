/*
 * Database update 2009 makes one call: it executes the stored procedure
 * [remotePDs].[AddColumn__Hostname] with no parameters. The class attribute supplies the update
 * number and ties it to a Hostname column.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2009, "Add Hostname in remotePDs table")]
    public class DBUpdate_2009 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2009()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Nothing is passed to the procedure, so the column definition lives entirely on the
            // server side.
            int rowsAffected = connection.CreateQuery("EXECUTE [remotePDs].[AddColumn__Hostname]")
                .Execute();
        }

        #endregion
    }
}
