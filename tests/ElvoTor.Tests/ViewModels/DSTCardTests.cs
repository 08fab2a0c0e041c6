using System;
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.DST;
using ElvoTor.UIModel.ViewProgressTasks;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The DST card's command writes its dates through the key actions under the progress view and
    // stays open unless the result it reads back says done: with no programming device, or no key
    // in the key port, nothing is written and the user is told.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class DSTCardTests
    {
        [Fact]
        public void WithoutAProgrammingDeviceOrAKeyInItTheDSTUpdateIsReportedNotDone()
        {
            using (var services = new Registered())
            {
                var progress = services.Fake<IProgressViewActions>();
                progress.On["ShowProgressView"] = a => { ((Action)a[4])(); return null; };
                var localPD = services.Fake<ILocalPDActions>();
                services.Fake<ICLIQAPIActions>();
                var parameters = services.Fake<IParameterManager>();
                var dialogs = services.Fake<IMessageDialogManager>();
                services.Fake<ILanguageManager>();
                DateTime summer = new DateTime(2027, 3, 28, 2, 0, 0), winter = new DateTime(2027, 10, 31, 3, 0, 0);

                new ElectronicKeyActions().UpdateDST(summer, winter);
                Assert.Equal(ViewProgressTaskIDs.UpdateDST, progress.Calls.First().Args[0]);
                Assert.False(((UpdateDSTResultParameter)parameters.Calls.Single(c => c.MethodName == nameof(IParameterManager.AddParameter)).Args[0]).DoneOK);
                Assert.Equal(nameof(IMessageDialogManager.ShowError), dialogs.Calls.Single().MethodName);

                localPD.Answer = call => true; // the device answers, its key port is empty
                parameters.Calls.Clear();
                new ElectronicKeyActions().UpdateDST(summer, winter);
                Assert.False(((UpdateDSTResultParameter)parameters.Calls.Single(c => c.MethodName == nameof(IParameterManager.AddParameter)).Args[0]).DoneOK);
                Assert.Contains(dialogs.Calls, c => c.MethodName == nameof(IMessageDialogManager.ShowInformation));
            }
        }
    }
}
