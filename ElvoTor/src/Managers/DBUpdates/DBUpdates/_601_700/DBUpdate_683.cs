using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    /// <summary>
    /// Adds to the configuration the default key validity mode and the schedule use that the program
    /// keeps, beside the text and number fields of update 679; the configuration row gets mode 0
    /// without schedule.
    /// </summary>
    [DBUpdateInformation(683, "Add DefaultKeyValidityMode and UseScheduleWhenDefaultKeyValidityAlways to the Configuration table")]
    public class DBUpdate_683 : DBUpdateBase
    {
        public DBUpdate_683()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery("ALTER TABLE [configuration].[Configuration] ADD [DefaultKeyValidityMode] TINYINT NOT NULL DEFAULT(0), [UseScheduleWhenDefaultKeyValidityAlways] BIT NOT NULL DEFAULT(0);").Execute();
        }
    }
}
