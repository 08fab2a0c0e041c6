/*
 * Adds the aesSystems schema through the inherited CreateSchema helper; update 137's CreateSystem
 * and update 138's DeleteSystem procedures are defined in it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the DBA Schema for System
    /// </summary>
    [DBUpdateInformation(136, "Create schema aesSystems")]
    public class DBUpdate_136 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_136()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create aesSystems Schema

            // Name reused by every aesSystems procedure.
            this.CreateSchema(connection, "aesSystems");

            #endregion
        }
    }
}
