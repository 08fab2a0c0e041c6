using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Fragments.HandInOut
{
    /// <summary>
    /// Model of the key hand-out fragment, set up by the SetupHandOutParameter that the page or
    /// the context menu that opened it added. The person, the key and the text template are
    /// chosen in the hand-out dialogs, which answer by message, and the hand-out is confirmed
    /// through the hand-out actions.
    /// </summary>
    public class ViewModelFragmentHandOut : ViewModelFragment
    {
        public ViewModelFragmentHandOut()
        {
        }

        public HandOutOperation Operation { get; private set; }

        public HandOutUISource UISource { get; private set; }

        /// <summary>
        /// The element the hand-out was started from; its type follows UISource.
        /// </summary>
        public object Element { get; private set; }

        /// <summary>
        /// The hand-out being built, or a copy of the one being edited.
        /// </summary>
        public HandOut HandOut { get; private set; }

        /// <summary>
        /// The chosen employee or visitor (a Person) or user (a User).
        /// </summary>
        public object Person { get; private set; }

        /// <summary>
        /// The chosen electronic key, mechanical key or C-Key.
        /// </summary>
        public object Key { get; private set; }

        public HandOutInTextTemplate TextTemplate { get; private set; }

        public ICommand SelectPersonCommand { get; private set; }

        public ICommand SelectKeyCommand { get; private set; }

        public ICommand SelectCKeyCommand { get; private set; }

        public ICommand SelectTextTemplateCommand { get; private set; }

        public ICommand ConfirmHandOutCommand { get; private set; }

        private IHandOutActions HandOutActions => ServiceLocator.Current.GetService<IHandOutActions>();

        public override void DeferredConstructor()
        {
            Refresh();

            SelectPersonCommand = new RelayCommand(o => HandOutActions.ShowSelectPerson(HandOut.KeyType), o => Operation != HandOutOperation.Edit);
            SelectKeyCommand = new RelayCommand(o => HandOutActions.ShowSelectHandOutKeyList(), o => Operation != HandOutOperation.Edit);
            SelectCKeyCommand = new RelayCommand(o => HandOutActions.ShowSelectHandOutCKeyList(), o => Operation != HandOutOperation.Edit);
            SelectTextTemplateCommand = new RelayCommand(o => HandOutActions.ShowSelectHandOutTextTemplateList());
            ConfirmHandOutCommand = new RelayCommand(o => ConfirmHandOut(), o => HandOut.KeyType != HandOutKeyType.None && HandOut.PersonType != HandOutPersonType.None);

            MessageManager.Subscribe<HandOutPersonSelectedMessage>(OnPersonSelected);
            MessageManager.Subscribe<HandOutKeySelectedMessage>(OnKeySelected);
            MessageManager.Subscribe<HandOutTextTemplateSelectedMessage>(OnTextTemplateSelected);
        }

        /// <summary>
        /// The main slot keeps the page and refreshes it on each visit, so the setup that the page
        /// or menu opening it added is read here.
        /// </summary>
        public override void Refresh()
        {
            if (ParameterManager.ExistsParameter<SetupHandOutParameter>())
            {
                SetupHandOutParameter parameter = ParameterManager.GetParameter<SetupHandOutParameter>();
                Operation = parameter.Operation;
                UISource = parameter.UISource;
                Element = parameter.Element;
                Key = null;
                Person = null;
                TextTemplate = null;
            }

            Setup();
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<HandOutPersonSelectedMessage>(OnPersonSelected);
            MessageManager.Unsubscribe<HandOutKeySelectedMessage>(OnKeySelected);
            MessageManager.Unsubscribe<HandOutTextTemplateSelectedMessage>(OnTextTemplateSelected);

            base.Dispose();
        }

        /// <summary>
        /// An edit starts from a copy of the key's hand-out; a new hand-out starts now, with the
        /// default hand-in time, and takes the key or person it was started from.
        /// </summary>
        private void Setup()
        {
            HandOut current = (Element as ElectronicKey)?.HandOut ?? (Element as MechanicalKey)?.HandOut ?? (Element as CKey)?.HandOut;
            if (Operation == HandOutOperation.Edit && current != null)
            {
                HandOut = current.CloneEntity();
                Key = Element;
                Person = HandOut.PersonType == HandOutPersonType.Visitor
                    ? new VisitorLazyFinder().Get(HandOut.IDSystem, HandOut.IDPerson)
                    : new EmployeeLazyFinder().Get(HandOut.IDSystem, HandOut.IDPerson);
            }
            else
            {
                DateTime now = DateTime.Now;
                HandOut = new HandOut
                {
                    IDSystem = ProgramContext.Current.System.CurrentSystem.ID,
                    CreationDateTime = now,
                    HandOutDateTime = now,
                    HandInDateTime = new HandInDateTimeUtils().GetDefaultHandInDateTime(now)
                };
                SetKey(Element);
                SetPerson(Element as Person);
            }

            Changed(nameof(HandOut));
            Changed(nameof(Key));
            Changed(nameof(Person));
            Changed(nameof(TextTemplate));
        }

        private void OnPersonSelected(HandOutPersonSelectedMessage message)
        {
            object person = message.Person;
            SetPerson(person);
            Changed(nameof(Person));
        }

        private void OnKeySelected(HandOutKeySelectedMessage message)
        {
            object key = message.Key;
            SetKey((key as KeyListItemElectronicKeyAdapter)?.UnderlyingElectronicKey ?? (key as KeyListItemMechanicalKeyAdapter)?.UnderlyingMechanicalKey ?? key);
            Changed(nameof(Key));
        }

        private void OnTextTemplateSelected(HandOutTextTemplateSelectedMessage message)
        {
            TextTemplate = message.HandOutTextTemplate;
            HandOut.HandOutText = TextTemplate?.TemplateText ?? "";
            Changed(nameof(TextTemplate));
        }

        private void SetKey(object key)
        {
            if (key is ElectronicKey electronicKey) { HandOut.KeyType = HandOutKeyType.ElectronicKey; HandOut.IDKey = electronicKey.ID; }
            else if (key is MechanicalKey mechanicalKey) { HandOut.KeyType = HandOutKeyType.MechanicalKey; HandOut.IDKey = mechanicalKey.ID; }
            else if (key is CKey cKey) { HandOut.KeyType = HandOutKeyType.CKey; HandOut.IDKey = cKey.ID; }
            else return;

            Key = key;
        }

        /// <summary>
        /// A user is handed a C-Key as the employee it belongs to.
        /// </summary>
        private void SetPerson(object person)
        {
            if (person is Person employeeOrVisitor)
            {
                HandOut.PersonType = employeeOrVisitor.Type == PersonType.Visitor ? HandOutPersonType.Visitor : HandOutPersonType.Employee;
                HandOut.IDPerson = employeeOrVisitor.ID;
                HandOut.IDUser = employeeOrVisitor.IDUser;
            }
            else if (person is User user)
            {
                HandOut.PersonType = HandOutPersonType.User;
                HandOut.IDPerson = user.IDEmployee;
                HandOut.IDUser = user.ID;
            }
            else return;

            Person = person;
        }

        private void ConfirmHandOut()
        {
            ForceToSaveFocusedElement();

            CustomValidationResult result = new HandOutValidator().ValidateCard(HandOut, Operation);
            if (!result.Validated)
            {
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }

            bool edit = Operation == HandOutOperation.Edit;
            bool done = false;
            switch (HandOut.KeyType)
            {
                case HandOutKeyType.ElectronicKey:
                    // The key is not in the programming device here, so its own schedule and
                    // validity are kept and reach it by its next job.
                    ElectronicKey electronicKey = (ElectronicKey)Key;
                    done = edit
                        ? HandOutActions.EditHandOutElectronicKey(HandOut, electronicKey.ScheduleMode, electronicKey.ScheduleData, electronicKey.ValidityMode, electronicKey.ValidityFrom, electronicKey.ValidityTo, false)
                        : HandOutActions.HandOutElectronicKey(HandOut, electronicKey.ScheduleMode, electronicKey.ScheduleData, electronicKey.ValidityMode, electronicKey.ValidityFrom, electronicKey.ValidityTo, false);
                    break;
                case HandOutKeyType.MechanicalKey:
                    done = edit ? HandOutActions.EditHandOutMechanicalKey(HandOut) : HandOutActions.HandOutMechanicalKey(HandOut);
                    break;
                case HandOutKeyType.CKey:
                    done = edit ? HandOutActions.EditHandOutCKey(HandOut) : HandOutActions.HandOutCKey(HandOut);
                    break;
            }

            // After a new hand-out the page is ready for the next one.
            if (done && !edit)
            {
                Element = null;
                Key = null;
                Person = null;
                TextTemplate = null;
                Setup();
            }
        }
    }
}
