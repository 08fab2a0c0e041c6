/*
 * Database update 2013 executes [jobs].[ChangeColumn__DynamicKey] once, with no parameters. The
 * class attribute registers it under number 2013 with a description about the Dynamic Key job list
 * columns.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2013, "Update Dynamic Key job list columns")]
    public class DBUpdate_2013 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2013()
        {
        }
        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsAffected = connection.CreateQuery("EXECUTE [jobs].[ChangeColumn__DynamicKey]")
                .Execute();
        }

        #endregion
    }
}
