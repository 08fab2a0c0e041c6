using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 638. It runs one statement with no parameters and relies on the schema from step 637.
    /// </summary>
    [DBUpdateInformation(638, "Create the table EventsImportCreation")]
    public class DBUpdate_638 : DBUpdateBase
    {
        public DBUpdate_638() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
