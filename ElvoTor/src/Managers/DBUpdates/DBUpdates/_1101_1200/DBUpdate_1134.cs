using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to add the field EnableApproverCkey to the table Systems
    /// </summary>
    [DBUpdateInformation(1134, "Update stored procedure create system extended to add enable approver ckey")]
    public class DBUpdate_1134 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1134()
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
            // The default applies only to rows inserted later; the column is nullable and is added
            // without WITH VALUES, so existing systems get NULL here.
            connection.CreateQuery("ALTER TABLE [systems].[Systems] ADD [EnableApproverCkey] BIT DEFAULT ((0));")
                      .Execute();
        }

        #endregion

    }
}
