using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using ElvoTor.Actions;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Notifications;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Notifications;
using ElvoTor.Utils.LazyFinders;
using Xunit;

namespace ElvoTor.Tests.Jobs.Keys
{
    // The overdue scan over the handed-out keys of a system, with system 1 open: hand-outs of
    // system 1 come from the hand-out service, those of another system from its transceiver.
    [Collection("ServiceLocator")] // the program's service registry, context and finders are shared and not thread-safe
    public class OverdueKeysNotificationsTests
    {
        private static readonly HandOut Overdue = new HandOut { HandInDateTime = DateTime.Now.AddDays(-1) };

        private static Registered Services(ObservableCollection<MechanicalKey> mechanicalKeys, ObservableCollection<CKey> cKeys,
            out Fake<IOverdueKeysNotificationsService> notifications, out Fake<IMessageManager> messages)
        {
            var services = new Registered();
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            FieldInfo[] finder = { typeof(HandOutLazyFinder).GetField("handOutService", BindingFlags.NonPublic | BindingFlags.Static),
                typeof(HandOutLazyFinder).GetField("handOutTransceiver", BindingFlags.NonPublic | BindingFlags.Static) };
            ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 1, SystemNumber = "S-1" };
            Array.ForEach(finder, f => f.SetValue(null, null));
            services.Undo(() => { ProgramContext.Current.System.CurrentSystem = system; Array.ForEach(finder, f => f.SetValue(null, null)); });
            services.Fake<ILocationManager>();
            services.Fake<IConfigurationService>().On["get_Configuration"] = a => new Configuration();
            services.Fake<IHandOutsService>().On["GetHandOutByID"] = a => Overdue;
            services.Fake<IHandOutsTransceiver>().On["GetHandOutByID"] = a => Overdue;
            services.Fake<IMechanicalKeysService>().On["GetMechanicalKeysBySystem"] = a => mechanicalKeys;
            services.Fake<IElectronicKeysService>().On["GetElectronicKeysBySystem"] = a => new ObservableCollection<ElectronicKey>();
            services.Fake<ICKeysService>().On["GetCKeysBySystem"] = a => cKeys;
            notifications = services.Fake<IOverdueKeysNotificationsService>();
            messages = services.Fake<IMessageManager>();
            return services;
        }

        [Fact]
        public void AHandedOutCKeyWithoutItsHandOutIsPassedOverAndTheScanGoesOn()
        {
            var cKeys = new ObservableCollection<CKey>
            {
                new CKey { IDSystem = 1, ID = 5, Status = CKeyStatus.HandedOut },
                new CKey { IDSystem = 1, ID = 6, Status = CKeyStatus.HandedOut, IDHandOut = 9 },
            };
            using (Services(new ObservableCollection<MechanicalKey>(), cKeys, out var notifications, out var messages))
            {
                new OverdueKeysNotificationsActions().CheckForOverdueKeys(1);

                var created = (OverdueKeyNotification)notifications.Calls.Single(c => c.MethodName == "CreateOverdueKeyNotification").Args[0];
                Assert.Equal(NotificationKeyType.CKey, created.ID.KeyType);
                Assert.Equal(6, created.ID.IDKey);
                Assert.IsType<OverdueKeysNewNotificationsMessage>(messages.Calls.Single().Args[0]);
            }
        }

        [Fact]
        public void AnOverdueKeyOfAnotherSystemWithItsNotificationGetsNoSecondOne()
        {
            var mechanicalKeys = new ObservableCollection<MechanicalKey>
            {
                new MechanicalKey { IDSystem = 4, ID = 3, Status = KeyStatus.HandedOut, IDHandOut = 9 },
            };
            using (Services(mechanicalKeys, new ObservableCollection<CKey>(), out var notifications, out var messages))
            {
                notifications.On["GetOverdueKeyNotificationByID"] = a => (int)a[0] == 4
                    ? new OverdueKeyNotification(NotificationKeyType.MechanicalKey, 3) { IDSystem = 4 } : null;

                new OverdueKeysNotificationsActions().CheckForOverdueKeys(4);

                Assert.DoesNotContain(notifications.Calls, c => c.MethodName == "CreateOverdueKeyNotification");
                Assert.Empty(messages.Calls);
            }
        }
    }
}
