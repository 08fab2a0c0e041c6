using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 625. It runs one statement with no parameters; the procedure it defines belongs to the
    /// schema from step 622.
    /// </summary>
    [DBUpdateInformation(625, "Create the stored procedure [scheduleTemplates].[CreateScheduleTemplate]")]
    public class DBUpdate_625 : DBUpdateBase
    {
        public DBUpdate_625() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("").Execute();
        }
    }

    #endregion
}
