/*
 * Creates the procedure that inserts a new cylinder firmware upgrade session and hands the new
 * row's ID back to the caller through an output parameter.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Create stored procedure [cylinderFirmwareUpgradeSessions].[CreateCylinderFirmwareUpgradeSession]
    /// </summary>
    [DBUpdateInformation(1016, "Create stored procedure [cylinderFirmwareUpgradeSessions].[CreateCylinderFirmwareUpgradeSession]")]
    public class DBUpdate_1016 : DBUpdateBase
    {
        public DBUpdate_1016()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL CreateCylinderFirmwareUpgradeSession]

            // FinishTime is not among the inserted columns, so a new session row gets that
            // column's default and can be given a finish time later. @ID is set from
            // SCOPE_IDENTITY(). Strings longer than the declared VARCHAR(128) and VARCHAR(256) are
            // cut to that length when they are bound to the parameters.
            string SQL = "CREATE PROCEDURE [cylinderFirmwareUpgradeSessions].[CreateCylinderFirmwareUpgradeSession] (@ID INT OUT, @IDSystem INT, @UpgradeType TINYINT, @IDPerson INT, " +
            "@StartTime DATETIME, @CreatedBy VARCHAR(128), @Comment VARCHAR(256)) " +
            "AS BEGIN INSERT INTO cylinderFirmwareUpgradeSessions (IDSystem, UpgradeType, IDPerson, StartTime, CreatedBy, Comment) " +
            "VALUES (@IDSystem, @UpgradeType, @IDPerson, @StartTime, @CreatedBy, @Comment) SET @ID = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
