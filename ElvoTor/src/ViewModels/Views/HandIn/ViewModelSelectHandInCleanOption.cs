/*
 * Offers three flags for validity, schedule and accesses, all preset to true, and passes the
 * user's choice on through ParameterManager. DeferredConstructor presets the flags, shows the
 * close button and binds SaveOptionsCommand, which stores the three flags in a
 * SelectHandInCleanOptionParameter and then closes the view.
 */
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Utils.Commands;
using System.Windows.Input;
using ElvoTor.Parameters.HandOutIn;

namespace ElvoTor.ViewModels.Views.HandIn
{
    public class ViewModelSelectHandInCleanOption : Bases.ViewModelBase
    {
        #region Attributes

        private bool mCleanSchedule;
        private bool mCleanValidity;
        private bool mCleanAccesses;

        #endregion

        #region Constructor

        public ViewModelSelectHandInCleanOption()
        {

        }

        #endregion

        #region Deferred Constructor, Dispose and Public methods

        public override void DeferredConstructor()
        {
            LoadInitialData();
            SetCloseViewVisibility();
            BindCommands();
        }

        public override void Dispose()
        {
        }
               
        public bool CleanSchedule
        {
            get
            {
                return mCleanSchedule;
            }

            set
            {
                mCleanSchedule = value;
                Changed(nameof(CleanSchedule));
                // Each setter also raises change notifications for all three flags through
                // ChangedAll, so its own property is notified twice.
                ChangedAll();
            }
        }

        public bool CleanValidity
        {
            get
            {
                return mCleanValidity;
            }

            set
            {
                mCleanValidity = value;
                Changed(nameof(CleanValidity));
                ChangedAll();
            }
        }

        public bool CleanAccesses
        {
            get
            {
                return mCleanAccesses;
            }

            set
            {
                mCleanAccesses = value;
                Changed(nameof(CleanAccesses));
                ChangedAll();
            }
        }

        private void ChangedAll()
        {
            Changed(nameof(CleanValidity));
            Changed(nameof(CleanSchedule));
            Changed(nameof(CleanAccesses));
        }

        #endregion

        #region Action Permissions

        private void SetCloseViewVisibility()
        {
            CloseVisible = true;
        }

        #endregion

        #region Initial Data

        private void LoadInitialData()
        {
            // Runs before BindCommands, so the flags start as true when the view first appears;
            // each assignment raises notifications through the setters.
            this.CleanValidity = true;
            this.CleanSchedule = true;
            this.CleanAccesses = true;
        }

        #endregion

        #region Commands Bindings

        public ICommand SaveOptionsCommand
        {
            get;
            private set;
        }

        private void BindCommands()
        {
            // Close parameters for this view; the save command closes with them after storing the
            // options.
            CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, false);

            SaveOptionsCommand = new RelayCommand((Object) =>
            {
                // The constructor takes the flags in the order validity, schedule, accesses, which
                // differs from the order of the properties above.
                ParameterManager.AddParameter(new SelectHandInCleanOptionParameter(CleanValidity, CleanSchedule, CleanAccesses));
                base.CloseViewCommand.Execute(CloseViewCommandParams);
            }, null);
        }
        #endregion
    }
}
