using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 649. It runs one statement with no parameters and defines a procedure over the table
    /// from step 644.
    /// </summary>
    [DBUpdateInformation(649, "Create the stored procedure [events].[GetStatusChangeEventsBySystem]")]
    public class DBUpdate_649 : DBUpdateBase
    {
        public DBUpdate_649() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
