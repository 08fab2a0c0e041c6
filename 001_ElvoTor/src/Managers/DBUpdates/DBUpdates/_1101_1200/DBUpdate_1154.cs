using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Database update 1154: alters the [cylinders].[UpdateCylinder] stored procedure so that it
    /// also updates CLIQFCode.
    /// </summary>
    [DBUpdateInformation(1154, "Alter Stored Procedure [cylinders].[UpdateCylinder] to update CLIQFCode ")]
    public class DBUpdate_1154 : DBUpdateBase
    {
        public DBUpdate_1154()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int r = connection.CreateQuery(StoredProcedureNames.Cylinders.UpdateCylinder).Execute();
        }
    }
}
