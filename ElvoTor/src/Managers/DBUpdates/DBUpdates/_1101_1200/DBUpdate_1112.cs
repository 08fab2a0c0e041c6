using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to modify procedure to get key groups by system and order them by group position
    /// </summary>
    [DBUpdateInformation(1112, "Modify get key groups by system to return the list ordered by group Position")]
    public class DBUpdate_1112 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1112()
        {
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Méthode pour exécution de la mise à jour de la base de données
        /// </summary>
        /// <param name="connection">Connection à la base de données</param>
        public override void Execute(IDatabaseConnection connection)
        {
            // Update 1074 is now the one that creates [cylinders].[GetCylindersBySystem], which every
            // database these updates make has applied, so the step does nothing.
            int updateId = 1074;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateId, connection))
                return;

            // Position is nvarchar, so the descending order compares text; for example, "9" sorts
            // before "10". NULL positions come last.
            connection.CreateQuery("ALTER PROCEDURE [cylinders].[GetKeyGroupsBySystem] @SystemId int AS BEGIN SELECT [KeyGroupId], [PID], [Documents].[Id] AS DocumentId, [ExternalNumber], [Position] FROM [cylinders].[KeyGroups] " +
                                    "LEFT JOIN [cylinders].[Documents] ON [cylinders].[Documents].[Id] = [cylinders].[KeyGroups].[DocumentId] WHERE [KeyGroups].[DocumentId] IN (SELECT [Id] FROM [cylinders].[Documents] WHERE [SystemId] = @SystemId) " +
                                    "ORDER BY [Position] DESC END")
                      .Execute();
        }

        #endregion

    }
}
