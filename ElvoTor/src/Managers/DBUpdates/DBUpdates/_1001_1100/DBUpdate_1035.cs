/*
 * Changes dbo.Persons.Title to VARCHAR(25) NOT NULL, unless the database manager reports update
 * 744 as already applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Title field to VarChar(25) in Persons
    /// </summary>
    [DBUpdateInformation(1035, "Change Title field to VarChar(25) in Persons")]
    public class DBUpdate_1035 : DBUpdateBase
    {
        /// <summary>
        /// Update number passed to IsDBUpdateApplied. When that call returns true, Execute makes no
        /// change.
        /// </summary>
        private const int m_version = 744;

        public DBUpdate_1035()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1035.m_version;

            // The check runs on the same connection before any SQL is sent.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL Alter Persons]

            // The ALTER fails if any existing Title is NULL or cannot be converted to VARCHAR(25).
            string SQL = "ALTER TABLE dbo.Persons ALTER COLUMN Title VARCHAR(25) NOT NULL";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
