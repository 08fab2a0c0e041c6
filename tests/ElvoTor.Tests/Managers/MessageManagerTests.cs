using System.Collections.Generic;
using ElvoTor.Managers.Messages;
using ElvoTor.Managers.Messages.DataModel;
using Xunit;

namespace ElvoTor.Tests.Managers
{
    // Mono's WindowsBase has no Dispatcher.Invoke, so the subscribers here use the manager's UI
    // dispatcher slot, left empty, and are called directly.
    public class MessageManagerTests
    {
        private class KeyChanged : MessageBase { }
        private class KeyDeleted : KeyChanged { }

        private readonly List<string> received = new List<string>();
        private void OnKeyChanged(KeyChanged message) { received.Add("changed:" + message.GetType().Name); }
        private void OnKeyDeleted(KeyDeleted message) { received.Add("deleted"); }

        [Fact]
        public void MessagesReachEachSubscriberOnceByTheirExactTypeUntilUnsubscribed()
        {
            var manager = new MessageManager(null);
            manager.Subscribe<KeyChanged>(OnKeyChanged, true);
            manager.Subscribe<KeyChanged>(OnKeyChanged, true);
            manager.Subscribe<KeyDeleted>(OnKeyDeleted, true);

            manager.Process(new KeyChanged());
            manager.Process(new KeyDeleted());
            manager.Send(new KeyChanged());

            Assert.Equal(new[] { "changed:KeyChanged", "deleted", "changed:KeyChanged" }, received);

            received.Clear();
            manager.Unsubscribe<KeyChanged>(OnKeyChanged);
            manager.Process(new KeyChanged());
            manager.Process(new KeyDeleted());
            Assert.Equal(new[] { "deleted" }, received);

            manager.Dispose();
            manager.Process(new KeyDeleted());
            Assert.Single(received);
        }

        [Fact]
        public void AHandlerSubscribedForTheUIAndForItsOwnThreadIsGoneAfterOneUnsubscribe()
        {
            var manager = new MessageManager(null);
            manager.Subscribe<KeyChanged>(OnKeyChanged);
            manager.Subscribe<KeyChanged>(OnKeyChanged, true);

            manager.Unsubscribe<KeyChanged>(OnKeyChanged);
            manager.Process(new KeyChanged());

            Assert.Empty(received);
        }

        [Fact]
        public void StoppedMessagesAreDroppedUntilProcessingResumes()
        {
            var manager = new MessageManager(null);
            manager.Subscribe<KeyChanged>(OnKeyChanged, true);

            manager.StopProcessingMessage<KeyChanged>();
            manager.Process(new KeyChanged());
            manager.Send(new KeyChanged());
            Assert.Empty(received);

            manager.ResumeProcessingMessage<KeyChanged>();
            manager.Process(new KeyChanged());
            Assert.Single(received);
        }

        [Fact]
        public void StoppingOneMessageTypeHoldsBackThatTypeAlone()
        {
            var manager = new MessageManager(null);
            manager.Subscribe<KeyChanged>(OnKeyChanged, true);
            manager.Subscribe<KeyDeleted>(OnKeyDeleted, true);

            manager.StopProcessingMessage<KeyChanged>();
            manager.Process(new KeyDeleted());
            Assert.Equal(new[] { "deleted" }, received);

            manager.StopProcessingMessage<KeyDeleted>();
            manager.ResumeProcessingMessage<KeyDeleted>();
            manager.Process(new KeyChanged());
            manager.Process(new KeyDeleted());
            Assert.Equal(new[] { "deleted", "deleted" }, received);
        }
    }
}
