/*
 * Executes one query built on the passed connection and reads nothing back. The class keeps no
 * state, and its update number, 652, comes only from the DBUpdateInformation attribute.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(652, "Add fields to handle the Delete Events time to the Configuration Table")]
    public class DBUpdate_652 : DBUpdateBase
    {
        public DBUpdate_652() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
