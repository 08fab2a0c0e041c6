/*
 * Backs a popup in which the user picks the carrier for a broken or lost key job: a C-Key, a
 * replacement electronic key, or none. After the base setup, DeferredConstructor shows the close
 * button, creates the commands and then preselects values from a LostKeyBlockCylindersParameter if
 * ParameterManager holds one. Three radio-style boolean properties all read and write the single
 * BrokenLostJobCarrier field, so only one of them can be true at a time. The select command writes
 * the choice back as a new LostKeyBlockCylindersParameter and closes the view.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Types.Jobs;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelSelectBrokenLostKeyCarrierType : ViewModelBase
    {
        #region Construct/Dispose
        public ViewModelSelectBrokenLostKeyCarrierType() : base()
        {
        }

        public override void DeferredConstructor()
        {
            base.DeferredConstructor();

            //Define view properties
            this.SetupView();
            // DefineCommands runs before SetParameters and before any command can run, because
            // SelectCarrier closes the view with the CloseViewCommandParams built there.
            this.DefineCommands();
            this.SetParameters();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion      

        #region Commands
        private ICommand selectCarrierCommand;
        public ICommand SelectCarrierCommand
        {
            get { return this.selectCarrierCommand; }
            private set { this.selectCarrierCommand = value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Single source of truth for the three Checked properties below; its setter raises no
        /// change notification, so code that assigns it calls Changed itself.
        /// </summary>
        private JobCarrier brokenLostJobCarrier;
        public JobCarrier BrokenLostJobCarrier
        {
            get
            {
                return this.brokenLostJobCarrier;
            }

            set
            {
                this.brokenLostJobCarrier = value;
            }
        }

        /// <summary>
        /// True only when the incoming parameter reports LOTAvailable above zero; it stays false
        /// when no parameter exists.
        /// </summary>
        private bool useLOTEnabled;
        public bool UseLOTEnabled
        {
            get
            {
                return this.useLOTEnabled;
            }

            set
            {
                this.useLOTEnabled = value;
            }
        }

        public bool BrokenLostCarrierCKeyChecked
        {
            get
            {
                return this.BrokenLostJobCarrier == JobCarrier.CKey;
            }
            set
            {
                // Only a true value changes the carrier; a false write, such as an unchecked radio
                // button, leaves the current choice in place. Example: with CKey selected, writing
                // false here keeps CKey and this property still reads true.
                if (value)
                {
                    this.BrokenLostJobCarrier = JobCarrier.CKey;
                }

                Changed(nameof(BrokenLostCarrierCKeyChecked));

                SetCarrierOptions();
            }
        }

        public bool BrokenLostCarrierReplacementKeyChecked
        {
            get
            {
                return this.BrokenLostJobCarrier == JobCarrier.ElectronicKey;
            }
            set
            {
                if (value)
                {
                    this.BrokenLostJobCarrier = JobCarrier.ElectronicKey;
                }

                Changed(nameof(BrokenLostCarrierReplacementKeyChecked));

                SetCarrierOptions();
            }
        }

        public bool BrokenLostCarrierNoneChecked
        {
            get
            {
                return this.BrokenLostJobCarrier == JobCarrier.None;
            }
            set
            {
                if (value)
                {
                    this.BrokenLostJobCarrier = JobCarrier.None;
                }

                Changed(nameof(BrokenLostCarrierNoneChecked));

                SetCarrierOptions();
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
            if (ParameterManager.ExistsParameter<LostKeyBlockCylindersParameter>())
            {
                var lParam = ParameterManager.GetParameter<LostKeyBlockCylindersParameter>();
                this.UseLOTEnabled = lParam.LOTAvailable > 0;
                this.BrokenLostJobCarrier = lParam.JobCarrier;

                Changed(nameof(BrokenLostJobCarrier));
                Changed(nameof(UseLOTEnabled));
            }
        }

        private void SetCarrierOptions()
        {
            // Notifies all three Checked properties, not only the one written, so that selecting
            // ElectronicKey makes the CKey and None options refresh and read false.
            Changed(nameof(BrokenLostJobCarrier));

            Changed(nameof(BrokenLostCarrierCKeyChecked));
            Changed(nameof(BrokenLostCarrierReplacementKeyChecked));
            Changed(nameof(BrokenLostCarrierNoneChecked));
        }

        private void DefineCommands()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.SelectCarrierCommand = new RelayCommand(this.SelectCarrier);
        }

        private void SelectCarrier(object parameter)
        {
            // The result is built from the current carrier only; UseLOTEnabled is not passed on.
            ParameterManager.AddParameter(new LostKeyBlockCylindersParameter(this.BrokenLostJobCarrier, 0));
            this.CloseViewCommand.Execute(CloseViewCommandParams);
        }
        #endregion
    }
}
