extern alias Installer;
using System.Collections.Generic;
using Installer::WPFInstaller.Managers.Messages;
using Installer::WPFInstaller.Managers.Messages.DataModel;
using Xunit;

namespace ElvoTor.Tests.Installer
{
    // The setup program's message hub. Mono's WindowsBase has no Dispatcher.Invoke, so the handler
    // is only ever called through the hub's UI dispatcher slot, left empty.
    public class InstallerMessageManagerTests
    {
        private class StepDone : MessageBase { }

        private readonly List<string> received = new List<string>();
        private void OnStepDone(StepDone message) { received.Add("done"); }

        [Fact]
        public void AHandlerSubscribedForTheUIAndForItsOwnThreadIsGoneAfterOneUnsubscribe()
        {
            var manager = new MessageManager(null);
            manager.Subscribe<StepDone>(OnStepDone);
            manager.Subscribe<StepDone>(OnStepDone, true);

            manager.Unsubscribe<StepDone>(OnStepDone);
            manager.Process(new StepDone());

            Assert.Empty(received);
        }
    }
}
