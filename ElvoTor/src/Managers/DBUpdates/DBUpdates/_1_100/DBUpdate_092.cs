/*
 * Adds the keyLines schema with the inherited CreateSchema helper; the KeyLines table of update 93
 * and the procedures of updates 95 to 98 and 109 sit in it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the schema for KeyLines.
    /// </summary>
    [DBUpdateInformation(92, "Create the schema keyLines")]
    public class DBUpdate_092 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_092()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create keyLines Schema

            // Those later updates depend on this name.
            this.CreateSchema(connection, "keyLines");

            #endregion
        }
    }
}
