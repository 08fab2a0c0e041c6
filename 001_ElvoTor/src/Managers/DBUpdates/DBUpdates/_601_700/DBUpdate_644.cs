using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 644. It runs one statement with no parameters and relies on the schema from step 637.
    /// </summary>
    [DBUpdateInformation(644, "Create the table EventsStatusChange")]
    public class DBUpdate_644 : DBUpdateBase
    {
        public DBUpdate_644() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
