/*
 * Changes Cylinders.IDExternal to a nullable VARCHAR(36); update 729 then gives the cylinder
 * creation procedure a matching parameter.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(728, "Change IDExternal field to VarChar(36) in Cylinders")]
    public class DBUpdate_728 : DBUpdateBase
    {
        /// <summary>
        /// ALTER COLUMN fails if any stored value cannot be converted to the new type.
        /// </summary>
        private const string SQL_ALTER = @"ALTER TABLE [cylinders].[Cylinders] ALTER COLUMN [IDExternal] VARCHAR(36) NULL";

        public DBUpdate_728() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_ALTER).Execute();
        }
    }
}
