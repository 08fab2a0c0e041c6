/*
 * Adds the configuration schema with the inherited CreateSchema helper; update 40 builds the
 * Configuration table inside it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the DBA Schema for Configuration.
    /// </summary>
    [DBUpdateInformation(39, "Create schema configuration")]
    public class DBUpdate_039 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_039()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create configuration Schema

            // Update 40 passes the same schema name, so this one has to run first.
            this.CreateSchema(connection, "configuration");

            #endregion

        }
    }
}
