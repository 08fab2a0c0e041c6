/*
 * Creates electronicKeys.ElectronicKeys with the same six-column layout as the MechanicalKeys and
 * KeyLines tables, then a view over it, then Idk as primary key, in that order since the last two
 * steps act on the table.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the table ElectronicKeys in the electronicKeys Schema.
    /// </summary>
    [DBUpdateInformation(119, "Create the table ElectronicKeys")]
    public class DBUpdate_119 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_119()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create ElectronicKeys Table

            // Each column is NOT NULL; Marking and AltMarking default to '' and IdkCylinderSystem
            // and ProjectIdk to 0. CylinderType has no default, so an insert that omits it fails.
            this.CreateTable(connection, "electronicKeys", "ElectronicKeys",
                " Idk INT not null constraint constraints_ElectronicKeys_Idk_NN CHECK (Idk IS NOT NULL)" +
                ",IdkCylinderSystem INT default 0 not null constraint constraints_ElectronicKeys_IdkCylinderSystem_NN CHECK (IdkCylinderSystem IS NOT NULL)" +
                ",CylinderType INT not null constraint constraints_ElectronicKeys_CylinderType_NN CHECK (CylinderType IS NOT NULL)" +
                ",Marking VARCHAR (100) default '' not null constraint constraints_ElectronicKeys_Marking_NN CHECK (Marking IS NOT NULL)" +
                ",ProjectIdk INT default 0 not null constraint constraints_ElectronicKeys_ProjectIdk_NN CHECK (ProjectIdk IS NOT NULL)" +
                ",AltMarking VARCHAR (100) default '' not null constraint constraints_ElectronicKeys_AltMarking_NN CHECK (AltMarking IS NOT NULL)");

            this.CreateViewForTable(connection, "electronicKeys", "ElectronicKeys");

            // Duplicate Idk values are refused once this key exists.
            this.CreatePrimaryKeyForTable(connection, "electronicKeys", "ElectronicKeys", "Idk");

            #endregion

        }
    }
}
