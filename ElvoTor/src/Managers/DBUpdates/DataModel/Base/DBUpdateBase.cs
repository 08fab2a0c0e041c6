using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DataModel.Base
{
    public abstract class DBUpdateBase
    {
        public abstract void Execute(IDatabaseConnection connection);

        // Schema, table and column names come from the updates themselves, never from input, and
        // are bracketed; column definitions are given SQL.

        protected void CreateSchema(IDatabaseConnection connection, string schema)
        {
            connection.CreateQuery("CREATE SCHEMA [" + schema + "]").Execute();
        }

        // Every table made here gets the update time Updated, which the update procedures of the
        // tables the updates make so write (96, 107, 109, 116, 123, 131).
        protected void CreateTable(IDatabaseConnection connection, string schema, string table, string columnDefinitions)
        {
            connection.CreateQuery("CREATE TABLE [" + schema + "].[" + table + "] (" + columnDefinitions + ",Updated DATETIME null)").Execute();
        }

        /// <summary>
        /// Creates the view [schema].[vw_table] that selects the whole table.
        /// </summary>
        protected void CreateViewForTable(IDatabaseConnection connection, string schema, string table)
        {
            connection.CreateQuery("CREATE VIEW [" + schema + "].[vw_" + table + "] AS SELECT * FROM [" + schema + "].[" + table + "]").Execute();
        }

        protected void CreatePrimaryKeyForTable(IDatabaseConnection connection, string schema, string table, string column)
        {
            connection.CreateQuery("ALTER TABLE [" + schema + "].[" + table + "] ADD CONSTRAINT [PK_" + table + "] PRIMARY KEY ([" + column + "])").Execute();
        }

        protected void AddColumnInTable(IDatabaseConnection connection, string schema, string table, string column, string type, string options)
        {
            connection.CreateQuery("ALTER TABLE [" + schema + "].[" + table + "] ADD [" + column + "] " + type + " " + options).Execute();
        }

        protected void DropColumnInTable(IDatabaseConnection connection, string schema, string table, string column)
        {
            connection.CreateQuery("ALTER TABLE [" + schema + "].[" + table + "] DROP COLUMN [" + column + "]").Execute();
        }
    }
}
