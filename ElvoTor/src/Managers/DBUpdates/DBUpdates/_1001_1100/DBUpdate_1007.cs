/*
 * Adds two integer columns, TotalMemorySize and UpgradeCylinderFirmwaresMode, to the
 * [cKeys].[CKeys] table with a single ALTER TABLE statement run through the given connection.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Add the fields TotalMemorySize and UpgradeCylinderFirmwaresMode to the C-Keys table
    /// </summary>
    [DBUpdateInformation(1007, "Add the fields TotalMemorySize and UpgradeCylinderFirmwaresMode to the C-Keys table")]
    public class DBUpdate_1007 : DBUpdateBase
    {
        public DBUpdate_1007()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL Alter C-Keys table]

            // Both columns are NOT NULL with DEFAULT 0, so SQL Server fills every existing row
            // with 0. A second run fails because the columns already exist.
            string SQL = "ALTER TABLE [cKeys].[CKeys] ADD TotalMemorySize INT NOT NULL DEFAULT 0, UpgradeCylinderFirmwaresMode INT NOT NULL DEFAULT 0";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
