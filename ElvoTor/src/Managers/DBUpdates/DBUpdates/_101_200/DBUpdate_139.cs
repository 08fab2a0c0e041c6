/*
 * Adds an INT column KGR to aesSystems.AES_SystemGroup through the inherited AddColumnInTable
 * helper.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to add column KGR to AESGroup Table
    /// </summary>
    [DBUpdateInformation(139, "Add the field KGR to the AESGroups Table")]
    public class DBUpdate_139 : DBUpdateBase
    {
        /// <summary>
        /// No state to set up.
        /// </summary>
        public DBUpdate_139()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region Add Column KGR

            // NOT NULL with default 0, so every existing row receives 0 for KGR and inserts that
            // omit it store 0.
            this.AddColumnInTable(connection, "aesSystems", "AES_SystemGroup", "KGR", "INT", "default 0 not null constraint constraints_KGR_Software_KGR_NN CHECK (KGR IS NOT NULL)");

            #endregion

        }
    }
}
