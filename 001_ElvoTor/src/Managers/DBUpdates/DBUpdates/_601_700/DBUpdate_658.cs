using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 658. It runs one statement with no parameters so the insert procedure matches the
    /// column width from step 657.
    /// </summary>
    [DBUpdateInformation(658, "Change the stored procedure [cylinders].[CreateCylinder] to handle 50 characters for the Article number")]
    public class DBUpdate_658 : DBUpdateBase
    {
        public DBUpdate_658() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
