using System.Collections.ObjectModel;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Cylinders;
using ElvoTor.UIModel.ViewProgressTasks;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The new and the edited cylinder group cards save through the group actions as their
    // commands call them: the new card offers the ungrouped cylinders; a name another group of
    // the system holds keeps either card open, any other goes to the work under the progress view.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class CylinderGroupCardsTests
    {
        [Fact]
        public void ANewGroupIsOfferedTheUngroupedCylindersByPositionAndIsNotCreatedUnderATakenName()
        {
            using (var services = new Registered())
            {
                services.Fake<ICylindersService>().On["GetUngroupedCylinders"] = a => new ObservableCollection<Cylinder>
                    { new Cylinder { ID = 1, Position = 4 }, new Cylinder { ID = 2, Position = 2 } };
                var groups = services.Fake<ICylinderGroupsService>();
                var progress = services.Fake<IProgressViewActions>();
                var dialogs = services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();
                var actions = new CylinderGroupActions();
                var group = new CylinderGroup { IDSystem = 1, Name = "Hall" };

                ObservableCollection<CylinderInCylinderGroupItem> cylinders = actions.GetUngroupedCylinders(1);
                Assert.Equal(new[] { 2, 1 }, cylinders.Select(c => c.Cylinder.ID));

                groups.On["ExistsCylinderGroupName"] = a => (int)a[0] == 1 && (string)a[1] == "Hall";
                Assert.False(actions.CreateCylinderGroup(group, cylinders));
                Assert.Equal(nameof(IMessageDialogManager.ShowInformation), dialogs.Calls.Single().MethodName);
                Assert.DoesNotContain(progress.Calls, c => c.MethodName == nameof(IProgressViewActions.ShowProgressView));

                group.Name = "Yard";
                Assert.True(actions.CreateCylinderGroup(group, cylinders));
                Assert.Equal(ViewProgressTaskIDs.CreateCylinderGroup, progress.Calls.Last().Args[0]);
            }
        }

        [Fact]
        public void AnEditedGroupIsNotSavedUnderTheNameOfAnotherGroup()
        {
            using (var services = new Registered())
            {
                var groups = services.Fake<ICylinderGroupsService>();
                var progress = services.Fake<IProgressViewActions>();
                services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();
                var group = new CylinderGroup { IDSystem = 1, ID = 5, Name = "Hall" };
                groups.On["ExistsCylinderGroupName"] = a => a[0] == group && (string)a[1] == "Hall";

                Assert.False(new CylinderGroupActions().UpdateCylinderGroup(group, new ObservableCollection<CylinderInCylinderGroupItem>()));
                Assert.DoesNotContain(progress.Calls, c => c.MethodName == nameof(IProgressViewActions.ShowProgressView));

                group.Name = "Yard";
                Assert.True(new CylinderGroupActions().UpdateCylinderGroup(group, new ObservableCollection<CylinderInCylinderGroupItem>()));
                Assert.Equal(ViewProgressTaskIDs.UpdateCylinderGroup, progress.Calls.Last().Args[0]);
            }
        }
    }
}
