/*
 * Migration step 431, described as adding an IDSystem field to the UserConfigurations table; it
 * runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 431, _description: "Add the field IDSystem to the UserConfigurations table")]
    public class DBUpdate_431 : DBUpdateBase
    {
        public DBUpdate_431()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_431 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_431).Execute();
        }
    }
}
