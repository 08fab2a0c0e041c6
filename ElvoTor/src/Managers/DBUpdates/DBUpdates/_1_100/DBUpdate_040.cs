/*
 * Creates configuration.Configuration, then a view over it, then a primary key on Idk, using three
 * helpers inherited from DBUpdateBase in that order.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Update number 40.
    /// </summary>
    [DBUpdateInformation(40, "Create table Configuration")]
    public class DBUpdate_040 : DBUpdateBase
    {
        public DBUpdate_040()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region Create Configuration Table

            // ConfigurationValue is the only nullable column and holds up to 1000 characters;
            // ConfigurationKey allows 50. ConfigurationType defaults to 1, so a row inserted
            // without it gets type 1.
            this.CreateTable(connection, "configuration", "Configuration",
                " Idk INT not null constraint constraints_Configuration_Idk_NN CHECK (Idk IS NOT NULL)" +
                ",ConfigurationKey VARCHAR (50) not null constraint constraints_Configuration_ConfigurationKey_NN CHECK (ConfigurationKey IS NOT NULL)" +
                ",ConfigurationValue VARCHAR (1000)" +
                ",ConfigurationType INT default 1 not null constraint constraints_Configuration_ConfigurationType_NN CHECK (ConfigurationType IS NOT NULL)");

            this.CreateViewForTable(connection, "configuration", "Configuration");

            // Idk must be unique from here on.
            this.CreatePrimaryKeyForTable(connection, "configuration", "Configuration", "Idk");

            #endregion

        }
    }
}
