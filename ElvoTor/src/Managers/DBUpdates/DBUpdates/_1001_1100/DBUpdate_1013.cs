/*
 * Creates a stored procedure in the cylinderFirmwareUpgradeSessions schema that returns the one
 * session row from dbo.cylinderFirmwareUpgradeSessions whose ID matches.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Create stored procedure [cylinderFirmwareUpgradeSessions].[GetCylinderFirmwareUpgradeSessionByID]
    /// </summary>
    [DBUpdateInformation(1013, "Create stored procedure [cylinderFirmwareUpgradeSessions].[GetCylinderFirmwareUpgradeSessionByID]")]
    public class DBUpdate_1013 : DBUpdateBase
    {
        public DBUpdate_1013()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL GetCylinderFirmwareUpgradeSessionByID]

            // The column list is built from concatenated fragments, and each fragment carries its
            // own comma and trailing space; losing a space would run two names together. An
            // unknown @ID returns an empty result set. CREATE fails if the procedure already
            // exists.
            string SQL = "CREATE PROCEDURE [cylinderFirmwareUpgradeSessions].[GetCylinderFirmwareUpgradeSessionByID] (@ID INT) " +
            "AS BEGIN SELECT " + "ID " + ", IDSystem " + ", UpgradeType " + ", IDPerson " + ", StartTime " + ", FinishTime " + ", CreatedBy " + ", Comment " +
            "FROM dbo.cylinderFirmwareUpgradeSessions WHERE ID = @ID END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
