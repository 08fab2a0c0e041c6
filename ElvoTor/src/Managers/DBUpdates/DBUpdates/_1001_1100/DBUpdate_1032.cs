/*
 * Redefines [electronicKeys].[CountElectronicKeysByPerson] to count a person's electronic keys
 * through the IX_electronicKeyToUserDetails_IDUser index. The procedure is changed only when that
 * index exists on dbo.electronicKeyToUserDetails.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Alter stored procedure [electronicKeys].[CountElectronicKeysByPerson]
    /// </summary>
    [DBUpdateInformation(1032, "Alter stored procedure [electronicKeys].[CountElectronicKeysByPerson]")]
    public class DBUpdate_1032 : DBUpdateBase
    {
        public DBUpdate_1032()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The new body forces this index with a table hint, so the ALTER runs only if
            // sys.indexes lists it for that table. Otherwise Execute returns and the procedure
            // stays as it was.
            if (!connection.CreateQuery("SELECT name FROM sys.indexes WHERE name = 'IX_electronicKeyToUserDetails_IDUser' AND object_id = OBJECT_ID('dbo.electronicKeyToUserDetails')").ExecuteQuery().HasRows())
            {
                return;
            }

            #region [SQL CountElectronicKeysByPerson]

            // The person's ID is compared with the IDUser column, and the count covers only rows
            // where IDElectronicKey is not NULL.
            string SQL = "ALTER PROCEDURE [electronicKeys].[CountElectronicKeysByPerson] (@IDPerson INT) " +
            "AS BEGIN SELECT COUNT(IDElectronicKey) FROM dbo.electronicKeyToUserDetails WITH (index=IX_electronicKeyToUserDetails_IDUser) WHERE IDUser = @IDPerson END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
