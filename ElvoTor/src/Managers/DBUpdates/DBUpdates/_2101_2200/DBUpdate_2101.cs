/*
 * Database update 2101 runs a direct UPDATE statement on [site].[electronicCylinders] instead of
 * calling a stored procedure.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2101, "Set all unprogrammed electronic cylinders as planned")]
    public class DBUpdate_2101 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2101()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // Every row with Status 0 is set to 1, and all other rows are untouched. A second run
            // finds no row at 0 and changes nothing.
            int rowsAffected = connection.CreateQuery("UPDATE [site].[electronicCylinders] SET [ElectronicCylinders].[Status] = 1 WHERE [ElectronicCylinders].[Status] = 0")
                .Execute();
        }

        #endregion
    }
}
