/*
 * Redefines [mechanicalKeys].[CountMechanicalKeysByPerson] to count a user's rows in
 * dbo.MechanicalKeyLinks through the IX_MechanicalKeyLinks_IDUser index. It does so only when that
 * index is present.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Alter stored procedure [mechanicalKeys].[CountMechanicalKeysByPerson]
    /// </summary>
    [DBUpdateInformation(1034, "Alter stored procedure [mechanicalKeys].[CountMechanicalKeysByPerson]")]
    public class DBUpdate_1034 : DBUpdateBase
    {
        public DBUpdate_1034()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Selecting the constant 1 is enough, because only whether any row exists matters to
            // HasRows. Without the index, Execute returns and leaves the procedure unchanged.
            if (!connection.CreateQuery("SELECT 1 FROM sys.indexes WHERE name = 'IX_MechanicalKeyLinks_IDUser' AND object_id = OBJECT_ID('dbo.MechanicalKeyLinks')").ExecuteQuery().HasRows())
            {
                return;
            }

            #region [SQL CountMechanicalKeysByPerson]

            // The parameter is named @IDUser, so callers that bind it by name must use that name.
            // A user with no links counts 0.
            string SQL = "ALTER PROCEDURE [mechanicalKeys].[CountMechanicalKeysByPerson] (@IDUser INT) " +
            "AS BEGIN SELECT COUNT(ID) FROM dbo.MechanicalKeyLinks WITH (index=IX_MechanicalKeyLinks_IDUser) WHERE IDUser = @IDUser END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
