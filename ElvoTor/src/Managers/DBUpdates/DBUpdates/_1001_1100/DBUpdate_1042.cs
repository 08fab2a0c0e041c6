/*
 * Changes dbo.Persons.Version to BIGINT NOT NULL, unless update 751 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Version field to BigInteger in Persons
    /// </summary>
    [DBUpdateInformation(1042, "Change Version field to BigInteger in Persons")]
    public class DBUpdate_1042 : DBUpdateBase
    {
        /// <summary>
        /// Update number checked with IsDBUpdateApplied. A true result skips the change.
        /// </summary>
        private const int m_version = 751;

        public DBUpdate_1042()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1042.m_version;

            // When the check returns true, Execute returns before any SQL is sent.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL Alter Persons]

            // Widening to BIGINT keeps every existing integer value. The statement still fails if
            // any Version is NULL, because the column is declared NOT NULL.
            string SQL = "ALTER TABLE dbo.Persons ALTER COLUMN Version BIGINT NOT NULL";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
