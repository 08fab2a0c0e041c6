using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Parameters.KeySchedules;
using ElvoTor.Types.Schedules;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.Schedule
{
    /// <summary>
    /// Key schedule fragment: shows a key's schedule on the standard or the advanced tab, as set
    /// up by a SetupKeyScheduleParameter.
    /// </summary>
    public class ViewModelFragmentSchedule : ViewModelFragment
    {
        public KeyScheduleDesignMode DesignMode { get; private set; }
        public bool AllowAdvancedSchedule { get; private set; }

        /// <summary>
        /// The mode of the active tab.
        /// </summary>
        public KeyScheduleMode ScheduleMode => AdvancedTabActive ? KeyScheduleMode.Advanced : KeyScheduleMode.Standard;

        /// <summary>
        /// The schedule of the active tab.
        /// </summary>
        public object ScheduleData => ScheduleMode == KeyScheduleMode.Advanced ? KeyAdvancedSchedule : KeyStandardSchedule;

        public KeyStandardSchedule KeyStandardSchedule { get; private set; } = new KeyStandardSchedule();
        public KeyAdvancedSchedule KeyAdvancedSchedule { get; private set; } = new KeyAdvancedSchedule();

        /// <summary>
        /// The advanced slot that the delete command removes.
        /// </summary>
        public KeyAdvancedScheduleSlot SelectedKeyAdvancedScheduleSlot { get; set; }

        public ICommand AddKeyAdvancedScheduleSlotCommand => new RelayCommand(o =>
        {
            KeyAdvancedSchedule.Slots.Add(new KeyAdvancedScheduleSlot());
            RefreshBindings();
        });

        public ICommand DeleteKeyAdvancedScheduleSlotCommand => new RelayCommand(o =>
        {
            if (SelectedKeyAdvancedScheduleSlot != null && KeyAdvancedSchedule.Slots.Remove(SelectedKeyAdvancedScheduleSlot))
            {
                SelectedKeyAdvancedScheduleSlot = null;
                RefreshBindings();
            }
        });

        /// <summary>
        /// True when the schedule of the given mode holds information that keeping the other mode
        /// would drop.
        /// </summary>
        public bool InformationWillBeLost(KeyScheduleMode mode)
        {
            return mode == KeyScheduleMode.Advanced ? KeyAdvancedSchedule.HasInformation() : KeyStandardSchedule.HasInformation();
        }

        private bool _StandardTabActive = true;
        public bool StandardTabActive
        {
            get => _StandardTabActive;
            set
            {
                _StandardTabActive = value;
                Changed(nameof(StandardTabActive));
            }
        }

        private bool _AdvancedTabActive;
        public bool AdvancedTabActive
        {
            get => _AdvancedTabActive;
            set
            {
                _AdvancedTabActive = value;
                Changed(nameof(AdvancedTabActive));
            }
        }

        /// <summary>
        /// Takes the schedule to show from the SetupKeyScheduleParameter; the advanced tab opens
        /// only for an advanced schedule on a key that supports it.
        /// </summary>
        public void SetupParameter()
        {
            if (!ParameterManager.ExistsParameter<SetupKeyScheduleParameter>())
            {
                return;
            }
            SetupKeyScheduleParameter parameter = ParameterManager.GetParameter<SetupKeyScheduleParameter>();
            DesignMode = parameter.DesignMode;
            AllowAdvancedSchedule = parameter.AllowAdvancedSchedule;
            KeyStandardSchedule = parameter.ScheduleData as KeyStandardSchedule ?? new KeyStandardSchedule();
            KeyAdvancedSchedule = parameter.ScheduleData as KeyAdvancedSchedule ?? new KeyAdvancedSchedule();
            AdvancedTabActive = AllowAdvancedSchedule && parameter.ScheduleMode == KeyScheduleMode.Advanced;
            StandardTabActive = !AdvancedTabActive;
            RefreshBindings();
        }

        public void RefreshBindings()
        {
            Changed(string.Empty);
        }
    }
}
