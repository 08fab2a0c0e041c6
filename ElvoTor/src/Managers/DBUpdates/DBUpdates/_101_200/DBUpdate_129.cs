namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdates to create the main index KeyIndex on systemCounters.SystemCounters Table
    /// </summary>
    [DBUpdateInformation(129, "Create the main index for the SystemCounters Table")]
    public class DBUpdate_129 : DBUpdateBase
    {
        /// <inheritdoc />
        public DBUpdate_129()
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
