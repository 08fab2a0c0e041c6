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

            // The column layout is the same as KeyLines and MechanicalKeys. All columns but the
            // notes, the external ID, the schedule data and the dates are not null; Idk numbers
            // the rows itself.
            this.CreateTable(connection, "electronicKeys", "ElectronicKeys",
                " Idk INT IDENTITY not null constraint constraints_ElectronicKeys_Idk_NN CHECK (Idk IS NOT NULL)" +
                ",IdkCylinderSystem INT default 0 not null constraint constraints_ElectronicKeys_IdkCylinderSystem_NN CHECK (IdkCylinderSystem IS NOT NULL)" +
                ",CylinderType INT default 0 not null constraint constraints_ElectronicKeys_CylinderType_NN CHECK (CylinderType IS NOT NULL)" +
                ",Marking VARCHAR (100) default '' not null constraint constraints_ElectronicKeys_Marking_NN CHECK (Marking IS NOT NULL)" +
                ",ProjectIdk INT default 0 not null constraint constraints_ElectronicKeys_ProjectIdk_NN CHECK (ProjectIdk IS NOT NULL)" +
                ",AltMarking VARCHAR (100) default '' not null constraint constraints_ElectronicKeys_AltMarking_NN CHECK (AltMarking IS NOT NULL)" +
                ",IDSystem INT default 0 not null" +
                ",ID INT default 0 not null" +
                ",IDExternal INT null" +
                ",IDKeyLine INT default 0 not null" +
                ",IDKeyGroup INT default 0 not null" +
                ",Name NVARCHAR (50) default '' not null" +
                ",Notes NVARCHAR (MAX) null" +
                ",DeviceType TINYINT default 0 not null" +
                ",Status TINYINT default 0 not null" +
                ",IDKeyHolder INT default 0 not null" +
                ",IDHandOut INT default 0 not null" +
                ",IDHandIn INT default 0 not null" +
                ",ASICVersion TINYINT default 0 not null" +
                ",CLIQFCode TINYINT default 0 not null" +
                ",CLIQGroup INT default 0 not null" +
                ",CLIQUID INT default 0 not null" +
                ",ProgrammedMode TINYINT default 0 not null" +
                ",FirmwareVersionMajor INT default 0 not null" +
                ",FirmwareVersionMinor INT default 0 not null" +
                ",FirmwareVersionStamp INT default 0 not null" +
                ",ScheduleMode TINYINT default 0 not null" +
                ",ScheduleData VARBINARY (MAX) null" +
                ",ValidityMode TINYINT default 0 not null" +
                ",ValidityFrom DATETIME null" +
                ",ValidityTo DATETIME null" +
                ",DSTSummer DATETIME null" +
                ",DSTWinter DATETIME null" +
                ",LastAuditTrailSavingDateTime DATETIME null" +
                ",Revalidable BIT default 0 not null" +
                ",EndRevalidation DATETIME null" +
                ",Updated DATETIME null");

            // This view depends on the table created just above.
            this.CreateViewForTable(connection, "electronicKeys", "ElectronicKeys");

            // Idk becomes the primary key, so inserting a duplicate Idk fails.
            this.CreatePrimaryKeyForTable(connection, "electronicKeys", "ElectronicKeys", "Idk");

            #endregion

        }
    }
}
