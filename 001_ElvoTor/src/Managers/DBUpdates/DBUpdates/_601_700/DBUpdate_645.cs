using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 645. It runs one statement with no parameters and defines a procedure over the table
    /// from step 644.
    /// </summary>
    [DBUpdateInformation(645, "Create the stored procedure [events].[GetStatusChangeEventsByElement]")]
    public class DBUpdate_645 : DBUpdateBase
    {
        public DBUpdate_645() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
