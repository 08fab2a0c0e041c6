/*
 * Backs a popup with three broken or lost key options: validity, schedule and key holder. On
 * deferred construction it shows the close button, creates the commands and, when a
 * SetupBrokenLostOptionsParameter is present, decides from the electronic key it carries which
 * options can be changed. The option values start false and have plain get/set properties; the
 * select command packs them into a BrokenLostOptionsParameter and closes the view.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelSelectBrokenLostOptions : ViewModelBase
    {
        #region Construct/Dispose
        public ViewModelSelectBrokenLostOptions() : base()
        {
        }

        public override void DeferredConstructor()
        {
            base.DeferredConstructor();

            //Define view properties
            this.SetupView();
            this.DefineCommands();
            this.SetParameters();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion      

        #region Commands
        private ICommand selectOptionsCommand;
        public ICommand SelectOptionsCommand
        {
            get { return this.selectOptionsCommand; }
            private set { this.selectOptionsCommand = value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// None of the option or enabled properties raise change notifications in their setters;
        /// SetParameters calls Changed explicitly after assigning the enabled flags.
        /// </summary>
        private bool brokenLostOptionValidity;
        public bool BrokenLostOptionValidity
        {
            get
            {
                return brokenLostOptionValidity;
            }
            set
            {
                brokenLostOptionValidity = value;
            }
        }

        private bool brokenLostOptionSchedule;
        public bool BrokenLostOptionSchedule
        {
            get
            {
                return brokenLostOptionSchedule;
            }
            set
            {
                brokenLostOptionSchedule = value;
            }
        }

        private bool brokenLostOptionScheduleEnabled;
        public bool BrokenLostOptionScheduleEnabled
        {
            get
            {
                return brokenLostOptionScheduleEnabled;
            }
            set
            {
                brokenLostOptionScheduleEnabled = value;
            }
        }

        private bool brokenLostOptionKeyHolder;
        public bool BrokenLostOptionKeyHolder
        {
            get
            {
                return brokenLostOptionKeyHolder;
            }
            set
            {
                brokenLostOptionKeyHolder = value;
            }
        }

        private bool brokenLostOptionKeyHolderEnabled;
        public bool BrokenLostOptionKeyHolderEnabled
        {
            get
            {
                return brokenLostOptionKeyHolderEnabled;
            }
            set
            {
                brokenLostOptionKeyHolderEnabled = value;
            }
        }
        #endregion

        #region Methods
        private void SetupView()
        {
            //Popup dialog
            this.CloseVisible = true;
        }

        private void SetParameters()
        {
            // Without the parameter both enabled flags keep their default false, so the schedule
            // and key holder options stay disabled.
            if (ParameterManager.ExistsParameter<SetupBrokenLostOptionsParameter>())
            {
                var lParam = ParameterManager.GetParameter<SetupBrokenLostOptionsParameter>();
                // Schedule is allowed only for DynamicKey or QuartzKey devices; any other device
                // type leaves it disabled.
                this.BrokenLostOptionScheduleEnabled = (lParam.ElectronicKey.DeviceType == KeyDeviceType.DynamicKey || lParam.ElectronicKey.DeviceType == KeyDeviceType.QuartzKey);
                Changed(nameof(BrokenLostOptionScheduleEnabled));
                // Key holder is allowed only when the key's status is HandedOut.
                this.BrokenLostOptionKeyHolderEnabled = lParam.ElectronicKey.Status == KeyStatus.HandedOut;

                Changed(nameof(BrokenLostOptionKeyHolderEnabled));

            }
        }

        private void DefineCommands()
        {
            // The close parameters carry this view's ID so that SelectOptions closes this popup.
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.SelectOptionsCommand = new RelayCommand(this.SelectOptions);
        }

        private void SelectOptions(object parameter)
        {
            // The first argument is always true here; the three options follow in the order
            // validity, schedule, key holder, and the enabled flags are not consulted, so the
            // values are sent as they stand.
            ParameterManager.AddParameter(new BrokenLostOptionsParameter(true, this.BrokenLostOptionValidity, this.BrokenLostOptionSchedule, this.BrokenLostOptionKeyHolder));
            this.CloseViewCommand.Execute(CloseViewCommandParams);
        }
        #endregion
    }
}
