using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.ReportBodies;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using Telerik.Reporting;
using Xunit;

namespace ElvoTor.Tests.Managers.Reports
{
    // The list report bodies put under each header column the user chose one cell that shows that
    // column's own field; in a key or cylinder list spreadsheet the type field takes three columns,
    // wherever it stands in the user's layout.
    [Collection("ServiceLocator")] // the program's service registry and context are shared and not thread-safe
    public class ListReportBodiesTests
    {
        // The registry with the user's columns (in the given order, 100 pt each) and system 1 open
        // for user 1.
        private static Registered Services(ColumnsSection section, params (Columns field, string path)[] fields)
        {
            var services = new Registered();
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            User user = ProgramContext.Current.Authentication.AuthenticatedUser;
            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 1, SystemNumber = "S-1" };
            ProgramContext.Current.Authentication.AuthenticatedUser = new User { ID = 1 };
            services.Undo(() => { ProgramContext.Current.System.CurrentSystem = system; ProgramContext.Current.Authentication.AuthenticatedUser = user; });
            var columns = new ObservableCollection<ColumnsInformation>(fields.Select(f => new ColumnsInformation(f.field, f.path, 100, f.path)));
            services.Fake<IColumnsActions>().On["GetColumnsByUser"] = a => new ColumnsDataModel(section, columns);
            services.Fake<IColumnsService>().On["GetFieldInformation"] = a => columns.Single(c => c.Field == (Columns)a[1]);
            return services;
        }

        private static Dictionary<(int, int), ReportItem> Cells(Report report)
        {
            Table table = (Table)report.Items.OfType<DetailSection>().Single().Items.Single();
            var cells = (Dictionary<(int, int), ReportItem>)typeof(TableBody).GetField("cells", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table.Body);
            Assert.All(cells.Keys, k => Assert.InRange(k.Item2, 0, table.Body.Columns.Count - 1));
            Assert.Equal(table.Body.Columns.Count, cells.Count);
            return cells;
        }

        // What a body cell shows: its Value binding when it has one, else its Value.
        private static string Shown(ReportItem item) =>
            item.Bindings.LastOrDefault(b => b.PropertyPath == "Value")?.Expression ?? ((TextBox)item).Value;

        [Fact]
        public void AKeyListSpreadsheetPutsEachFieldUnderItsOwnHeaderAroundTheTypeColumns()
        {
            using (Services(ColumnsSection.KeyList, (Columns.KeyList_Name, "Name"), (Columns.KeyList_Type, "Type"), (Columns.KeyList_Marking, "Marking")))
            {
                var cells = Cells(new KeyListReportBodyGenerator().Generate(new Report(), new ReportInformation(), false, true));

                Assert.Equal("=Fields.Name", Shown(cells[(0, 0)]));
                Assert.Equal("=Fields.BindingPath", Shown(cells[(0, 3)]));
                Assert.Equal("=Fields.Marking", Shown(cells[(0, 4)]));
            }
        }

        [Fact]
        public void ACylinderListShowsEachColumnsOwnFieldUnderItsHeader()
        {
            using (Services(ColumnsSection.CylinderList, (Columns.CylinderList_Name, "Name"), (Columns.CylinderList_Marking, "Marking")))
            {
                foreach (bool isExcel in new[] { true, false })
                {
                    var cells = Cells(new CylinderListReportBodyGenerator().Generate(new Report(), new ReportInformation(), false, isExcel));

                    Assert.Equal("=Fields.Name", Shown(cells[(0, 0)]));
                    Assert.Equal("=Fields.Marking", Shown(cells[(0, 1)]));
                }
            }
        }

        [Fact]
        public void ACKeyListShowsEachKeysOwnFields()
        {
            using (Services(ColumnsSection.CKeyList, (Columns.CKeys_Name, "Name"), (Columns.CKeys_Status, "Status")))
            {
                var cells = Cells(new CKeyListReportBodyGenerator().Generate(new Report(), new ReportInformation(), false));

                Assert.Equal("= Fields.Name", Shown(cells[(0, 0)]));
                Assert.Equal("= Fields.InventoryStatusDescription", Shown(cells[(0, 1)]));
            }
        }

        [Fact]
        public void AUserListShowsEachUsersOwnFields()
        {
            using (Services(ColumnsSection.UserList, (Columns.CKeyUsers_Name, "User.Name"), (Columns.CKeyUsers_Role, "User.Role")))
            {
                var cells = Cells(new UserListReportBodyGenerator().Generate(new Report(), new ReportInformation(), false));

                Assert.Equal("= Fields.Name", Shown(cells[(0, 0)]));
                Assert.Equal("= Fields.Role", Shown(cells[(0, 1)]));
            }
        }

        [Fact]
        public void APersonListShowsEachPersonsOwnFields()
        {
            using (Services(ColumnsSection.PersonsList, (Columns.PersonList_FirstName, "FirstName"), (Columns.PersonList_LastName, "LastName")))
            {
                foreach (bool isExcel in new[] { true, false })
                {
                    var cells = Cells(new PersonListReportBodyGenerator().Generate(new Report(), new ReportInformation(), false, isExcel));

                    Assert.Equal("= Fields.FirstName", Shown(cells[(0, 0)]));
                    Assert.Equal("= Fields.LastName", Shown(cells[(0, 1)]));
                }
            }
        }
    }
}
