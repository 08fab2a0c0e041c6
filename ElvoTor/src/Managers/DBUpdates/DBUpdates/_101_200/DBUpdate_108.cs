/*
 * Holds update number 108 for the MechanicalKeys table; its Execute sends no statement over the
 * connection.
 */
namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Tags the class as update 108.
    /// </summary>
    [DBUpdateInformation(108, "Create the main index for the MechanicalKeys table")]
    public class DBUpdate_108 : DBUpdateBase
    {
        /// <summary>
        /// No state to set up.
        /// </summary>
        public DBUpdate_108()
        {
        }

        /// <summary>
        /// Receives the connection but issues nothing on it.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            #region Create the main Index

            #endregion
        }
    }
}
