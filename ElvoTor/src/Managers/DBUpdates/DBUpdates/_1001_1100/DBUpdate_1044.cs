/*
 * Redefines [systems].[CreateSystemExtended] so that @Version is BIGINT. Nothing happens when
 * update 753 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [systems].[CreateSystemExtended] to handle Version as BigInt
    /// </summary>
    [DBUpdateInformation(1044, "Change Stored Procedure [systems].[CreateSystemExtended] to handle Version as BigInt")]
    public class DBUpdate_1044 : DBUpdateBase
    {
        /// <summary>
        /// Update number checked with IsDBUpdateApplied. A true result leaves the procedure
        /// unchanged.
        /// </summary>
        private const int m_version = 753;

        public DBUpdate_1044()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1044.m_version;

            // When this returns true, Execute returns before the ALTER.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL Create System Extended]

            // Only @IDSystem is filled after the insert, and it is set to the new identity with
            // SELECT. @CID is declared as an output parameter, but this body never assigns it, so
            // a caller reads back whatever value it passed in. The tab inside the string is
            // harmless whitespace.
            string SQL = "ALTER PROCEDURE [systems].[CreateSystemExtended] (@IDSystem INT out, @CID INT out, @Description NVARCHAR(50), @DefaultFingerprint VARCHAR(50), @SecurityLevel INT, @IgnoreDSTimeout INT, @AspNumberOfSimultaneousUsers INT, @AspNumberOfMonthlyActiveUsers INT, " +
            "@DateTime DATETIME, @Version BIGINT, @Comment VARCHAR(1024))" + "	AS BEGIN INSERT INTO systems (Description, DefaultFingerprint, SecurityLevel, IgnoreDSTimeout, AspNumberOfSimultaneousUsers, AspNumberOfMonthlyActiveUsers, [DateTime], Version, Comment) VALUES (@Description, @DefaultFingerprint, @SecurityLevel, @IgnoreDSTimeout, " +
            "@AspNumberOfSimultaneousUsers, @AspNumberOfMonthlyActiveUsers, @DateTime, @Version, @Comment) SELECT @IDSystem = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
