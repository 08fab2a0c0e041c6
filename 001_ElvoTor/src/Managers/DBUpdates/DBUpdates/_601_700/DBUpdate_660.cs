using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 660. It runs one statement with no parameters and replaces the key update procedure
    /// that step 635 defined.
    /// </summary>
    [DBUpdateInformation(660, "Change the stored procedure [electronicKeys].[UpdateElectronicKey] to handle 50 characters for the Article number")]
    public class DBUpdate_660 : DBUpdateBase
    {
        public DBUpdate_660() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
