/*
 * Redefines [systems].[UpdateSystem] so that @Version is BIGINT. The procedure is skipped when
 * update 754 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [systems].[UpdateSystem] to handle Version as BigInt
    /// </summary>
    [DBUpdateInformation(1045, "Change Stored Procedure [systems].[UpdateSystem] to handle Version as BigInt")]
    public class DBUpdate_1045 : DBUpdateBase
    {
        /// <summary>
        /// Update number passed to IsDBUpdateApplied. A true result leaves the procedure unchanged.
        /// </summary>
        private const int m_version = 754;

        public DBUpdate_1045()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1045.m_version;

            // The check runs on the same connection as the ALTER.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL UpdateSystem]

            // The row is chosen by @systemKeyID. Only the columns named in SET are written, so the
            // two Asp count parameters are accepted but not stored by this body. A key that
            // matches no row updates nothing.
            string SQL = "ALTER PROCEDURE [systems].[UpdateSystem] (@systemKeyID INT, @IDSystem INT, @CID INT, @Description NVARCHAR(50), @DefaultFingerprint VARCHAR(50), @SecurityLevel INT, @IgnoreDSTimeout INT, @AspNumberOfSimultaneousUsers INT, @AspNumberOfMonthlyActiveUsers INT, " +
            "@DateTime DATETIME, @Version BIGINT, @Comment VARCHAR(1024), @AspLicensedProductID INT)" + "AS BEGIN UPDATE systems SET IDSystem = @IDSystem, CID = @CID, Description = @Description, DefaultFingerprint = @DefaultFingerprint, SecurityLevel = @SecurityLevel, IgnoreDSTimeout = @IgnoreDSTimeout, " +
            "[DateTime] = @DateTime, Version = @Version, Comment = @Comment, AspLicensedProductID = @AspLicensedProductID WHERE ID = @systemKeyID END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
