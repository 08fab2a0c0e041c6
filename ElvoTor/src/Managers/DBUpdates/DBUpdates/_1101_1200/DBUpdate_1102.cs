using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Clean person list columns information storage
    /// </summary>
    [DBUpdateInformation(1102, "Delete person list column information to load new column key holder marking")]
    public class DBUpdate_1102 : DBUpdateBase
    {
        /// <summary>
        /// Deletes the saved person page layout so the new key holder marking column appears.
        /// </summary>
        public DBUpdate_1102()
        { }

        /// <summary>
        /// Method to update database
        /// </summary>
        /// <param name="connection">Connection to database</param>
        public override void Execute(IDatabaseConnection connection)
        {
            // Only the person page layout is removed; other saved grid layouts are kept.
            connection.CreateQuery("DELETE FROM [columns].[Columns] WHERE [Collection] = 16")
                      .Execute();
        }
    }
}
