using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Clean audit trail columns information storage
    /// </summary>
    [DBUpdateInformation(1101, "Delete audit trail key column information to load new column key holder name")]
    public class DBUpdate_1101 : DBUpdateBase
    {
        /// <summary>
        /// Deletes the saved audit trail layout so the new key holder name column appears.
        /// </summary>
        public DBUpdate_1101()
        { }

        /// <summary>
        /// Method to update database
        /// </summary>
        /// <param name="connection">Connection to database</param>
        public override void Execute(IDatabaseConnection connection)
        {
            // Only the audit trail layout is removed; other saved grid layouts are kept.
            connection.CreateQuery("DELETE FROM [columns].[Columns] WHERE [Collection] = 26")
                      .Execute();
        }
    }
}
