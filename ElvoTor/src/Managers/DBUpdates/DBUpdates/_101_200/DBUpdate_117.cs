namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the main index KeyIndex on keyGroups.KeyGroups Table
    /// </summary>
    [DBUpdateInformation(117, "Create the main index for the KeyGroups table")]
    public class DBUpdate_117 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_117()
        {
        }

        /// <inheritdoc />
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create the main Index

            #endregion
        }
    }
}
