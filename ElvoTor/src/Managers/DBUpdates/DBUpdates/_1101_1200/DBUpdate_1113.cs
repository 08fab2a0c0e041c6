using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to add position to key lines
    /// </summary>
    [DBUpdateInformation(1113, "Add key line position column")]
    public class DBUpdate_1113 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        public DBUpdate_1113()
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
            // If update 1075 is already recorded, the column exists, and adding it again would
            // fail.
            int updateId = 1075;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateId, connection))
                return;

            // The column is nullable, so existing key lines keep NULL until a position is written.
            connection.CreateQuery("ALTER TABLE [cylinders].[KeyLines] ADD [Position] nvarchar(50) null")
                      .Execute();
        }

        #endregion

    }
}
