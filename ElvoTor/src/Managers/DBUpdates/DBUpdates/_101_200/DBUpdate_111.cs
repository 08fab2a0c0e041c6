/*
 * Adds the keyGroups schema via the inherited CreateSchema helper; updates 112 to 116 put the
 * KeyGroups table and its procedures inside it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the DBA Schema for KeyGroups.
    /// </summary>
    [DBUpdateInformation(111, "Create the schema keyGroups")]
    public class DBUpdate_111 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_111()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create keyGroups Schema

            // The name must match the schema used in later table and procedure names.
            this.CreateSchema(connection, "keyGroups");

            #endregion
        }
    }
}
