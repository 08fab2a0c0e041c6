/*
 * Redefines [cKeys].[CountCKeysByUser] to count a user's rows in dbo.cKeyLinks through the
 * IX_cKeyLinks_IDUser index. The change is applied only if that index exists.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Alter stored procedure [cKeys].[CountCKeysByUser]
    /// </summary>
    [DBUpdateInformation(1033, "Alter stored procedure [cKeys].[CountCKeysByUser]")]
    public class DBUpdate_1033 : DBUpdateBase
    {
        public DBUpdate_1033()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The new body hints this index by name, so the procedure is altered only when
            // sys.indexes shows it on dbo.cKeyLinks. Otherwise nothing is changed.
            if (!connection.CreateQuery("SELECT name FROM sys.indexes WHERE name = 'IX_cKeyLinks_IDUser' AND object_id = OBJECT_ID('dbo.cKeyLinks')").ExecuteQuery().HasRows())
            {
                return;
            }

            #region [SQL CountCKeysByUser]

            // COUNT(ID) returns 0 for a user with no link rows.
            string SQL = "ALTER PROCEDURE [cKeys].[CountCKeysByUser] (@IDUser INT) " +
            "AS BEGIN SELECT COUNT(ID) FROM dbo.cKeyLinks WITH (index=IX_cKeyLinks_IDUser) WHERE IDUser = @IDUser END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
