namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// DBUpdate to add column KGR to AESGroup Table
    /// </summary>
    [DBUpdateInformation(139, "Add the field KGR to the AESGroups Table")]
    public class DBUpdate_139 : DBUpdateBase
    {
        public DBUpdate_139()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            #region Add Column KGR

            // The group key is optional: groups created without one keep NULL.
            this.AddColumnInTable(connection, "aesGroups", "AESGroups", "KGR", "VARBINARY(MAX)", "NULL");

            #endregion

        }
    }
}
