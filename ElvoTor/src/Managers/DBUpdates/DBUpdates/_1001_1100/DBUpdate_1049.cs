/*
 * Changes dbo.Persons.Photo to the IMAGE type. Unlike updates 1046 to 1048, it has no
 * applied-version check, so the ALTER is sent every time Execute runs.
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
    [DBUpdateInformation(1049, "Add Photo field to Person table")]
    public class DBUpdate_1049 : DBUpdateBase
    {
        public DBUpdate_1049()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region [SQL Alter Persons]

            // The column keeps its nullability setting. A call fails if dbo.Persons has no Photo
            // column.
            string SQL = "ALTER TABLE dbo.Persons ALTER COLUMN Photo IMAGE";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
