/*
 * Creates the remotePDs schema, which holds the table, index and procedures of updates 704 to 710.
 * CREATE SCHEMA fails if the schema already exists.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(706, "Create remotePDs schema")]
    public class DBUpdate_706 : DBUpdateBase
    {
        public DBUpdate_706()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            var result = connection.CreateQuery("Create SCHEMA [remotePDs]").Execute();
        }
    }
}
