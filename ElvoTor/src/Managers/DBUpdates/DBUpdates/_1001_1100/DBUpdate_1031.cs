/*
 * Redefines [cylinderFirmwareUpgradeSessionItems].[CreateCylinderFirmwareUpgradeSessionItem] so
 * that inserted items also store the Side column added by update 1030. The new item's ID is
 * returned through an output parameter.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change stored procedure [cylinderFirmwareUpgradeSessionItems].[CreateCylinderFirmwareUpgradeSessionItem] to handle the Side field
    /// </summary>
    [DBUpdateInformation(1031, "Change stored procedure [cylinderFirmwareUpgradeSessionItems].[CreateCylinderFirmwareUpgradeSessionItem] to handle the Side field")]
    public class DBUpdate_1031 : DBUpdateBase
    {
        public DBUpdate_1031()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL CreateCylinderFirmwareUpgradeSessionItem]

            // @Side is placed between @IDSession and @LockingData. Callers that pass arguments by
            // position must follow this order, and every caller must now supply @Side. @ID is set
            // from SCOPE_IDENTITY(), the identity produced by this INSERT.
            string SQL = "ALTER PROCEDURE [cylinderFirmwareUpgradeSessionItems].[CreateCylinderFirmwareUpgradeSessionItem] (@ID INT out, @CylinderIDSystem INT, @CylinderCID INT, @IDSession INT, @Side TINYINT, @LockingData VARBINARY(MAX), @StartTime DATETIME, @FinishTime DATETIME, " +
            "@Success BIT) " + "AS BEGIN INSERT INTO cylinderFirmwareUpgradeSessionItems(CylinderIDSystem, CylinderCID, IDSession, Side, LockingData, StartTime, FinishTime, Success) VALUES (@CylinderIDSystem, @CylinderCID, @IDSession, @Side, @LockingData, @StartTime, @FinishTime, @Success) " +
            "SET @ID = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
