using System.Collections.Generic;
using System.Linq;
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
            var table = DatabaseSchema.Built.Tables["dbo.cylinderFirmwareUpgradeSessions"];
            Assert.Equal(new[] { "IDSystem", "ID" }, table.PrimaryKey);

            // The caller gives no person: the create leaves it NULL, and the table needs none.
            var insert = Find<InsertSpecification>(DatabaseSchema.Built.Procedures["dbo.Create_CylinderFirmwareUpgradeSession"].Body).Single();
            int person = insert.Columns.ToList().FindIndex(c => c.MultiPartIdentifier.Identifiers.Last().Value == "IDPerson");
            Assert.True(person < 0 || ((ValuesInsertSource)insert.InsertSource).RowValues[0].ColumnValues[person] is NullLiteral, "the create writes a person");
            Assert.DoesNotContain("IDPerson", table.NotNull);
        }
    }
}
