/*
 * Lets the user pick which cylinder side an autofill applies to. SelectSideCommand turns its
 * string argument into a LockchartAutoFillSelectedCylinderSideParameter, stores it in
 * ParameterManager and then closes the view. Setup happens in DeferredConstructor, not in the
 * constructor.
 */
using System.Windows.Input;

using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    public class ViewModelLockchartAutoFillCylinderSideSelect : ViewModelBase
    {
        #region Private Variables

        #endregion

        #region Construction and Finalization

        public ViewModelLockchartAutoFillCylinderSideSelect() : base()
        {


        }

        /// <summary>
        /// Commands are created before CloseVisible is set. CloseViewCommandParams is built from
        /// ViewID at this point, so ViewID must already hold this view's ID when this runs.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeConstructors();
            InitializeHardwareCommunicators();
            InitializeProperties();

        }

        public override void Dispose()
        {

        }

        #endregion

        #region Properties

      
        #endregion

        #region Private Methods
        private void InitializeHardwareCommunicators()
        {

        }

        private void InitializeProperties()
        {
            CloseVisible = true;
        }
        #endregion

        #region Commands
        private void InitializeConstructors()
        {
            
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
            SelectSideCommand = new RelayCommand(OnSelectSideCommand);
        }
        #endregion


        #region Commands
        private ICommand _selectSideCommand;
        public ICommand SelectSideCommand
        {
            get { return _selectSideCommand; }
            private set { _selectSideCommand = value; }
        }

        /// <summary>
        /// Maps "A", "B" or "Both" to the matching LockchartAccessSide. Any other value adds no
        /// parameter, including null or a non-string argument, since the as-cast yields null. The
        /// view still closes in that case, so the view can close with no side chosen.
        /// </summary>
        private void OnSelectSideCommand(object parameter)
        {
            var param = parameter as string;
            if (param == "A")
            {
                ParameterManager.AddParameter(new LockchartAutoFillSelectedCylinderSideParameter(LockchartAccessSide.A));
            }
            else if (param == "B")
            {
                ParameterManager.AddParameter(new LockchartAutoFillSelectedCylinderSideParameter(LockchartAccessSide.B));
            }
            else if (param == "Both")
            {
                ParameterManager.AddParameter(new LockchartAutoFillSelectedCylinderSideParameter(LockchartAccessSide.Both));
            }


            ViewManager.CloseView(ViewID);
        }

        #endregion


    }
}
