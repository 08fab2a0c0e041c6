/*
 * Backs an edit card for a single SystemData taken from the ShowCardParameter in ParameterManager.
 * Edits go to a clone held in System, while the passed instance stays in OriginalSystem for
 * comparison and write-back. The update command validates the clone and, on success, writes it
 * into the original, runs UpdateSystemCommand on it and closes the view. The close command
 * compares clone and original and passes the outcome on to CloseViewCommand.
 */
using ElvoTor.Context;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;
using ElvoTor.Commands.Updates;
using ElvoTor.Utils.Commands;

namespace ElvoTor.ViewModels.Views.Systems
{
    public class ViewModelSystemCard : ViewModelBase
    {
        #region "Ctor"

        public ViewModelSystemCard() { }

        public override void DeferredConstructor()
        {
            InitializeCommands();
            // Reads the ShowCardParameter, so whoever opens the card must have added one whose
            // Element is a SystemData; otherwise the cast in InisitializeCard throws.
            InisitializeCard();
            InitializeViewConfiguration();
        }

        public override void Dispose() { }
        #endregion

        #region "Properties"
        private SystemData _System;
        public SystemData System
        {
            get
            {
                return _System;
            }
            set
            {
                _System = value;
            }
        }

        private SystemData _OriginalSystem;
        public SystemData OriginalSystem
        {
            get
            {
                return _OriginalSystem;
            }
            set
            {
                _OriginalSystem = value;
            }
        }

        private SystemStadistics _SystemStadistics;
        public SystemStadistics SystemStadistics
        {
            get
            {
                return _SystemStadistics;
            }
            set
            {
                _SystemStadistics = value;
            }
        }


        #endregion

        private void InisitializeCard()
        {
            ShowCardParameter eventParameter = ParameterManager.GetParameter<ShowCardParameter>();

            // The card edits a clone, so the caller's instance keeps its old values until
            // OnUpdateSystem writes them back.
            this.System = ((SystemData)eventParameter.Element).CloneEntity();
            this.OriginalSystem = (SystemData)eventParameter.Element;

            // A fresh SystemStadistics object is created for every card, and nothing in this class
            // fills it.
            this.SystemStadistics = new SystemStadistics();

        }

        private void InitializeViewConfiguration()
        {
            CloseVisible = true;
        }

        #region "Commands"

        private ICommand _UpdateSystemCommand;

        public ICommand UpdateSystemCommand
        {
            get { return _UpdateSystemCommand; }
            set { _UpdateSystemCommand = value; }
        }

        private void InitializeCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);

            UpdateSystemCommand = new RelayCommand(OnUpdateSystem, CanUpdateSystem);

            CloseViewCommand = new RelayCommand(OnCloseView, null);
        }

        public void OnCloseView(object data)
        {
            // When Compare reports a difference, the close command is given true; when the two are
            // equal it is given false.
            if (!SystemData.Compare(OriginalSystem, this.System))
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
                CloseViewCommand viewCommand = new CloseViewCommand();
                viewCommand.Execute(CloseViewCommandParams);
            }
            else
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
                CloseViewCommand viewCommand = new CloseViewCommand();
                viewCommand.Execute(CloseViewCommandParams);
            }
        }

        /// <summary>
        /// Builds a new validator and validates System on every query, so whether the update button
        /// is enabled tracks each edit to the clone.
        /// </summary>
        private bool CanUpdateSystem(object obj)
        {
            SystemValidator supportingEntityValidator = new SystemValidator();
            var infoValidation = supportingEntityValidator.ValidateCard(this.System);
            return infoValidation.Validated;
        }

        private void OnUpdateSystem(object obj)
        {
            // Called before validation, so any change it commits to System is included in the
            // check.
            ForceToSaveFocusedElement();

            // Validation is repeated here because the command can execute without CanUpdateSystem
            // having been queried; on failure the error is shown and the card stays open.
            SystemValidator supportingEntityValidator = new SystemValidator();
            CustomValidationResult infoValidation = supportingEntityValidator.ValidateCard(System);
            if (!infoValidation.Validated)
            {
                MessageDialogManager.ShowError(infoValidation.ValidationErrorMessage);
                return;
            }

            // The edited clone is written into the original instance, so other holders of that
            // reference see the new values, and the update command then works on the original.
            OriginalSystem.AssignEntity(this.System);

           UpdateSystemCommand command = new UpdateSystemCommand();

            command.Execute(OriginalSystem);

            // Closes through ViewManager directly rather than through CloseViewCommand, so the
            // change comparison in OnCloseView is skipped after a save.
            ViewManager.CloseView(ViewID);
        }

        #endregion

    }
}
