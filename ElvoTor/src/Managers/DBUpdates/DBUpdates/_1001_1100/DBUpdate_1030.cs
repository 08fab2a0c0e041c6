/*
 * Adds a TINYINT Side column to dbo.cylinderFirmwareUpgradeSessionItems. Existing item rows
 * receive 0 through the NOT NULL DEFAULT 0 constraint.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Add field Side to the CylinderFirmwareUpgradeSessionItems table
    /// </summary>
    [DBUpdateInformation(1030, "Add field Side to the CylinderFirmwareUpgradeSessionItems table")]
    public class DBUpdate_1030 : DBUpdateBase
    {
        public DBUpdate_1030()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL Alter CylinderFirmwareUpgradeSessionItems table]

            // A second run fails because the column already exists.
            string SQL = "ALTER TABLE dbo.cylinderFirmwareUpgradeSessionItems ADD Side TINYINT NOT NULL DEFAULT 0";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
