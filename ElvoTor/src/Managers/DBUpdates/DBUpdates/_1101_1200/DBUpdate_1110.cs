using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to modify procedure create key group to add position
    /// </summary>
    [DBUpdateInformation(1110, "Change procedure create key group to add group position")]
    public class DBUpdate_1110 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1110()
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
            // If update 1072 is already recorded, the procedure already has this definition, so
            // the step does nothing.
            int updateId = 1072;

            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(updateId, connection))
                return;

            // Position sits between PID and KeyGroupId in the parameter list, so positional
            // callers must follow this order. The result is the new identity in a column named Id.
            connection.CreateQuery("ALTER PROCEDURE [cylinders].[SetKeyGroup] (@DocumentId int, @PID nvarchar(50), @Position nvarchar(50), @KeyGroupId int) " +
                                   "AS BEGIN INSERT INTO [cylinders].[KeyGroups] ([PID], [DocumentId], [KeyGroupId], [Position]) VALUES (@PID, @DocumentId, @KeyGroupId, @Position) SELECT SCOPE_IDENTITY() AS Id END")
                      .Execute();
        }

        #endregion
    }
}
