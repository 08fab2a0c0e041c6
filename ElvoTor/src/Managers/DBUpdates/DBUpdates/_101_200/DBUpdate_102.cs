/*
 * Adds the mechanicalKeys database schema through the CreateSchema helper inherited from
 * DBUpdateBase, giving the MechanicalKeys table and its procedures a place to live.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the DBA Schema for Mechanical Keys.
    /// </summary>
    [DBUpdateInformation(102, "Create the schema mechanicalKeys")]
    public class DBUpdate_102 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_102()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create mechanicalKeys Schema

            // Updates 103 to 107 place their table and procedures in this schema.
            this.CreateSchema(connection, "mechanicalKeys");

            #endregion

        }
    }
}
