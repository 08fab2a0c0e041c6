using ElvoTor.Parameters.KeySchedules;
using ElvoTor.Types.Schedules;
using ElvoTor.ViewModels.Bases;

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
        public object ScheduleData { get; private set; }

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
            ScheduleData = parameter.ScheduleData;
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
