using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Create Main Index for the CylinderFirmwareUpgradeSessions Table
    /// </summary>
    [DBUpdateInformation(1012, "Create Main Index for the CylinderFirmwareUpgradeSessions Table")]
    public class DBUpdate_1012 : DBUpdateBase
    {
        public DBUpdate_1012()
        {
        }

        /// <summary>
        /// Creates the IDSystem index that the by-system procedures name in their hints. It must
        /// run after the table exists and before 1014.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // No ONLINE option: the Express edition the set-up installs has no online index operations.
            string SQL = "CREATE NONCLUSTERED INDEX [IX_cylinderFirmwareUpgradeSessions_IDSystem] ON [dbo].[cylinderFirmwareUpgradeSessions] ([IDSystem])";

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
