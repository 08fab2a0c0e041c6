namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to remove old columns later not use, like Kam, kdesc and Kfw since they do not reflect
    /// CLIQ Technology, and in the case of Kdesc, actually already exists in the Additional
    /// Information Table
    /// </summary>
    [DBUpdateInformation(135, "Remove fields Kam, kdesc and Kfw from the AES_Systems table")]
    public class DBUpdate_135 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_135()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Drop Column Kam

            // Each drop fails if the named column is not present in AES_Systems when this step
            // runs.
            this.DropColumnInTable(connection, "aesSystems", "AES_Systems", "Kam");

            #endregion

            #region Drop Column kdesc

            // The name is spelled kdesc in lower case here, which matches the column name only if
            // the database collation is case-insensitive.
            this.DropColumnInTable(connection, "aesSystems", "AES_Systems", "kdesc");

            #endregion

            #region Drop Column Kfw

            this.DropColumnInTable(connection, "aesSystems", "AES_Systems", "Kfw");

            #endregion
        }
    }
}
