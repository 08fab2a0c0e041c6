using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to modify procedure update key line to add line position
    /// </summary>
    [DBUpdateInformation(1115, "Change procedure update key line to add line position")]
    public class DBUpdate_1115 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        public DBUpdate_1115()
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
            // If update 1077 is already recorded, the procedure already has this definition, so
            // the step does nothing.
            int updateId = 1077;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateId, connection))
                return;

            // Every column is overwritten, so a caller that passes NULL for Position clears it.
            // The procedure returns the key line id whether or not any row matched.
            connection.CreateQuery("ALTER PROCEDURE [cylinders].[UpdateKeyLine] (@KeyLineId int, @PID nvarchar(50), @Position nvarchar(50), @DocumentId int, @ExternalPidNumber nvarchar(50)) " +
                                   "AS BEGIN UPDATE [cylinders].[KeyLines] SET [PID] = @PID, [ExternalNumber] = @ExternalPidNumber, [DocumentId] = @DocumentId, [Position] = @Position " +
                                   "WHERE [KeyLineId] = @KeyLineId SELECT @KeyLineId AS Id END")
                      .Execute();
        }

        #endregion

    }
}
