using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Managers.Languages;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.Columns;
using Xunit;

namespace ElvoTor.Tests.Jobs.Data
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class ColumnsTests
    {
        // The stored layouts: none stored, so the defaults come back, as new entries each time.
        private class Stored : IColumnsTransceiver
        {
            public int Reads;
            public List<ColumnsDataModel> Updates = new List<ColumnsDataModel>();
            public ColumnsDataModel GetColumnsByUser(ColumnsSection section, int idSystem, int userID)
            {
                Reads++;
                return new ColumnsService().GetDefaultColumnsByCollection(section);
            }
            public void UpdateColumns(ColumnsDataModel pickedFields, int idSystem, int userID) { Updates.Add(pickedFields); }
            public void CreateColumns(ColumnsDataModel pickedFields, int idSystem, int userID) { }
            public void CreateColumns(int idSystem, int userID, int idList, byte[] columnsData) { }
            public void DeleteColumnsByUser(int idSystem, int userID) { }
            public void DeleteColumnsBySystem(int idSystem) { }
        }

        private readonly Stored stored = new Stored();
        private readonly ColumnsService service = new ColumnsService();

        private Registered Register()
        {
            // The full set of available columns names WPF converters, which Mono lacks, so the
            // service is not initialised and the available columns are left out here.
            return new Registered().Add<ILanguageManager>(new LanguageManager()).Add<IColumnsTransceiver>(stored).Add<IColumnsService>(service);
        }

        [Fact]
        public void AUsersColumnsAreReadFromTheStoreOnceAndSavedWhenChanged()
        {
            const ColumnsSection section = ColumnsSection.ImportIssuesList;
            using (Register())
            {
                var actions = new ColumnsActions();
                var chosen = actions.GetColumnsByUser(section, 1, 2);
                Assert.Equal(6, chosen.Fields.Count);
                Assert.Same(chosen.Fields, actions.GetColumnsByUser(section, 1, 2).Fields);
                Assert.Equal(1, stored.Reads);

                var picked = new ColumnsDataModel(section, new ObservableCollection<ColumnsInformation>(chosen.Fields.Take(2)));
                actions.UpdateColumns(picked, 1, 2);
                Assert.Same(picked, Assert.Single(stored.Updates));
                Assert.Equal(2, actions.GetColumnsByUser(section, 1, 2).Fields.Count);
                Assert.Equal(1, stored.Reads);
            }
        }
    }
}
