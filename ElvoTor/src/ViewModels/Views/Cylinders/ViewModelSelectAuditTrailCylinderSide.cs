using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Context;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// View Modell für die SelectAuditTrailCylinderSide View
    /// </summary>
    public class ViewModelSelectAuditTrailCylinderSide : ViewModelBase
    {

        #region Properties

        /// <summary>
        /// Command um die zusätzlichen Aktionen des Views auszulösen
        /// </summary>
        public ICommand SelectOptionsCommand
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Konstruktor für das ViewModel ViewModelSelectAuditTrailCylinderSide
        /// </summary>
        public ViewModelSelectAuditTrailCylinderSide()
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
        /// Deconstructor für das ViewModel ViewModelSelectAuditTrailCylinderSide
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
            // False marks that closing this dialog leaves no unsaved changes.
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
        /// Setzt den AuditTrail Parameter und schliesst den Dialog
        /// </summary>
        /// <param name="parameter">Eine 1 um die SeiteA zu übernehmen, eine 2 um Seite B zu übernehmen</param>
        private void OnSelectOptionsCommand(object parameter)
        {
            // The parameter comes from the view as 1 or 2. Any other value closes the dialog
            // without adding a side parameter, so the caller must handle that case.
            if (Convert.ToInt32(parameter) == 1)
            {
                ParameterManager.AddParameter(new CylinderSideSelectedParameter(true, false));
            }
            if (Convert.ToInt32(parameter) == 2)
            {
                ParameterManager.AddParameter(new CylinderSideSelectedParameter(false, true));
            }
                     
            // Closes in every case, so cancelling is the same as choosing no valid side.
            this.CloseViewCommand.Execute(CloseViewCommandParams);
        }



        #endregion
    }
}
