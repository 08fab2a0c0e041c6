/*
 * Database update 2150 executes [electronicKeys].[AddColumn__AutomaticAT] once, with no
 * parameters. It is described as adding an AutomaticAT field to ElectronicKeys.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2150, "Add new field AutomaticAT to ElectronicKeys")]
    public class DBUpdate_2150 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2150()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // The column's type and default, if any, are defined inside the procedure.
            int rowsAffected = connection.CreateQuery("EXECUTE [electronicKeys].[AddColumn__AutomaticAT]")
                .Execute();
        }

        #endregion
    }
}
