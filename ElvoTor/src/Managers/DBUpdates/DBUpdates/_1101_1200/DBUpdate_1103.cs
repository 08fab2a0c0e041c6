using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// Clean key list columns information storage
    /// </summary>
    [DBUpdateInformation(1103, "Delete key list column information to load new columns validity")]
    public class DBUpdate_1103 : DBUpdateBase
    {
        /// <summary>
        /// Deletes the saved column layout of the key page so the grid rebuilds its columns with
        /// their new validity.
        /// </summary>
        public DBUpdate_1103()
        { }

        /// <summary>
        /// Method to update database
        /// </summary>
        /// <param name="connection">Connection to database</param>
        public override void Execute(IDatabaseConnection connection)
        {
            // Only rows with this identifier are removed; layouts of other grids stay untouched.
            connection.CreateQuery("DELETE FROM [columns].[Columns] WHERE [Collection] = 6")
                      .Execute();
        }
    }
}
