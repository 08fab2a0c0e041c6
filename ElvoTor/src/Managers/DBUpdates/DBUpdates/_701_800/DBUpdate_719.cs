/*
 * Adds the nullable int columns COptionsA and COptionsB to [cylinders].[cylinders] when
 * INFORMATION_SCHEMA does not list them yet, then sets both columns to 0 in every row.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(719, "Add COptions A and B fields to the Cylinders table")]
    public class DBUpdate_719 : DBUpdateBase
    {
        public DBUpdate_719()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The IF guards let the two ALTER statements run again without change. The two UPDATE
            // statements touch every row, though, so rerunning the batch resets any stored
            // COptionsA and COptionsB values to 0. Rows inserted later get whatever the procedures
            // of updates 720 and 721 pass.
            var numberOfRowsAffected = connection.CreateQuery("IF " +
                "(SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA='cylinders' AND TABLE_NAME='cylinders' AND COLUMN_NAME='COptionsA') <= 0" +
                " ALTER TABLE [cylinders].[cylinders] ADD [COptionsA] [int] NULL " +
                "" +
                "" +
                "IF " +
                "(SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA='cylinders' AND TABLE_NAME='cylinders' AND COLUMN_NAME='COptionsB') <= 0" +
                " ALTER TABLE [cylinders].[cylinders] ADD [COptionsB] [int] NULL " +
                "" +
                "" +
                "IF Exists " +
                "(SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA='cylinders' AND TABLE_NAME='cylinders' AND COLUMN_NAME='COptionsA')" +
                "" +
                "UPDATE [cylinders].[cylinders]  set [COptionsA] = 0" +
                "" +
                "IF Exists " +
                "(SELECT COUNT(COLUMN_NAME) FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA='cylinders' AND TABLE_NAME='cylinders' AND COLUMN_NAME='COptionsB')" +
                "" +
                "UPDATE [cylinders].[cylinders]  set [COptionsB] = 0").Execute();
        }
    }
}
