/*
 * Adds the electronicKeys schema through the inherited CreateSchema helper; updates 119 to 123
 * place the ElectronicKeys table and its procedures in it.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// This DBUpdate Creates the DBA Schema for ElectronicKeys.
    /// </summary>
    [DBUpdateInformation(118, "Create the schema electronicKeys")]
    public class DBUpdate_118 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_118()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create electronicKeys Schema

            // Every later electronicKeys object depends on this name.
            this.CreateSchema(connection, "electronicKeys");

            #endregion
        }
    }
}
