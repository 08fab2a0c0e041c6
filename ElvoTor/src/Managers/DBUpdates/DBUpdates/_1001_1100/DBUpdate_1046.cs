/*
 * Adds a nullable Photo VARBINARY(MAX) column to dbo.Persons, unless update 763 is reported as
 * applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Add Photo field to Person table
    /// </summary>
    [DBUpdateInformation(1046, "Add Photo field to Person table")]
    public class DBUpdate_1046 : DBUpdateBase
    {
        /// <summary>
        /// Updates 1046, 1047 and 1048 all pass 763 here. Under that one check, the three of them
        /// either all run or all skip.
        /// </summary>
        private const int m_version = 763;

        public DBUpdate_1046()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1046.m_version;

            // When the check returns true, Execute returns without touching the table.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL Alter Persons]

            // Because the column is NULL-able, existing rows get NULL and no default is needed.
            string SQL = "ALTER TABLE dbo.Persons ADD Photo VARBINARY(MAX) NULL";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
