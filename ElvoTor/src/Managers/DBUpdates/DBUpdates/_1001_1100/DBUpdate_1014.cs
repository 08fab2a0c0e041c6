/*
 * Creates a procedure that lists all upgrade sessions of one system, highest ID first, and reads
 * them through the IDSystem index built by update 1012.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Create stored procedure [cylinderFirmwareUpgradeSessions].[GetCylinderFirmwareUpgradeSessionsBySystem]
    /// </summary>
    [DBUpdateInformation(1014, "Create stored procedure [cylinderFirmwareUpgradeSessions].[GetCylinderFirmwareUpgradeSessionsBySystem]")]
    public class DBUpdate_1014 : DBUpdateBase
    {
        public DBUpdate_1014()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL GetCylinderFirmwareUpgradeSessionsBySystem]

            // The WITH (index=...) hint forces IX_cylinderFirmwareUpgradeSessions_IDSystem, so
            // this procedure depends on an index of exactly that name. ORDER BY ID DESC returns,
            // for example, IDs 4, 9 and 7 as 9, 7, 4. An unknown @IDSystem gives an empty result.
            string SQL = "CREATE PROCEDURE [cylinderFirmwareUpgradeSessions].[GetCylinderFirmwareUpgradeSessionsBySystem] (@IDSystem INT) " +
            "AS BEGIN SELECT " + "ID " + ", IDSystem " + ", UpgradeType " + ", IDPerson " + ", StartTime " + ", FinishTime " + ", CreatedBy " + ", Comment " +
            "FROM dbo.cylinderFirmwareUpgradeSessions WITH (index=IX_cylinderFirmwareUpgradeSessions_IDSystem) WHERE IDSystem = @IDSystem ORDER BY ID DESC END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
