/*
 * Calls the inherited CreateSchema helper with the name scheduleTemplates, the schema that holds
 * the table index and stored procedures created by updates 624, 627, 628 and 629.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(622, "Create the scheduleTemplates Schema")]
    public class DBUpdate_622 : DBUpdateBase
    {
        public DBUpdate_622() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "scheduleTemplates");
        }
    }

    #endregion
}
