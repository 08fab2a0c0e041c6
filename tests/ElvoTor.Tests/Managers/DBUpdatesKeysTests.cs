using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Tests.Database;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace ElvoTor.Tests.Managers
{
    // The rows the program's procedures write are kept and found again under the IDs their callers give.
    [Collection("ServiceLocator")]
    public class DBUpdatesKeysTests
    {
        private sealed class Found<T> : TSqlFragmentVisitor where T : TSqlFragment
        {
            public readonly List<T> Items = new List<T>();
            public override void Visit(TSqlFragment node) { if (node is T item) Items.Add(item); }
        }

        private static List<T> Find<T>(TSqlFragment fragment) where T : TSqlFragment
        {
            var found = new Found<T>();
            fragment.Accept(found);
            return found.Items;
        }

        private static string Column(ScalarExpression expression) =>
            (expression as ColumnReferenceExpression)?.MultiPartIdentifier.Identifiers.Last().Value;

        [Fact]
        public void AControllerIsStoredUnderTheIDItsCallerGivesAndUpdatedAndReadByIt()
        {
            var procedures = DatabaseSchema.Built.Procedures;
            var insert = Find<InsertSpecification>(procedures["controllers.CreateController"].Body).Single();
            var values = ((ValuesInsertSource)insert.InsertSource).RowValues[0].ColumnValues;
            int given = values.ToList().FindIndex(v => (v as VariableReference)?.Name == "@IDController");
            Assert.True(given >= 0, "the create stores no @IDController");
            string stored = insert.Columns[given].MultiPartIdentifier.Identifiers.Last().Value;

            var matched = Find<BooleanComparisonExpression>(Find<UpdateSpecification>(procedures["controllers.UpdateController"].Body).Single().WhereClause)
                .Where(c => (c.SecondExpression as VariableReference)?.Name == "@IDController").Select(c => Column(c.FirstExpression));
            Assert.Equal(new[] { stored }, matched);
            var read = Find<SelectScalarExpression>(procedures["controllers.GetControllersBySystem"].Body).Where(e => e.ColumnName?.Value == "ID").Select(e => Column(e.Expression));
            Assert.Equal(new[] { stored }, read);
        }

        [Fact]
        public void AFirmwareUpgradeSessionIsKeyedOnItsSystemAndIDAndStoredWithoutAPerson()
        {
            // The SQL texts the built updates run, in number order.
            var texts = new List<string>();
            Type[] types;
            try { types = typeof(DBUpdateBase).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; } // Mono lacks the WPF types
            using (var services = new Registered())
            {
                var connection = new Fake<IDatabaseConnection>();
                connection.On["CreateQuery"] = args => { texts.Add((string)args[0]); return new Fake<IDatabaseQuery>().Object; };
                services.Fake<IDatabaseManager>().On["GenerateDatabaseConnection"] = args => connection.Object;
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
                services.Fake<ILocationManager>().Answer = call => folder;
                foreach (var type in types.Where(t => t != null && t.BaseType == typeof(DBUpdateBase)).OrderBy(t => t.GetCustomAttribute<DBUpdateInformationAttribute>().ID))
                    try { ((DBUpdateBase)Activator.CreateInstance(type)).Execute(connection.Object); } catch (Exception) { }
            }

            string[] key = null;
            bool personNeeded = false;
            foreach (var statement in texts.Where(t => t.IndexOf("TABLE [dbo].[cylinderFirmwareUpgradeSessions]", StringComparison.OrdinalIgnoreCase) >= 0)
                .SelectMany(t => ((TSqlScript)new TSql160Parser(true).Parse(new StringReader(t), out _)).Batches.SelectMany(b => b.Statements)))
            {
                var constraints = (statement as CreateTableStatement)?.Definition.TableConstraints ?? (statement as AlterTableAddTableElementStatement)?.Definition.TableConstraints;
                foreach (var primary in constraints?.OfType<UniqueConstraintDefinition>().Where(c => c.IsPrimaryKey) ?? Enumerable.Empty<UniqueConstraintDefinition>())
                    key = primary.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value).ToArray();
                if (statement is CreateTableStatement table)
                    personNeeded = table.Definition.ColumnDefinitions.Single(c => c.ColumnIdentifier.Value == "IDPerson").Constraints.OfType<NullableConstraintDefinition>().Any(c => !c.Nullable);
                if (statement is AlterTableDropTableElementStatement drop && drop.AlterTableDropTableElements.Any(e => e.Name.Value == "PK_cylinderFirmwareUpgradeSessions"))
                    key = null;
                if (statement is AlterTableAlterColumnStatement alter && alter.ColumnIdentifier.Value == "IDPerson")
                    personNeeded = alter.AlterTableAlterColumnOption == AlterTableAlterColumnOption.NotNull;
            }
            Assert.Equal(new[] { "IDSystem", "ID" }, key);

            // The caller gives no person: the create writes none, and the table needs none.
            var insert = Find<InsertSpecification>(DatabaseSchema.Built.Procedures["dbo.Create_CylinderFirmwareUpgradeSession"].Body).Single();
            Assert.DoesNotContain("IDPerson", insert.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value));
            Assert.False(personNeeded);
        }
    }
}
