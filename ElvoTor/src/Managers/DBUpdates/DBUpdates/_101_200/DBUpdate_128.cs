/*
 * Creates systemCounters.SystemCounters, then its view, then a primary key on Idk, through three
 * inherited helpers that each need the table to exist.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the table SystemCounters in the systemCounters Schema.
    /// </summary>
    [DBUpdateInformation(128, "Create the SystemCounters Table")]
    public class DBUpdate_128 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_128()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create SystemCounters Table

            // Just two columns: Idk and an INT Value that defaults to 0, so a row inserted with
            // only Idk starts at 0. INT holds up to 2,147,483,647.
            this.CreateTable(connection, "systemCounters", "SystemCounters",
                " Idk INT not null constraint constraints_SystemCounters_Idk_NN CHECK (Idk IS NOT NULL)" +
                ",Value INT default 0 not null constraint constraints_SystemCounters_Value_NN CHECK (Value IS NOT NULL)");

            this.CreateViewForTable(connection, "systemCounters", "SystemCounters");

            // One counter row per Idk.
            this.CreatePrimaryKeyForTable(connection, "systemCounters", "SystemCounters", "Idk");

            #endregion

        }
    }
}
