using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    /// <summary>
    /// The list sizes columns that base update 394 gives [cylinders].[CurrentProject] for the
    /// procedure of update 507 go again, so that update 532 adds them.
    /// </summary>
    [DBUpdateInformation(508, "Drop the list sizes fields of the Cylinders table until update 532 adds them")]
    public class DBUpdate_508 : DBUpdateBase
    {
        public DBUpdate_508()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.DropColumnInTable(connection, "cylinders", "CurrentProject", "farListSizesA");
            this.DropColumnInTable(connection, "cylinders", "CurrentProject", "farListSizesB");
        }
    }
}
