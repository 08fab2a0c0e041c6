/*
 * Adds the systemCounters schema with the CreateSchema helper from DBUpdateBase; updates 128 to
 * 133 create the SystemCounters table and its procedures inside it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the DBA Schema for SystemCounters.
    /// </summary>
    [DBUpdateInformation(127, "Create the systemCounters schema")]
    public class DBUpdate_127 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_127()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create systemCounters Schema

            // Later systemCounters names must match this exactly.
            this.CreateSchema(connection, "systemCounters");

            #endregion
        }
    }
}
