using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElvoTor.Managers.DBUpdates.DataModel;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using Xunit;

namespace ElvoTor.Tests.Managers
{
    public class DBUpdatesTests
    {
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
