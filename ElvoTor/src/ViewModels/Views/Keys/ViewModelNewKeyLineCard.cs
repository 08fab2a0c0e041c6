/*
 * Backs a card for entering a new key line. Four bound strings (Name, Marking, AltMarking, Notes)
 * are copied into KeyLine by ConvertView before every check. Validation stays silent until the
 * first create attempt sets _validate. After that, the IDataErrorInfo indexer and the create
 * command's can-execute run the validators. Creating validates, hands KeyLine to the
 * IKeyLineActions service from the service locator and closes the view; if validation fails, it
 * shows the error message instead.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.ViewModels.Bases;
using System.ComponentModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    public class ViewModelNewKeyLineCard : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// While false, Validate returns a default result and Allowed_CreateKeyLine returns true,
        /// so no errors show before the first create attempt.
        /// </summary>
        private bool _validate = false;

        /// <summary>
        /// Blank KeyLine made alongside KeyLine; OnCloseView compares the edited KeyLine against
        /// it.
        /// </summary>
        private KeyLine _KeyLineBack;
        private KeyLine _KeyLine;
        private ICommand _CreateKeyLineCommand;

        private string _Name = "";
        private string _Marking = "";
        private string _AltMarking = "";
        private string _Notes = "";

        
        public ViewModelNewKeyLineCard() 
        {
            
        }

        /// <summary>
        /// Allowed_CreateKeyLine does not touch KeyLine while _validate is false, so building
        /// commands before Initialize_Variables creates KeyLine is harmless.
        /// </summary>
        public override void DeferredConstructor()
        {
            Initialize_Commands();
            Initialize_Variables();
            Initialize_Visibility();
        }

        public override void Dispose()
        {
            
        }

        public KeyLine KeyLine { get => _KeyLine; set => _KeyLine = value; }
        public string Name { get => _Name; set { _Name = value; Changed(nameof(Name)); } }
        public string Marking { get => _Marking; set
            {
                _Marking = value;
                Changed(nameof(Marking));
            }
        }
        public string AltMarking { get => _AltMarking; set
            {
                _AltMarking = value;
                Changed(nameof(AltMarking));
            }
        }
        public string Notes { get => _Notes; set { _Notes = value; Changed(nameof(Notes)); } }



        #region Initializations
        private void Initialize_Variables()
        {
            KeyLine = new KeyLine();
            _KeyLineBack = new KeyLine();
        }

        private void Initialize_Visibility()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Raising all four names makes bindings re-read the indexer, so error markers refresh for
        /// every field at once.
        /// </summary>
        private void Notify()
        {
            Changed(nameof(Name));
            Changed(nameof(AltMarking));
            Changed(nameof(Marking));
            Changed(nameof(Notes));
        }

        /// <summary>
        /// Validators read KeyLine, not these strings, so every validation path calls this first.
        /// </summary>
        private void ConvertView()
        {
            KeyLine.AltMarking = AltMarking;
            KeyLine.Marking = Marking;
            KeyLine.Name = Name;
            KeyLine.Notes = Notes;
        }
        #endregion Initializations

        #region Commands
        public ICommand CreateKeyLineCommand { get => _CreateKeyLineCommand; set => _CreateKeyLineCommand = value; }

        private void Initialize_Commands()
        {
            CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, true);
            CreateKeyLineCommand = new Utils.Commands.RelayCommand(Action_CreateKeyLine, Allowed_CreateKeyLine);
            CloseViewCommand = new Utils.Commands.RelayCommand(OnCloseView, null);
        }

        #region Close View Command
        /// <summary>
        /// The close parameter is true when KeyLine.Compare returns false for the edited and blank
        /// copies, and false otherwise.
        /// </summary>
        public void OnCloseView(object data)
        {
            ConvertView();
            Notify();
            if (!KeyLine.Compare(_KeyLineBack, KeyLine))
            {
                CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, true);
                new Managers.Views.Commands.CloseViewCommand().Execute(CloseViewCommandParams);
            }
            else
            {
                CloseViewCommandParams = new Managers.Views.Commands.CommandsParameters.CloseViewCommandParams(ViewID, false);
                new Managers.Views.Commands.CloseViewCommand().Execute(CloseViewCommandParams);
            }
        }
        #endregion Close View Command

        #region CreateKeyLine
        /// <summary>
        /// Runs on each can-execute query. Once _validate is true, the create command stays
        /// disabled while the card fails ValidateCard.
        /// </summary>
        private bool Allowed_CreateKeyLine(object obj)
        {
            if (!_validate)
                return true;

            ConvertView();
            Notify();

            CustomValidationResult valResult = new KeyLineValidator().ValidateCard(KeyLine);
            return valResult.Validated;
        }

        /// <summary>
        /// Turning _validate on here makes later edits show field errors immediately.
        /// </summary>
        private void Action_CreateKeyLine(object obj)
        {
            _validate = true;

            // Called before ConvertView so anything it writes to the bound fields is included in
            // KeyLine.
            ForceToSaveFocusedElement();
            ConvertView();
            Notify();

            CustomValidationResult valResult = new KeyLineValidator().ValidateCard(KeyLine);
            if (valResult.Validated)
            {
                var keyLineActions = ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IKeyLineActions>();
                keyLineActions.CreateKeyLine(KeyLine);
                // Reset before closing so this view model stops validating after a successful
                // create.
                _validate = false;
                ViewManager.CloseView(ViewID);
            }
            else
            {
                MessageDialogManager.ShowError(valResult.ValidationErrorMessage);
            }
        }
        #endregion CreateKeyLine

        #endregion Commands

        #region Data Validation
        /// <summary>
        /// Per-field check; with _validate false it returns a default result without running
        /// validation.
        /// </summary>
        public CustomValidationResult Validate(string columnName)
        {
            if (!_validate)
                return new CustomValidationResult();

            ConvertView();
            return KeyLine.ValidateKeyLine(columnName);
        }

        /// <summary>
        /// A null return means no error for that column; the message string is shown otherwise.
        /// </summary>
        public string this[string columnName] 
        { 
            get 
            { 
                CustomValidationResult valResult = Validate(columnName);
                if (!valResult.Validated) 
                { 
                    return valResult.ValidationErrorMessage; 
                }
                return null;
            }
        }

        /// <summary>
        /// Always null, so only per-field messages are reported.
        /// </summary>
        public string Error => null;
        #endregion Data Validation
    }
}
