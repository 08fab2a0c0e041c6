using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to add the column LastComPort to the configuration table
    /// </summary>
    [DBUpdateInformation(1133, "Add column LastComPort to configuration table")]
    public class DBUpdate_1133 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1133()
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
            // The column is nullable, so existing configuration rows keep NULL. Running this step
            // twice would fail because the column would already exist.
            connection.CreateQuery("ALTER TABLE [configuration].[Configuration] ADD [LastCOMPort] nvarchar(100) NULL;")
                      .Execute();
        }

        #endregion

    }
}
