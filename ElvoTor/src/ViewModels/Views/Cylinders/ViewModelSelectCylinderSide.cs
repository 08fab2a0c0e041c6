using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Languages;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;
using ElvoTor.DataModel;
using ElvoTor.Types.Jobs;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// View Modell für die SelectCylinderSide View
    /// </summary>
    public class ViewModelSelectCylinderSide : ViewModelBase
    {
        private bool _sideAChecked;
        private bool _sideBChecked;

        #region Properties

        /// <summary>
        /// Command um die zusätzlichen Aktionen des Views auszulösen
        /// </summary>
        public ICommand SelectOptionsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Seite A muss ausgewählt werden wenn sie angezeigt wird
        /// </summary>
        public bool SideAChecked
        {
            get
            {
                return _sideAChecked;
            }
            set
            {
                _sideAChecked = value;
            }
        }

        /// <summary>
        /// Seite B muss ausgewählt werden wenn sie angezeigt wird
        /// </summary>
        public bool SideBChecked
        {
            get
            {
                return _sideBChecked;
            }
            set
            {
                _sideBChecked = value;
            }
        }

        /// <summary>
        /// Zeigt an ob Seite A für Reprogram freigegeben ist
        /// </summary>
        public bool SideAEnabled
        {
            get
            {
                // A getter with side effects. It reads the cylinder parameter and adds it again on
                // every WPF read, because later readers expect to find it still there.
                Cylinder cylinder = ParameterManager.GetParameter<CylinderToReprogramParameter>().Cylinder; 
                ParameterManager.AddParameter(new CylinderToReprogramParameter(cylinder));
                // Side A can be chosen only while no reprogramming job is pending for side A. The
                // job service is queried on each binding read.
                return ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Reprogram, JobReason.Reprogramming,0,LockchartAccessSide.A) == null;
            }
           
        }

        /// <summary>
        /// Zeigt an ob Seite B für Reprogram freigegeben ist
        /// </summary>
        public bool SideBEnabled
        {
            get
            {
                Cylinder cylinder = ParameterManager.GetParameter<CylinderToReprogramParameter>().Cylinder;
                ParameterManager.AddParameter(new CylinderToReprogramParameter(cylinder));
                // Same rule for side B. Both sides can be disabled at once, and then the dialog
                // can only return false for both.
                return ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJob(cylinder.IDSystem, cylinder.ID, JobType.Reprogram, JobReason.Reprogramming, 0, LockchartAccessSide.B) == null;
            }

        }

       #endregion

        /// <summary>
        /// Konstruktor für das ViewModel ViewModelSelectCylinderSide
        /// </summary>
        public ViewModelSelectCylinderSide()
        {
        }

        /// <summary>
        /// Dient zur Anmeldung von endgültigen ViewModel-Methoden,
        /// wenn die Instanz des ViewModels feststeht und alle statischen Abhängigkeiten
        /// wie Context etc. erstellt wurden.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeLists();
            InitializeCloseButton();
            Create_CloseViewCommandParams();
            Create_SelectOptionCommand();
        }
        /// <summary>
        /// Destruktor für das ViewModel ViewModelSelectCylinderSide
        /// </summary>
        public override void Dispose()
        {
            Dispose_properties();
        }

        #region Initializations

        /// <summary>
        /// Erstellt die CommandParams
        /// </summary>
        private void Create_CloseViewCommandParams()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
        }

        /// <summary>
        /// Erstellt das <see cref="ICommand"/> für die Auswahl der Zylinderseite
        /// </summary>
        private void Create_SelectOptionCommand()
        {
            SelectOptionsCommand = new RelayCommand(OnSelectOptionsCommand);
        }

        /// <summary>
        /// Initalisiert die Auswahllisten der View
        /// </summary>
        private void InitializeLists()
        {

        }

        /// <summary>
        /// Initalisiert den Close-Button
        /// </summary>
        private void InitializeCloseButton()
        {
            CloseVisible = true;
        }

        #endregion


        /// <summary>
        /// Dipose auf properties
        /// </summary>
        private void Dispose_properties()
        {
        }

        #region Commands

        /// <summary>
        /// Setzt den CylinderSideSelectedParameter und schliesst den Dialog
        /// </summary>
        /// <param name="parameter">-</param>
        private void OnSelectOptionsCommand(object parameter)
        {
            // Both flags are passed as they are. Both may be true or both false, and the receiver
            // has to handle each case.
            ParameterManager.AddParameter(new CylinderSideSelectedParameter(SideAChecked, SideBChecked));
            this.CloseViewCommand.Execute(CloseViewCommandParams);
        }

        #endregion
    }
}
