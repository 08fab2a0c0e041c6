/*
 * Database update 2108 adds three firmware columns to [ckeys].[CKeys]. It uses plain ALTER TABLE
 * statements rather than a stored procedure, one statement per column.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2101_2200
{
    [DBUpdateInformation(2108, "Add new FW columns to the CKey table")]
    public class DBUpdate_2108 : DBUpdateBase
    {
        #region Constructor

        public DBUpdate_2108()
        {
        }

        #endregion

        #region Methods

        public override void Execute(IDatabaseConnection connection)
        {
            // NOT NULL with DEFAULT(0) makes existing rows receive 0 for FWMajor, and FWMinor
            // below is declared the same way.
            int rowsAffected = connection.CreateQuery("ALTER TABLE [ckeys].[CKeys] ADD [FWMajor] INT NOT NULL DEFAULT(0)")
                .Execute();
            rowsAffected = connection.CreateQuery("ALTER TABLE [ckeys].[CKeys] ADD [FWMinor] INT NOT NULL DEFAULT(0)")
                .Execute();
            // FWVersion has no default and allows NULL, so existing rows hold NULL in this column.
            rowsAffected = connection.CreateQuery("ALTER TABLE [ckeys].[CKeys] ADD [FWVersion] FLOAT")
                .Execute();
        }

        #endregion
    }
}
