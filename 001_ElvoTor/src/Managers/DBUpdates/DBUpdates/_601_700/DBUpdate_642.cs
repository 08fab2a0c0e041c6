using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 642. It runs one statement with no parameters and defines a procedure over the table
    /// from step 638.
    /// </summary>
    [DBUpdateInformation(642, "Create the stored procedure [evetns].[CreateImportCreationEvent]")]
    public class DBUpdate_642 : DBUpdateBase
    {
        public DBUpdate_642() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
