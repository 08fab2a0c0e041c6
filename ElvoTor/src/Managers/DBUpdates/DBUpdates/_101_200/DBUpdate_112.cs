/*
 * Creates keyGroups.KeyGroups, then a view over it, then a primary key on Idk, using helpers
 * inherited from DBUpdateBase. The table call has to come first because the view and key both
 * refer to it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the table KeyGroups in the keyGroups Schema.
    /// </summary>
    [DBUpdateInformation(112, "Create the table KeyGroups")]
    public class DBUpdate_112 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_112()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create table KeyGroups

            // All six columns are NOT NULL. IdkSystem, KeyGroup and ProjectIdk default to 0 and
            // CLIQGroupName to '', so an insert giving only Idk and CylinderType stores 0, 0, 0
            // and ''.
            this.CreateTable(connection, "keyGroups", "KeyGroups",
                " Idk INT not null constraint constraints_KeyGroups_Idk_NN CHECK (Idk IS NOT NULL)" +
                ",IdkSystem INT default 0 not null constraint constraints_KeyGroups_IdkSystem_NN CHECK (IdkSystem IS NOT NULL)" +
                ",CylinderType INT not null constraint constraints_KeyGroups_CylinderType_NN CHECK (CylinderType IS NOT NULL)" +
                ",KeyGroup INT default 0 not null constraint constraints_KeyGroups_KeyGroup_NN CHECK (KeyGroup IS NOT NULL)" +
                ",ProjectIdk INT default 0 not null constraint constraints_KeyGroups_ProjectIdk_NN CHECK (ProjectIdk IS NOT NULL)" +
                ",CLIQGroupName VARCHAR (100) default '' not null constraint constraints_KeyGroups_CLIQGroupName_NN CHECK (CLIQGroupName IS NOT NULL)");

            this.CreateViewForTable(connection, "keyGroups", "KeyGroups");

            // A second row with an existing Idk is rejected.
            this.CreatePrimaryKeyForTable(connection, "keyGroups", "KeyGroups", "Idk");

            #endregion

        }
    }
}
