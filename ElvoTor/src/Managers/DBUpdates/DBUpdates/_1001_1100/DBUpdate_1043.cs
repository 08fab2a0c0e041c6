/*
 * Redefines [systems].[CreateSystem] so that @Version is BIGINT. The procedure is left unchanged
 * when update 752 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [systems].[CreateSystem] to handle Version as BigInt
    /// </summary>
    [DBUpdateInformation(1043, "Change Stored Procedure [systems].[CreateSystem] to handle Version as BigInt")]
    public class DBUpdate_1043 : DBUpdateBase
    {
        /// <summary>
        /// Update number passed to IsDBUpdateApplied. A true result skips the ALTER.
        /// </summary>
        private const int m_version = 752;

        public DBUpdate_1043()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1043.m_version;

            // The check uses the same connection as the ALTER that follows.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL CreateSystem]

            // Column and VALUES lists are paired by position. IDSystem and CID are not inserted
            // here, and @systemKeyID returns the new row's identity through SCOPE_IDENTITY().
            // Values wider than INT can now pass through @Version.
            string SQL = "ALTER PROCEDURE [systems].[CreateSystem] (@systemKeyID INT out, @Description NVARCHAR(50), @DefaultFingerprint VARCHAR(50), @SecurityLevel INT, @IgnoreDSTimeout INT, @AspNumberOfSimultaneousUsers INT, @AspNumberOfMonthlyActiveUsers INT, @DateTime DATETIME, " +
            "@Version BIGINT, @Comment VARCHAR(1024), @AspLicensedProductID INT)" + "AS BEGIN INSERT INTO systems (Description, DefaultFingerprint, SecurityLevel, IgnoreDSTimeout, AspNumberOfSimultaneousUsers, AspNumberOfMonthlyActiveUsers, [DateTime], Version, Comment, AspLicensedProductID) " +
            "VALUES (@Description, @DefaultFingerprint, @SecurityLevel, @IgnoreDSTimeout, @AspNumberOfSimultaneousUsers, @AspNumberOfMonthlyActiveUsers, @DateTime, @Version, @Comment, @AspLicensedProductID) SET @systemKeyID = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
