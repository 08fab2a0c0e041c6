using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    /// <summary>
    /// DBUpdate to add the new field BrandingCode to the table Systems
    /// </summary>
    [DBUpdateInformation(1104, "Alter table Systems to add new field BrandingCode")]
    public class DBUpdate_1104 : DBUpdateBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor de la classe
        /// </summary>
        public DBUpdate_1104()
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
            // The column is added together with a unique constraint, so every row must hold a
            // distinct BrandingCode. New rows receive the empty default, so two systems inserted
            // without a code break the constraint.
            connection.CreateQuery("ALTER TABLE [systems].[Systems] ADD [BrandingCode] [nvarchar] (100) NULL DEFAULT (''),CONSTRAINT [AK_Systems_BrandingCode] UNIQUE NONCLUSTERED ([BrandingCode]) ON [PRIMARY]")
                      .Execute();
        }

        #endregion

    }
}
