/*
 * Builds the mechanicalKeys.MechanicalKeys table with three helper calls inherited from
 * DBUpdateBase: first the table with its columns, then a view over it, then a primary key on Idk.
 * The steps share only the schema and table names, and each later step needs the table from the
 * first.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the table MechanicalKeys in the mechanicalKeys Schema.
    /// </summary>
    [DBUpdateInformation(103, "Create the table MechanicalKeys")]
    public class DBUpdate_103 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_103()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create MechanicalKeys Table

            // All six columns are NOT NULL. Marking and AltMarking default to '',
            // IdkCylinderSystem and ProjectIdk to 0, so an insert naming only Idk and CylinderType
            // stores 0, '', 0 and ''. Constraint names carry the table name because SQL Server
            // needs them unique within a schema.
            this.CreateTable(connection, "mechanicalKeys", "MechanicalKeys",
                " Idk INT not null constraint constraints_MechanicalKeys_Idk_NN CHECK (Idk IS NOT NULL)" +
                ",IdkCylinderSystem INT default 0 not null constraint constraints_MechanicalKeys_IdkCylinderSystem_NN CHECK (IdkCylinderSystem IS NOT NULL)" +
                ",CylinderType INT not null constraint constraints_MechanicalKeys_CylinderType_NN CHECK (CylinderType IS NOT NULL)" +
                ",Marking VARCHAR (100) default '' not null constraint constraints_MechanicalKeys_Marking_NN CHECK (Marking IS NOT NULL)" +
                ",ProjectIdk INT default 0 not null constraint constraints_MechanicalKeys_ProjectIdk_NN CHECK (ProjectIdk IS NOT NULL)" +
                ",AltMarking VARCHAR (100) default '' not null constraint constraints_MechanicalKeys_AltMarking_NN CHECK (AltMarking IS NOT NULL)");

            this.CreateViewForTable(connection, "mechanicalKeys", "MechanicalKeys");

            // With Idk as the key, inserting a second row with the same Idk fails.
            this.CreatePrimaryKeyForTable(connection, "mechanicalKeys", "MechanicalKeys", "Idk");

            #endregion

        }
    }
}
