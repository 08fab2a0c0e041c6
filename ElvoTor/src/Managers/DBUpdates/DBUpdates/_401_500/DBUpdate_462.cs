/*
 * Migration step 462, described as adding an ElementType field to the Jobs table; it runs one
 * stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 462, _description: "Add the field ElementType to the Jobs Table")]
    public class DBUpdate_462 : DBUpdateBase
    {
        public DBUpdate_462()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_462 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_462).Execute();
        }
    }
}
