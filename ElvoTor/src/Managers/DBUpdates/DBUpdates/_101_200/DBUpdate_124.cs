namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the main index KeyIndex on electronicKeys.ElectronicKeys Table
    /// </summary>
    [DBUpdateInformation(124, "Create the main index for the ElectronicKeys table")]
    public class DBUpdate_124 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_124()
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
