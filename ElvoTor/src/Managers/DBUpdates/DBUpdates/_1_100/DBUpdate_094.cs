/*
 * Holds update number 94 for the KeyLines table; its Execute issues no statement over the
 * connection.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Tags the class as update 94.
    /// </summary>
    [DBUpdateInformation(94, "Create the main index for the table KeyLines")]
    public class DBUpdate_094 : DBUpdateBase
    {
        /// <summary>
        /// No state to prepare.
        /// </summary>
        public DBUpdate_094()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region Create the main Index

            #endregion
        }
    }
}
