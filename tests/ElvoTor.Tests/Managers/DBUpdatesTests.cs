using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates;
using DBUpdates = ElvoTor.Managers.DBUpdates.DBUpdates;
using ElvoTor.Managers.DBUpdates.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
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
