/*
 * Adds the CLIQFCode integer column to keyGroups.KeyGroups through the inherited AddColumnInTable
 * helper.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to add the column CLIQFCode to the KeyGroups table
    /// </summary>
    [DBUpdateInformation(125, "Add the field CLIQFCode to the KeyGroups Table")]
    public class DBUpdate_125 : DBUpdateBase
    {
        /// <summary>
        /// No state to set up.
        /// </summary>
        public DBUpdate_125()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region Add Column CLIQFCode

            // With NOT NULL, rows already in the table need the default, so each gets 0; update
            // 126 then lets CreateKeyGroup set the value.
            this.AddColumnInTable(connection, "keyGroups", "KeyGroups", "CLIQFCode", "INT", "default 0 not null constraint constraints_KeyGroups_CLIQFCode_NN CHECK (CLIQFCode IS NOT NULL)");

            #endregion

        }
    }
}
