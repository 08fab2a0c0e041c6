using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to modify procedure create key line to add line position
    /// </summary>
    [DBUpdateInformation(1114, "Change procedure create key line to add line position")]
    public class DBUpdate_1114 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        public DBUpdate_1114()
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
            // If update 1076 is already recorded, the procedure already has this definition, so
            // the step does nothing.
            int updateId = 1076;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateId, connection))
                return;

            // Position is placed third in the parameter list, so positional callers must pass it
            // before KeyLineId. The result is the new identity in a column named Id.
            connection.CreateQuery("ALTER PROCEDURE [cylinders].[SetKeyLine] (@DocumentId int, @PID nvarchar(50), @Position nvarchar(50), @KeyLineId int) " +
                                   "AS BEGIN INSERT INTO [cylinders].[KeyLines] ([PID], [DocumentId], [KeyLineId], [Position]) VALUES (@PID, @DocumentId, @KeyLineId, @Position) SELECT SCOPE_IDENTITY() AS Id END")
                      .Execute();
        }

        #endregion

    }
}
