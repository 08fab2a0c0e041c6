/*
 * Creates a procedure that removes every upgrade-session row of one system in a single DELETE
 * statement.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Create stored procedure [cylinderFirmwareUpgradeSessions].[DeleteCylinderFirmwareUpgradeSessionsBySystem]
    /// </summary>
    [DBUpdateInformation(1015, "Create stored procedure [cylinderFirmwareUpgradeSessions].[DeleteCylinderFirmwareUpgradeSessionsBySystem]")]
    public class DBUpdate_1015 : DBUpdateBase
    {
        public DBUpdate_1015()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL DeleteCylinderFirmwareUpgradeSessionsBySystem]

            // Only rows whose IDSystem equals the parameter are removed; rows of other systems
            // stay. A system with no sessions deletes zero rows without error.
            string SQL = "CREATE PROCEDURE [cylinderFirmwareUpgradeSessions].[DeleteCylinderFirmwareUpgradeSessionsBySystem] (@IDSystem INT) " +
            "AS BEGIN DELETE FROM cylinderFirmwareUpgradeSessions WHERE IDSystem = @IDSystem END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
