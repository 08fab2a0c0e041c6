/*
 * Migration step 425, described by its attribute as recreating the main index of the columns
 * table; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 425, _description: "Recreate main index of the columns table")]
    public class DBUpdate_425 : DBUpdateBase
    {
        public DBUpdate_425()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script text is the resource named after this class, run as one query with no
            // parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_425).Execute();
        }
    }
}
