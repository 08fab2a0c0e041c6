using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates;
using DBUpdates = ElvoTor.Managers.DBUpdates.DBUpdates;
using ElvoTor.Managers.DBUpdates.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using Xunit;

namespace ElvoTor.Tests.Managers
{
    [Collection("ServiceLocator")]
    public class DBUpdatesTests
    {
        [Fact]
        public void EachUpdateRunsItsSQLOnItsOwnConnectionAndIsRecordedAsApplied()
        {
            using (var services = new Registered())
            {
                var sql = new List<string>();
                var connection = new Fake<IDatabaseConnection>();
                var query = new Fake<IDatabaseQuery>();
                connection.On["CreateQuery"] = args => { sql.Add((string)args[0]); return query.Object; };
                var database = services.Fake<IDatabaseManager>();
                database.On["GenerateDatabaseConnection"] = args => connection.Object;
                database.On["GenerateTransactionScope"] = args => new System.Transactions.TransactionScope();
                services.Fake<ILocationManager>().On["GetExeLocation"] = args => System.IO.Path.GetDirectoryName(typeof(DBUpdateBase).Assembly.Location);
                services.Fake<IMessageManager>();
                var manager = new DBUpdatesManager();

                // LoadDBUpdatesInformation lists the updates by GetExportedTypes, which Mono can't
                // do for an assembly holding WPF types: the test names the two pending updates.
                var pending = new[] { typeof(DBUpdates._401_500.DBUpdate_401), typeof(DBUpdates._401_500.DBUpdate_402) }
                    .Select(t => new DBUpdateInfo(t.GetCustomAttribute<DBUpdateInformationAttribute>().ID, t.GetCustomAttribute<DBUpdateInformationAttribute>().Description, t.FullName)).ToList();
                manager.ApplyDBUpdates(pending, false);

                Assert.Equal(2, sql.Count);
                Assert.StartsWith("ALTER PROCEDURE [users].[DeleteUserByID]", sql[0]);
                Assert.StartsWith("ALTER PROCEDURE [users].[GetUserByID]", sql[1]);
                Assert.Equal(new object[] { 401, 402 }, database.Calls.Where(c => c.MethodName == "SaveDBUpdatedApplied").Select(c => c.Args[1]));
            }
        }

        [Fact]
        public void UsersGetTheirCKeyAndUsersWithoutOneAreLeftAlone()
        {
            // Rows of ID, IDSystem, C-Key ID as update 421 reads them.
            var users = new[] { new[] { 7, 2, 40 }, new[] { 8, 2, 0 }, new[] { 9, 3, 41 } };
            int row = 0;
            var rows = new Fake<IDatabaseRows>();
            rows.On["CountRows"] = args => users.Length;
            rows.On["GetInteger"] = args => users[row][(int)args[0]];
            rows.On["NextRow"] = args => ++row < users.Length;
            var updates = new List<Dictionary<string, object>>();
            var connection = new Fake<IDatabaseConnection>();
            connection.On["CreateQuery"] = args =>
            {
                var query = new Fake<IDatabaseQuery>();
                var values = new Dictionary<string, object>();
                query.On["AddParameter"] = a => { values[(string)a[0]] = a[a.Length - 1]; return query.Object; };
                query.On["ExecuteQuery"] = a => rows.Object;
                query.On["Execute"] = a => { updates.Add(values); return 1; };
                return query.Object;
            };

            new DBUpdates._401_500.DBUpdate_421().Execute(connection.Object);

            Assert.Equal(2, updates.Count);
            Assert.Equal(new object[] { 2, 40, 7 }, new[] { updates[0]["@IDSystem"], updates[0]["@IDCKey"], updates[0]["@ID"] });
            Assert.Equal(new object[] { 3, 41, 9 }, new[] { updates[1]["@IDSystem"], updates[1]["@IDCKey"], updates[1]["@ID"] });
        }

        // Rows answered by column name, as the field indexers ask for them.
        private static IDatabaseRows Rows(params Dictionary<string, object>[] table)
        {
            var columns = new List<string>();
            int row = 0;
            var rows = new Fake<IDatabaseRows>();
            rows.On["CountRows"] = a => table.Length;
            rows.On["HasRows"] = a => table.Length > 0;
            rows.On["NextRow"] = a => ++row < table.Length;
            rows.On["GetFieldIndex"] = a => { if (!columns.Contains((string)a[0])) columns.Add((string)a[0]); return columns.IndexOf((string)a[0]); };
            rows.Answer = call =>
            {
                if (!call.MethodName.StartsWith("Get") || call.ArgCount != 1 || !(call.Args[0] is int i)) return null;
                if (row < table.Length && i >= 0 && i < columns.Count && table[row].TryGetValue(columns[i], out object value)) return value;
                return call.MethodName == "GetString" ? "" : null;
            };
            return rows.Object;
        }

        private static Dictionary<string, object> Row(params (string Column, object Value)[] values) => values.ToDictionary(v => v.Column, v => v.Value);

        private static Dictionary<string, object> KeyLineAccesses(int keyLine, params AccessType[] data) =>
            Row(("IDKey", keyLine), ("KeyType", (byte)AccessesKeyType.KeyLine), ("FirstIndex", 1), ("AccessesData", data.Select(a => (byte)a).ToArray()));

        // Runs update 1139 on one system whose key lines, cylinder group (index 1), EE cylinder
        // (index 2) and access records are given; returns the key lines whose rights it rewrites.
        private static List<object> KeyLinesRewrittenBy1139(int[] keyLines, params Dictionary<string, object>[] accesses)
        {
            var answers = new Dictionary<string, IDatabaseRows>
            {
                [StoredProcedureNames.KeyLines.GetKeyLinesBySystem] = Rows(keyLines.Select(id => Row(("ID", id))).ToArray()),
                [StoredProcedureNames.CylinderGroups.GetCylinderGroupsBySystem] = Rows(Row(("ID", 1), ("AccessesIndex", 1))),
                [StoredProcedureNames.Cylinders.GetCylindersBySystem] = Rows(Row(("ID", 1), ("Type", (byte)CylinderType.EE), ("AccessesIndex", 2))),
                [StoredProcedureNames.Accesses.GetAccessesBySystem] = Rows(accesses),
            };
            var rewritten = new List<object>();
            var connection = new Fake<IDatabaseConnection>();
            connection.On["CreateQuery"] = args =>
            {
                var query = new Fake<IDatabaseQuery>();
                query.On["ExecuteQuery"] = a => Rows(Row()); // one system
                return query.Object;
            };
            connection.On["CreateCommand"] = args =>
            {
                var command = new Fake<IDatabaseCommand>();
                var parameters = new List<object>();
                command.Answer = call =>
                {
                    if (call.MethodName == "AddParameter") { parameters.Add(call.Args[call.ArgCount - 1]); return command.Object; }
                    if (call.MethodName == "ExecuteQuery")
                    {
                        var rows = answers.TryGetValue((string)args[0], out IDatabaseRows found) ? found : Rows();
                        ((IDatabaseFieldIndexer)call.Args[0]).GenerateFieldIndexes(rows);
                        return rows;
                    }
                    if (call.MethodName == "Execute" && (string)args[0] == StoredProcedureNames.Accesses.UpdateAccesses) rewritten.Add(parameters[1]);
                    return null;
                };
                return command.Object;
            };
            using (new Registered())
                new DBUpdates._1101_1200.DBUpdate_1139().Execute(connection.Object);
            return rewritten;
        }

        [Fact]
        public void AKeyLineWhoseCylinderRightsDifferIsRewrittenAfterAnotherKeyLineDiffered()
        {
            // Key line 1 differs in its cylinder group, key line 2 only in its EE cylinder.
            var rewritten = KeyLinesRewrittenBy1139(new[] { 1, 2 },
                KeyLineAccesses(1, AccessType.ON, AccessType.None, AccessType.OFF, AccessType.OFF),
                KeyLineAccesses(2, AccessType.Disabled, AccessType.None, AccessType.Disabled, AccessType.Disabled));

            Assert.Equal(new object[] { 1, 2 }, rewritten);
        }

        [Fact]
        public void AKeyLineWithoutAnAccessRecordIsLeftAloneWhileTheOthersAreRewritten()
        {
            var rewritten = KeyLinesRewrittenBy1139(new[] { 1, 3 },
                KeyLineAccesses(1, AccessType.ON, AccessType.None, AccessType.OFF, AccessType.OFF));

            Assert.Equal(new object[] { 1 }, rewritten);
        }

        [Fact]
        public void EachDatabaseUpdateHasItsOwnNumberAndCanBeCreatedAndAppliedInNumberOrder()
        {
            Type[] types;
            try { types = typeof(DBUpdateBase).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; } // Mono lacks the WPF types
            var updates = types.Where(t => t != null && t.IsPublic && t.BaseType == typeof(DBUpdateBase)).ToList();

            Assert.NotEmpty(updates);
            var infos = new List<DBUpdateInfo>();
            foreach (var type in updates)
            {
                var attribute = type.GetCustomAttribute<DBUpdateInformationAttribute>();
                Assert.True(attribute != null, type.Name + " has no update information");
                Assert.True(attribute.ID == int.Parse(type.Name.Substring(9)), type.Name + " carries number " + attribute.ID);
                Assert.False(string.IsNullOrWhiteSpace(attribute.Description));
                Assert.NotNull(type.GetConstructor(Type.EmptyTypes));
                infos.Add(new DBUpdateInfo(attribute.ID, attribute.Description, type.FullName));
            }
            Assert.Equal(infos.Count, infos.Select(i => i.ID).Distinct().Count());

            infos.Sort();
            Assert.Equal(infos.Select(i => i.ID).OrderBy(id => id), infos.Select(i => i.ID));
        }
    }
}
