/*
 * Adds the cylinders schema through the CreateSchema helper from DBUpdateBase; the cylinder
 * procedures of updates 90, 91, 100, 101 and 110 live in it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the DBA Schema for Cylinders.
    /// </summary>
    [DBUpdateInformation(80, "Create schema cylinders")]
    public class DBUpdate_080 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_080()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create Cylinders Schema

            // Those procedures need this schema in place.
            this.CreateSchema(connection, "cylinders");

            #endregion
        }
    }
}
