using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to remove useless columns from procedure to add full name columns
    /// </summary>
    [DBUpdateInformation(1117, "Remove overdue person columns to add full name column ")]
    public class DBUpdate_1117 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        public DBUpdate_1117()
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
            // If update 1079 is already recorded, the columns are gone, and dropping them again
            // would fail.
            int updateId = 1079;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateId, connection))
                return;

            // All the listed columns are dropped in one statement, and their data is lost. If any
            // one column is missing, the whole statement fails.
            connection.CreateQuery("ALTER TABLE [cylinders].[People] DROP COLUMN [FirstName], [LastName], [MiddleName], [Title], [SocialId], " +
                                    "[Phone], [Email], [Address], [City], [PostalCode], [Country], [Department], [CostCenter]")
                      .Execute();
        }

        #endregion

    }
}
