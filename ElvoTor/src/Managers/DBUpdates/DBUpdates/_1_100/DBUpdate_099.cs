/*
 * Reshapes cylinders.Cylinders by dropping eight columns and then adding four VARCHAR columns, all
 * through the DropColumnInTable and AddColumnInTable helpers inherited from DBUpdateBase. The
 * drops come first and the adds after, each a separate helper call on the same connection. No
 * statement copies values from the dropped columns into the new ones, so nothing the old columns
 * held carries across.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Changes the Cylinders Table to rename:
    /// CodeLenth to ASICVersion
    /// Emb to IDExternal
    /// KwH_Dig to FirmwareVersionA
    /// KwHDate to FirmwareVersionB
    /// and deletes the following columns
    /// CardProfile
    /// KwhOf
    /// KwhProd
    /// KwhRec
    /// </summary>
    [DBUpdateInformation(99, "Change the table Cylinders to Add ASICVersion, IDExternal and FirmwareVersions A and B")]
    public class DBUpdate_099 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_099()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Drop Column Codelenth

            // First of the eight drops; Codelenth, Emb, KwH_Dig and KwhDate go here and
            // ASICVersion, IDExternal, FirmwareVersionA and FirmwareVersionB are added below.
            this.DropColumnInTable(connection, "cylinders", "Cylinders", "Codelenth");

            #endregion

            #region Drop Column Emb

            this.DropColumnInTable(connection, "cylinders", "Cylinders", "Emb");

            #endregion

            #region Drop Column KwH_Dig

            this.DropColumnInTable(connection, "cylinders", "Cylinders", "KwH_Dig");

            #endregion

            #region Drop Column KwhDate

            this.DropColumnInTable(connection, "cylinders", "Cylinders", "KwhDate");

            #endregion

            #region Drop Column CardProfile

            // CardProfile, KwhOf, KwhProd and KwhRec are removed with no replacement column.
            this.DropColumnInTable(connection, "cylinders", "Cylinders", "CardProfile");

            #endregion

            #region Drop Column KwhOf

            this.DropColumnInTable(connection, "cylinders", "Cylinders", "KwhOf");

            #endregion

            #region Drop Column KwhProd

            this.DropColumnInTable(connection, "cylinders", "Cylinders", "KwhProd");

            #endregion

            #region Drop Column KwhRec

            this.DropColumnInTable(connection, "cylinders", "Cylinders", "KwhRec");

            #endregion

            #region Add Column ASICVersion

            // Each addition passes Null as the column option, so no default is needed for rows
            // already in the table. ASICVersion allows 20 characters, the other three 10.
            this.AddColumnInTable(connection, "cylinders", "Cylinders", "ASICVersion", "VARCHAR(20)", "Null");

            #endregion

            #region Add Column IDExternal

            this.AddColumnInTable(connection, "cylinders", "Cylinders", "IDExternal", "VARCHAR(10)", "Null");

            #endregion

            #region Add Column FirmwareVersionA

            this.AddColumnInTable(connection, "cylinders", "Cylinders", "FirmwareVersionA", "VARCHAR(10)", "Null");

            #endregion

            #region Add Column FirmwareVersionB

            // Updates 100 and 101 write these four columns through CreateCylinder and
            // UpdateCylinder, so they need this update applied first.
            this.AddColumnInTable(connection, "cylinders", "Cylinders", "FirmwareVersionB", "VARCHAR(10)", "Null");

            #endregion

        }
    }
}
