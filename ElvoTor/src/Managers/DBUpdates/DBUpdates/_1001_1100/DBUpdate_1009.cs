/*
 * Redefines [cKeys].[UpdateCKey] so that an update of a C-Key row also sets TotalMemorySize and
 * UpgradeCylinderFirmwaresMode. It relies on the columns added by update 1007.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change stored procedure [cKeys].[UpdateCKey] to handle TotalMemorySize and UpgradeCylinderFirmwaresMode
    /// </summary>
    [DBUpdateInformation(1009, "Change stored procedure [cKeys].[UpdateCKey] to handle TotalMemorySize and UpgradeCylinderFirmwaresMode")]
    public class DBUpdate_1009 : DBUpdateBase
    {
        public DBUpdate_1009()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL UpdateCKey]

            // The row is chosen by @ID alone, and every listed column is overwritten, so callers
            // must pass current values for fields they do not mean to change. An @ID that matches
            // no row updates nothing and raises no error.
            string SQL = "ALTER PROCEDURE [cKeys].[UpdateCKey] (@ID INT, @CID INT, @IDSystem INT, @FirmwareVersion VARCHAR(8), @MemoryState BINARY(12), @Active BINARY(2), @TotalMemorySize INT, @UpgradeCylinderFirmwaresMode INT) " +
            "AS BEGIN UPDATE cKeys SET CID = @CID, IDSystem = @IDSystem, FirmwareVersion = @FirmwareVersion, MemoryState = @MemoryState, Active = @Active, TotalMemorySize = @TotalMemorySize, UpgradeCylinderFirmwaresMode = @UpgradeCylinderFirmwaresMode WHERE ID = @ID END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
