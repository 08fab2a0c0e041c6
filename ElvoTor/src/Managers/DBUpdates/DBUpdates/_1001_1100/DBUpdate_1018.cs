/*
 * Redefines [systemCounters].[CreateSystemCounters] so that the row it inserts also carries
 * NextIDCylinderFirmwareUpgradeSession. Each call inserts one systemCounters row for the given
 * IDSystem, holding that system's next-ID counters.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change stored procedure [systemCounters].[CreateSystemCounters] to handle the field NextIDCylinderFirmwareUpgradeSession
    /// </summary>
    [DBUpdateInformation(1018, "Change stored procedure [systemCounters].[CreateSystemCounters] to handle the field NextIDCylinderFirmwareUpgradeSession")]
    public class DBUpdate_1018 : DBUpdateBase
    {
        public DBUpdate_1018()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL CreateSystemCounters]

            // The column list and the VALUES list are paired by position, not by name, so a new
            // counter has to be appended to both lists at the same place. Parameter and column
            // names do not always match. For example, @NextIDCompatibleFirmwareFile fills
            // NextIDCompatibilitiesFirmwareFileData. No space is needed before AS because the
            // closing parenthesis ends the parameter list.
            string SQL = "ALTER PROCEDURE [systemCounters].[CreateSystemCounters] (@IDSystem INT, @NextIDC INT, @NextIDT INT, @NextIDScanner INT, @NextIDScannerComponents INT, @NextIDScannerEvents INT, @NextIDElectronicKey INT, @NextIDDoor INT, " +
            "@NextIDPerson INT, @NextIDCkey INT, @NextIDAcTable INT, @NextIDAccessPoint INT, @NextIDCamera INT, @NextIDAccessReport INT, @NextIDAccessPdf INT, @NextIDDoorTiming INT, @NextIDUserActions INT, @NextIDOperator INT, " +
            "@NextIDSynchRequest INT, @NextIDCompatibleFirmwareFile INT, @NextIDMechanicalKey INT, @NextIDCylinderFirmwareUpgradeSession INT)" + "AS BEGIN INSERT INTO systemCounters " +
            "(IDSystem, NextIDC, NextIDT, NextIDScanner, NextIDScannerComponents, NextIDScannerEvents, NextIDElectronicKey, NextIDDoor, NextIDPerson, NextIDCkey, NextIDAcTable, NextIDAccessPoint, " +
            "NextIDCamera, NextIDReport, NextIDAccessReport, NextIDAccessPdf, NextIDDoorTiming, NextIDUserActions, NextIDOperator, NextIDSynchRequest, NextIDCompatibilitiesFirmwareFileData, NextIDMechanicalKey, " +
            "NextIDCylinderFirmwareUpgradeSession) " + "VALUES (@IDSystem, @NextIDC, @NextIDT, @NextIDScanner, @NextIDScannerComponents, @NextIDScannerEvents, @NextIDElectronicKey, @NextIDDoor, @NextIDPerson, " +
            "@NextIDCkey, @NextIDAcTable, @NextIDAccessPoint, @NextIDCamera, @NextIDAccessReport, @NextIDAccessReport, @NextIDAccessPdf, @NextIDDoorTiming, @NextIDUserActions, @NextIDOperator, @NextIDSynchRequest, @NextIDCompatibleFirmwareFile, @NextIDMechanicalKey, " +
            "@NextIDCylinderFirmwareUpgradeSession) " + "END";

            #endregion

            // Any caller of CreateSystemCounters must now supply
            // @NextIDCylinderFirmwareUpgradeSession as well. A call without it fails, because the
            // parameter has no default.
            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
