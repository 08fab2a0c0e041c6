/*
 * Migration step 478, described as adding a LastDSTUpdate field to the ElectronicKeys table; it
 * runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 478, _description: "Add the field LastDSTUpdate to the ElectronicKeys Table")]
    public class DBUpdate_478 : DBUpdateBase
    {
        public DBUpdate_478()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_478 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_478).Execute();
        }
    }
}
