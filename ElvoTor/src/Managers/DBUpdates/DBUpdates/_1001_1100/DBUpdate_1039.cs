/*
 * Adds a Suffix VARCHAR(20) column to dbo.Persons, unless update 748 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Add field Suffix to the Persons table
    /// </summary>
    [DBUpdateInformation(1039, "Add field Suffix to the Persons table")]
    public class DBUpdate_1039 : DBUpdateBase
    {
        /// <summary>
        /// Update number checked with IsDBUpdateApplied before the column is added.
        /// </summary>
        private const int m_version = 748;

        public DBUpdate_1039()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1039.m_version;

            // A true result means the column is treated as present, and Execute returns.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL Alter Persons table]

            // Because the column is NOT NULL with DEFAULT(''), every existing person gets an empty
            // suffix. Running the ALTER a second time fails because the column already exists.
            string SQL = "ALTER TABLE dbo.Persons ADD Suffix VARCHAR(20) NOT NULL DEFAULT('')";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
