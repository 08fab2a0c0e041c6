/*
 * Creates keyLines.KeyLines, then a view on it, then a primary key on Idk, through three helpers
 * inherited from DBUpdateBase; the table call comes first since the other two act on it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the table KeyLines in the keyLines Schema.
    /// </summary>
    [DBUpdateInformation(93, "Create the table KeyLines")]
    public class DBUpdate_093 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_093()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create KeyLines Table

            // Six NOT NULL columns. IdkCylinderSystem and ProjectIdk default to 0 and Marking and
            // AltMarking to '', so inserting only Idk and CylinderType gives 0, '', 0 and ''.
            // Constraint names embed the table name because SQL Server requires them unique per
            // schema.
            this.CreateTable(connection, "keyLines", "KeyLines",
                " Idk INT not null constraint constraints_KeyLines_Idk_NN CHECK (Idk IS NOT NULL)" +
                ",IdkCylinderSystem INT default 0 not null constraint constraints_KeyLines_IdkCylinderSystem_NN CHECK (IdkCylinderSystem IS NOT NULL)" +
                ",CylinderType INT not null constraint constraints_KeyLines_CylinderType_NN CHECK (CylinderType IS NOT NULL)" +
                ",Marking VARCHAR (100) default '' not null constraint constraints_KeyLines_Marking_NN CHECK (Marking IS NOT NULL)" +
                ",ProjectIdk INT default 0 not null constraint constraints_KeyLines_ProjectIdk_NN CHECK (ProjectIdk IS NOT NULL)" +
                ",AltMarking VARCHAR (100) default '' not null constraint constraints_KeyLines_AltMarking_NN CHECK (AltMarking IS NOT NULL)");

            this.CreateViewForTable(connection, "keyLines", "KeyLines");

            // Rows with a duplicate Idk are rejected.
            this.CreatePrimaryKeyForTable(connection, "keyLines", "KeyLines", "Idk");

            #endregion

        }
    }
}
