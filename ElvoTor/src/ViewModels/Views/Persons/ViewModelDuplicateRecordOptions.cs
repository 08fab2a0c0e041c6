/*
 * Lets the user decide how a duplicate person record is handled: skip it, overwrite it, or save it
 * under a new number, optionally applying the choice to all later duplicates. DeferredConstructor
 * first reads the Person from the SetupDuplicateRecordParameter in the ParameterManager, then
 * wires the commands and ticks Skip by default. Both SelectOption and the close command place a
 * SelectedOptionsDuplicateRecordParameter back into the ParameterManager before closing the view,
 * so the caller reads the result from there. When a new number is chosen, it is checked for
 * uniqueness within the person's IDSystem, or generated from the counters if left empty.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;
using PersonType = ElvoTor.DataModel.SubModel.Person.PersonType;

namespace ElvoTor.ViewModels.Views.Persons
{
    public class ViewModelDuplicateRecordOptions : ViewModelBase
    {
        #region Class members'

        #region DataModel
        bool _SkipRecordChecked;
        bool _OverwriteRecordChecked;
        bool _EditNumberChecked;
        Person _Person;
        private ICommand _SelectOptionCommand;
        private string _NewNumber;
        private bool _ApplyToAll;
        #endregion

        #endregion //Class members
        #region Constructor

        public ViewModelDuplicateRecordOptions() : base()
        {

        }

        /// <summary>
        /// Order matters: Person must be loaded before any command can run, because SelectOption
        /// reads Person.Type and Person.IDSystem.
        /// </summary>
        public override void DeferredConstructor()
        {
            GetParemetersParameters();
            CommandsConstructor();
            ViewModelIDConstructor();

        }
        #endregion

        #region Dispose

        public override void Dispose()
        {
        }

        #endregion //Dispose

        #region Class properties

        public Person Person
        {
            get { return _Person; }
            set { this._Person = value; }
        }

        /// <summary>
        /// The setter also raises change notifications for EditNumberChecked and ApplyToAll, so
        /// bindings on the other options re-read their values whenever this one changes.
        /// </summary>
        public bool SkipRecordChecked
        {
            get
            {
                return this._SkipRecordChecked;
            }
            set
            {
                this._SkipRecordChecked = value;
                Changed(() => SkipRecordChecked);
                Changed(() => EditNumberChecked);
                Changed(() => ApplyToAll);
            }
        }

        public bool OverwriteRecordChecked
        {
            get
            {
                return this._OverwriteRecordChecked;
            }
            set
            {
                this._OverwriteRecordChecked = value;
                Changed(() => OverwriteRecordChecked);
                Changed(() => EditNumberChecked);
                Changed(() => ApplyToAll);
            }
        }

        /// <summary>
        /// Turning this on clears ApplyToAll, so ticking it right after ApplyToAll leaves
        /// ApplyToAll false; turning it off leaves ApplyToAll unchanged.
        /// </summary>
        public bool EditNumberChecked
        {
            get
            {
                return this._EditNumberChecked;
            }
            set
            {
                this._EditNumberChecked = value;
                if (value)
                {
                    this.ApplyToAll = false;
                }
                Changed(() => EditNumberChecked);
                Changed(() => EditNumberChecked);
                Changed(() => ApplyToAll);
            }
        }

        public ICommand SelectOptionCommand
        {

            get { return this._SelectOptionCommand; }
            private set
            {
                this._SelectOptionCommand = value;
            }
        }

        /// <summary>
        /// The setter raises no change notification, so a number generated in SelectOption is not
        /// announced to bindings.
        /// </summary>
        public string NewNumber
        {
            get
            {
                return this._NewNumber;
            }
            set
            {
                this._NewNumber = value;
            }
        }

        public bool ApplyToAll
        {
            get
            {
                return this._ApplyToAll;
            }
            set
            {
                this._ApplyToAll = value;
                Changed(() => ApplyToAll);
                Changed(() => ApplyToAll);
            }
        }

        #endregion //Class properties

        #region ViewModelID members
        private void ViewModelIDConstructor()
        {
            // The view's own close button is hidden, so the dialog is left through
            // SelectOptionCommand or CloseViewCommand.
            this.CloseVisible = false;
        }
        #endregion //ViewModelID members

        #region Commands members

        private void CommandsConstructor()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.SelectOptionCommand = new RelayCommand(SelectOption);
            // The close command still stores the current choices, with the final argument true,
            // while SelectOption passes false, so the receiver can tell a plain close from a
            // confirmed choice.
            this.CloseViewCommand = new RelayCommand(e =>
            {
                ParameterManager.AddParameter(new SelectedOptionsDuplicateRecordParameter(this.SkipRecordChecked, this.OverwriteRecordChecked, this.EditNumberChecked, this.NewNumber, this.ApplyToAll, true));
                ViewManager.CloseView(this.CloseViewCommandParams.ViewName);
            });

            // Skip is the default choice each time the view is built, with ApplyToAll off.
            this.SkipRecordChecked = true;
            this.ApplyToAll = false;
        }

        private void SelectOption(object obj)
        {
            if (EditNumberChecked)
            {
                // Runs before NewNumber is read, so the checks below see whatever this call
                // commits from the focused element.
                ForceToSaveFocusedElement();

                // Check for empty number and get a new unique number.
                if (string.IsNullOrEmpty(NewNumber))
                {
                    // Each pass asks the counter service for the next number for the person's type
                    // and prefixes it with that type's abbreviation, stopping at the first result
                    // not already used in the person's IDSystem.
                    while (true)
                    {
                        var countersService = ServiceLocator.Current.GetService<ICountersService>();

                        if (Person.Type == PersonType.Employee)
                        {
                            NewNumber = LanguageResources.Caption_PersonNumber_Employee_Abbreviation + countersService.GetNextEmployeeNumber().ToString();
                        }
                        if (Person.Type == PersonType.Visitor)
                        {
                            NewNumber = LanguageResources.Caption_PersonNumber_Visitor_Abbreviation + countersService.GetNextVisitorNumber().ToString();
                        }

                        if (!ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(Person.IDSystem, NewNumber))
                        {
                            break;
                        }
                    }
                }

                // For a typed number this is the real uniqueness check; on failure the error is
                // shown and the view stays open so the user can correct it.
                if (ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(Person.IDSystem, NewNumber))
                {
                    MessageDialogManager.ShowError(LanguageManager["msgInvalidDataPersonNumberAlreadyInUse"]);
                    return;
                }
            }

            ParameterManager.AddParameter(new SelectedOptionsDuplicateRecordParameter(this.SkipRecordChecked, this.OverwriteRecordChecked, this.EditNumberChecked, this.NewNumber, this.ApplyToAll, false));
            ViewManager.CloseView(this.CloseViewCommandParams.ViewName);
        }

        private void GetParemetersParameters()
        {
            SetupDuplicateRecordParameter setupDuplicateRecordParameter = ParameterManager.GetParameter<SetupDuplicateRecordParameter>();

            this.Person = setupDuplicateRecordParameter.Person;
        }

        #endregion //Commands members
    }
}
