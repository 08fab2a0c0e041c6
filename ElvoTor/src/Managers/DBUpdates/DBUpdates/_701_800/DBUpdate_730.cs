/*
 * Changes CylinderGroups.IDExternal to a nullable VARCHAR(36), the same change that update 728
 * makes for Cylinders; update 731 then aligns the group creation procedure's parameter.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(730, "Change IDExternal field to VarChar(36) in CylinderGroups")]
    public class DBUpdate_730 : DBUpdateBase
    {
        private const string SQL_ALTER = @"ALTER TABLE [cylinderGroups].[CylinderGroups] ALTER COLUMN [IDExternal] VARCHAR(36) NULL";

        public DBUpdate_730() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_ALTER).Execute();
        }
    }
}
