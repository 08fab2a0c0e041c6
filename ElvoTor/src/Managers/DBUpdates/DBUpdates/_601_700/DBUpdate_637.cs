/*
 * Calls the inherited CreateSchema helper with the name events, the schema that holds the indexes
 * and procedures created by updates 639, 641, 646, 650 and 655.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(637, "Create the events schema")]
    public class DBUpdate_637 : DBUpdateBase
    {
        public DBUpdate_637() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "events");
        }
    }

    #endregion
}
