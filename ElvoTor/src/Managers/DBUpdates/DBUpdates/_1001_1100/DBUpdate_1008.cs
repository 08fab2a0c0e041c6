/*
 * Replaces the body of the existing [cKeys].[CreateCKey] procedure so that its INSERT also writes
 * TotalMemorySize and UpgradeCylinderFirmwaresMode. It depends on update 1007 having added those
 * columns first.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change stored procedure [cKeys].[CreateCKey] to handle TotalMemorySize and UpgradeCylinderFirmwaresMode
    /// </summary>
    [DBUpdateInformation(1008, "Change stored procedure [cKeys].[CreateCKey] to handle TotalMemorySize and UpgradeCylinderFirmwaresMode")]
    public class DBUpdate_1008 : DBUpdateBase
    {
        public DBUpdate_1008()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL CreateCKey]

            // Every caller of CreateCKey must now pass the two new parameters. @ID is an output
            // parameter set from SCOPE_IDENTITY(), which is the identity value produced by this
            // INSERT. ALTER PROCEDURE fails if the procedure does not already exist.
            string SQL = "ALTER PROCEDURE [cKeys].[CreateCKey] (@ID INT out, @IDSystem INT, @CID INT, @FirmwareVersion VARCHAR(8), @MemoryState BINARY(12), @Active BINARY(2), @TotalMemorySize INT, @UpgradeCylinderFirmwaresMode INT) " +
            "AS BEGIN INSERT INTO cKeys (IDSystem, CID, FirmwareVersion, MemoryState, Active, TotalMemorySize, UpgradeCylinderFirmwaresMode) VALUES (@IDSystem, @CID, @FirmwareVersion, @MemoryState, @Active, @TotalMemorySize, @UpgradeCylinderFirmwaresMode) SET @ID = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
