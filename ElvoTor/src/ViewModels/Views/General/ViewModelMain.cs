using ElvoTor.Managers.Fragments.DataModel;
using ElvoTor.Messages.Main;
using ElvoTor.Types.Fragments;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.General
{
    /// <summary>
    /// Main window: holds the side bar slot and the main slot, and shows in the main slot the
    /// fragment that a menu change requests.
    /// </summary>
    public class ViewModelMain : ViewModelBase
    {
        public const string SideBarSlotName = "SideBar";
        public const string MainSlotName = "Main";

        public FragmentSlot SideBarSlot { get; private set; }

        public FragmentSlot MainSlot { get; private set; }

        public override void DeferredConstructor()
        {
            SideBarSlot = FragmentManager.RegisterSlot(SideBarSlotName, 0, 0);
            MainSlot = FragmentManager.RegisterSlot(MainSlotName, 0, 0);
            SideBarSlot.SetActiveFragment(nameof(FragmentType.SideBar), FragmentType.SideBar, true);
            MainSlot.SetActiveFragment(nameof(FragmentType.Landing), FragmentType.Landing, true);
            Changed(nameof(SideBarSlot));
            Changed(nameof(MainSlot));

            MessageManager.Subscribe<ActiveFragmentChangedRequestMessage>(OnActiveFragmentChangedRequest, false);
            // The notification checks (overdue keys and persons, backup reminder) run while the
            // main view is open.
            NotificationsManager.Start();
        }

        private void OnActiveFragmentChangedRequest(ActiveFragmentChangedRequestMessage message)
        {
            MainSlot.SetActiveFragment(message.FragmentType.ToString(), message.FragmentType, true);
        }

        public override void Dispose()
        {
            NotificationsManager.Stop();
            MessageManager.Unsubscribe<ActiveFragmentChangedRequestMessage>(OnActiveFragmentChangedRequest);
            FragmentManager.UnregisterSlot(MainSlotName);
            FragmentManager.UnregisterSlot(SideBarSlotName);
            base.Dispose();
        }
    }
}
