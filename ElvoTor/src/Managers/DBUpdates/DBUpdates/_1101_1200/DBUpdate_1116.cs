using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to modify precedure to get key lines by system and order them by line position
    /// </summary>
    [DBUpdateInformation(1116, "Modify get key lines by system to return the list ordered by line Position")]
    public class DBUpdate_1116 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        public DBUpdate_1116()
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
            // If update 1078 is already recorded, the procedure already has this definition, so
            // the step does nothing.
            int updateId = 1078;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateId, connection))
                return;

            // Position is nvarchar, so the descending order compares text; for example, "9" sorts
            // before "10". NULL positions come last.
            connection.CreateQuery("ALTER PROCEDURE [cylinders].[GetKeyLinesBySystem] @SystemId int AS BEGIN SELECT [KeyLineId], [PID], [Documents].[Id] AS DocumentId, [ExternalNumber], [Position] FROM [cylinders].[KeyLines] " +
                                    "LEFT JOIN [cylinders].[Documents] ON [cylinders].[Documents].[Id] = [cylinders].[KeyLines].[DocumentId] WHERE [KeyLines].[DocumentId] IN (SELECT [Id] FROM [cylinders].[Documents] WHERE [SystemId] = @SystemId) " +
                                    "ORDER BY [Position] DESC END")
                      .Execute();
        }

        #endregion

    }
}
