namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the cylinder group table, with the numeric external ID that step 730 widens to text.
    /// </summary>
    [DBUpdateInformation(686, "Create the schema cylinderGroups and the table CylinderGroups")]
    public class DBUpdate_686 : DBUpdateBase
    {
        private const string TABLE_CYLINDER_GROUPS = @"CREATE TABLE [cylinderGroups].[CylinderGroups] ([IDSystem] INT NOT NULL, [ID] INT NOT NULL, [IDExternal] INT NULL, [Name] NVARCHAR(50) NULL, [CylinderQty] INT NOT NULL DEFAULT (0), [Position] INT NOT NULL DEFAULT (0), [Notes] NVARCHAR(MAX) NULL, [AccessesIndex] INT NOT NULL DEFAULT (0), CONSTRAINT [PK_CylinderGroups] PRIMARY KEY ([IDSystem], [ID]))";

        public DBUpdate_686()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateSchema(connection, "cylinderGroups");
            connection.CreateQuery(TABLE_CYLINDER_GROUPS).Execute();
        }
    }
}
