using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands.Updates;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Fragments.Keys;
using ElvoTor.Managers.Views;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Fragments.Keys;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// View model for the visitor card. One instance serves three modes: create, edit, and plain
    /// display. Edits go into local fields and a cloned Person, and reach OriginalVisitor only when
    /// a save succeeds.
    /// </summary>
    public class ViewModelVisitorCard : ViewModelBase, IDataErrorInfo
    {
        #region Data Members:

        /// <summary>
        /// The data member is used to indicate if the current client person
        /// card is to edit or to create new person.
        /// Note: This field is used to avoid to validate the corresponding
        ///       fields when the card is opened or when the user tries to 
        ///       update the card.
        /// </summary>
        private bool __IsCreate = false;

        /// <summary>
        /// The field is used to indicate if the keys in possession information of the visitor tab card is checked or not.
        /// </summary>
        private bool __KeysTabSelected = false;

        /// <summary>
        /// The list of person titles.
        /// </summary>
        private ObservableCollection<string> __PersonTitleList;

        /// <summary>
        /// The list of person suffixes.
        /// </summary>
        private ObservableCollection<string> __PersonSuffixList;

        /// <summary>
        /// Governs whether CultureToUse is null and needs to be instantiated
        /// </summary>
        private CultureInfo __CultureToUseIsNull = null;

        /// <summary>
        /// The keys in possession fragment.
        /// </summary>
        private FragmentKeysInPossessionList __FragmentKeys;

        /// <summary>
        /// Local values of the visitor card fields.
        /// </summary>
        private string __VisitorTitle = "";
        /// <summary>
        /// Each local field mirrors one Person property. In edit mode they are loaded in
        /// __InitializeParameters and written back in __AssignLocalDataMembersToVisitorEntities, so
        /// a new field must be added to both methods and to __UpdateVisitorCard.
        /// </summary>
        private string __FirstName = "";
        private string __MiddleName = "";
        private string __LastName = "";
        private string __Suffix = "";
        private string __Number = "";
        private string __Phone = "";
        private string __Email = "";
        private string __WorkFax = "";
        private string __Organization = "";
        private string __WorkPlace = "";
        private string __Profession = "";
        private string __Department = "";
        private string __Office = "";
        private string __Notes = "";
        /// <summary>
        /// The dates start at DateTime.MinValue rather than null. __InitializeParameters then
        /// overwrites them from the visitor in both modes.
        /// </summary>
        private DateTime? __CreationDateTime = DateTime.MinValue;
        private DateTime? __VisitorInDateTime = DateTime.MinValue;
        private DateTime? __VisitorOutDateTime = DateTime.MinValue;
        private string __AddressStreet = "";
        private string __AddressCity = "";
        private string __AddressState = "";
        private string __AddressCountry = "";
        private string __AddressZipCode = "";

        #endregion

        #region Constructors:

        /// <summary>
        /// Constructor
        /// Note: Empty constructor is needed for use by App.xaml Telerik theme.
        /// </summary>
        public ViewModelVisitorCard()
        {

        }

        /// <summary>
        /// Performs actions that can be defered until after the constructor finishes running
        /// </summary>
        public override void DeferredConstructor()
        {
            /// Construct Commands:
            __InitializeCommands();

            /// Initialize Parameters:
            __InitializeParameters();

            // Initialize the visibility parameters:
            __InitializeVisibilityParameters();
         }

        /// <summary>
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {            
        }

        #endregion

        #region Properties:

        /// <summary>
        /// The visitor.
        /// </summary>
        public Person Visitor
        {
            // This is a clone of the element passed to the card. Every edit and every validation
            // runs against it, so a cancelled card never touches OriginalVisitor.
            get;
            set;
        }

        /// <summary>
        /// The original visitor.
        /// </summary>
        public Person OriginalVisitor
        {
            // This is the element passed in. It is overwritten through AssignEntity only after
            // validation passes, and OnCloseView compares it with Visitor to tell whether the card
            // was changed.
            get;
            set;
        }

        /// <summary>
        /// A value indicating whether this is CREATE or UPDATE mode.
        /// </summary>
        public bool IsNewVisitor
        {
            // True for a new visitor. The keys fragment is never built while this is true, and the
            // title and suffix start at the first list entry instead of the stored value.
            get;
            set;
        }

        /// <summary>
        /// Determines if the keys in possession information of the visitor tab is checked or not.
        /// </summary>
        public bool KeysTabSelected
        {
            get { return __KeysTabSelected; }
            set
            {
                __KeysTabSelected = value;
                // Selecting the keys tab changes whether the column settings command applies. The
                // view is notified under the names the command bindings use.
                Changed(LanguageStrings.ShowColumnsCommandVisible);
                Changed(LanguageStrings.ShowColumnsCommandEnabled);
            }
        }

        /// <summary>
        /// The visitor title
        /// </summary>
        public string Title
        {
            get
            {
                if (IsNewVisitor)
                    return LanguageManager[LanguageStrings.VisitorCreateTitle];

                return LanguageManager[LanguageStrings.VisitorUpdateTitle];
            }
        }

        /// <summary>
        /// The list of person titles.
        /// </summary>
        public ObservableCollection<string> PersonTitleList
        {
            get { return __PersonTitleList; }
        }

        /// <summary>
        /// The list of person suffixes.
        /// </summary>
        public ObservableCollection<string> PersonSuffixList
        {
            get { return __PersonSuffixList; }
        }

        /// <summary>
        /// The visitor title.
        /// </summary>
        public string VisitorTitle
        {
            get
            {
                return __VisitorTitle;
            }
            set
            {
                if (value != null)
                {
                    // A null value is ignored, so the title keeps its previous text. The change
                    // notice is still raised either way.
                    __VisitorTitle = value;
                }

                // Property change notices in this class are raised with LanguageStrings keys. Each
                // key must equal the bound property name, or the view does not refresh.
                Changed(LanguageStrings.PersonTitle);
            }
        }

        /// <summary>
        /// Get culture info to use for display date format (to display in MM/dd/yyyy format).
        /// Cribbed from VisitorMonitoringTileViewModel 9/19/2016.
        /// </summary>
        public CultureInfo CultureToUse
        {

            get
            {
                // Guard against property being null
                if (__CultureToUseIsNull == null) __ResetCultureInfo();

                // The culture is built on first read and then cached for the life of the view
                // model.
                return __CultureToUseIsNull;
            }
        }

        /// <summary>
        /// The visitor photo.
        /// </summary>
        public byte[] Photo
        {
            // This reads straight from Visitor, so it throws if the binding reads it before
            // DeferredConstructor has set Visitor.
            get { return this.Visitor.Photo; }
        }

        /// <summary>
        /// Retrieve visitor keys in possession.
        /// </summary>
        public FragmentKeysInPossessionList FragmentKeys
        {
            get
            {
                // The keys fragment is created lazily and only once. It exists only for an
                // existing visitor whose keys tab is selected; before that the property returns
                // null.
                if (__FragmentKeys == null)
                {
                    if (!IsNewVisitor)
                    {
                        if (KeysTabSelected == true)
                        {
                            // Visitor.ID is only meaningful for an already stored visitor, which
                            // is why create mode never gets here.
                            __FragmentKeys = new FragmentKeysInPossessionList(Visitor.ID.ToString());
                        }
                    }
                }

                return __FragmentKeys;
            }
        }

        /// <summary>
        /// The visitor first name.
        /// </summary>
        public string FirstName
        {
            get { return __FirstName; }
            set
            {
                __FirstName = value;
                Changed(LanguageStrings.PersonFirstName);
            }
        }

        /// <summary>
        /// The visitor middle name.
        /// </summary>
        public string MiddleName
        {
            get { return __MiddleName; }
            set
            {
                __MiddleName = value;
                Changed(LanguageStrings.PersonMiddleName);
            }
        }

        /// <summary>
        /// The visitor last name.
        /// </summary>
        public string LastName
        {
            get { return __LastName; }
            set
            {
                __LastName = value;
                Changed(LanguageStrings.PersonLastName);
            }
        }

        /// <summary>
        /// The visitor name suffix.
        /// </summary>
        public string Suffix
        {
            get { return __Suffix; }
            set
            {
                __Suffix = value;
                Changed(LanguageStrings.PersonSuffix);
            }
        }

        /// <summary>
        /// The visitor number.
        /// </summary>
        public string Number
        {
            get { return __Number; }
            set
            {
                __Number = value;
                Changed(LanguageStrings.PersonNumber);
            }
        }

        /// <summary>
        /// The visitor phone number.
        /// </summary>
        public string Phone
        {
            get { return __Phone; }
            set
            {
                __Phone = value;
                Changed(LanguageStrings.PersonPhone);
            }
        }

        /// <summary>
        /// The visitor fax number.
        /// </summary>
        public string WorkFax
        {
            get { return __WorkFax; }
            set
            {
                __WorkFax = value;
                Changed(LanguageStrings.PersonFax);
            }
        }

        /// <summary>
        /// The visitor email.
        /// </summary>
        public string Email
        {
            get { return __Email; }
            set
            {
                __Email = value;
                Changed(LanguageStrings.PersonEmail);
            }
        }

        /// <summary>
        /// The visitor organization.
        /// </summary>
        public string Organization
        {
            get { return __Organization; }
            set
            {
                __Organization = value;
                Changed(LanguageStrings.PersonOrganization);
            }
        }

        /// <summary>
        /// The visitor work place.
        /// </summary>
        public string WorkPlace
        {
            get { return __WorkPlace; }
            set
            {
                __WorkPlace = value;
                Changed(LanguageStrings.PersonWorkPlace);
            }
        }

        /// <summary>
        /// The visitor profession.
        /// </summary>
        public string Profession
        {
            get { return __Profession; }
            set
            {
                __Profession = value;
                Changed(LanguageStrings.PersonProfession);
            }
        }

        /// <summary>
        /// The visitor department.
        /// </summary>
        public string Department
        {
            get { return __Department; }
            set
            {
                __Department = value;
                Changed(LanguageStrings.PersonDepartment);
            }
        }

        /// <summary>
        /// The visitor office.
        /// </summary>
        public string Office
        {
            get { return __Office; }
            set
            {
                __Office = value;
                Changed(LanguageStrings.PersonOffice);
            }
        }

        /// <summary>
        /// The notes.
        /// </summary>
        public string Notes
        {
            get { return __Notes; }
            set
            {
                __Notes = value;
                Changed(LanguageStrings.PersonNotes);
            }
        }

        /// <summary>
        /// Creation date time.
        /// </summary>
        public DateTime? CreationDateTime
        {
            get { return __CreationDateTime; }
            set
            {
                __CreationDateTime = value;
                Changed(LanguageStrings.CreationDateTime);
            }
        }

        /// <summary>
        /// The visitor in date time.
        /// </summary>
        public DateTime? VisitorInDateTime
        {
            get { return __VisitorInDateTime; }
            set
            {
                __VisitorInDateTime = value;
                Changed(LanguageStrings.VisitorInDateTime);
            }
        }

        /// <summary>
        /// The visitor out date time.
        /// </summary>
        public DateTime? VisitorOutDateTime
        {
            get { return __VisitorOutDateTime; }
            set
            {
                __VisitorOutDateTime = value;
                Changed(LanguageStrings.VisitorOutDateTime);
            }
        }

        /// <summary>
        /// The visitor address.
        /// </summary>
        public string AddressStreet
        {
            get { return __AddressStreet; }
            set
            {
                __AddressStreet = value;
                Changed(LanguageStrings.AddressStreet);
            }
        }

        /// <summary>
        /// The visitor city.
        /// </summary>
        public string AddressCity
        {
            get { return __AddressCity; }
            set
            {
                __AddressCity = value;
                Changed(LanguageStrings.AddressCity);
            }
        }

        /// <summary>
        /// The visitor zipcode.
        /// </summary>
        public string AddressZipCode
        {
            get { return __AddressZipCode; }
            set
            {
                __AddressZipCode = value;
                Changed(LanguageStrings.AddressZipCode);
            }
        }

        /// <summary>
        /// The visitor state.
        /// </summary>
        public string AddressState
        {
            get { return __AddressState; }
            set
            {
                __AddressState = value;
                Changed(LanguageStrings.AddressState);
            }
        }

        /// <summary>
        /// The visitor country.
        /// </summary>
        public string AddressCountry
        {
            get { return __AddressCountry; }
            set
            {
                __AddressCountry = value;
                Changed(LanguageStrings.AddressCountry);
            }
        }

        #endregion

        #region Methods:

        /// <summary>
        /// Initialize visitor card parameters.
        /// </summary>
        private void __InitializeParameters()
        {
            // A ShowNewVisitorCardParameter selects create mode. Any other opening is treated as
            // edit and expects a ShowCardParameter to be present.
            if (ParameterManager.ExistsParameter<ShowNewVisitorCardParameter>())
            {
                var showVisitorCardParameter = ParameterManager.GetParameter<ShowNewVisitorCardParameter>();

                // Set __IsCreate is false to avoid to validate the card fields when the card is opened.
                __IsCreate = false;
                IsNewVisitor = true;

                Visitor = ((Person)showVisitorCardParameter.Element).CloneEntity();
                OriginalVisitor = (Person)showVisitorCardParameter.Element;

                // In create mode only the dates are copied into the local fields. The text fields
                // keep their empty initial values, whatever the passed element holds.
                CreationDateTime = Visitor.CreationDateTime;
                VisitorInDateTime = Visitor.VisitorInDateTime;
                VisitorOutDateTime = Visitor.VisitorOutDateTime;
            }
            else // Edit visitor
            {
                // In edit mode validation is live from the start, because the loaded data is
                // expected to be complete.
                __IsCreate = true;
                IsNewVisitor = false;

                ShowCardParameter showVisitorCardParameter = ParameterManager.GetParameter<ShowCardParameter>();

                Visitor = ((Person)showVisitorCardParameter.Element).CloneEntity();
                OriginalVisitor = (Person)showVisitorCardParameter.Element;

                FirstName = Visitor.FirstName;
                MiddleName = Visitor.MiddleName;
                LastName = Visitor.LastName;
                Number = Visitor.Number;
                Phone = Visitor.Phone;
                Email = Visitor.Email;
                WorkFax = Visitor.WorkFax;
                Organization = Visitor.Organization;
                WorkPlace = Visitor.WorkPlace;
                Profession = Visitor.Profession;
                Department = Visitor.Department;
                Office = Visitor.Office;
                Notes = Visitor.Notes;

                // Dates
                CreationDateTime = Visitor.CreationDateTime;
                VisitorInDateTime = Visitor.VisitorInDateTime;
                VisitorOutDateTime = Visitor.VisitorOutDateTime;

                // Address
                AddressStreet = Visitor.AddressStreet;
                AddressCity = Visitor.AddressCity;
                AddressZipCode = Visitor.AddressZipCode;
                AddressState = Visitor.AddressState;
                AddressCountry = Visitor.AddressCountry;

                // The ShowCardParameter is added back to the manager after it has been read.
                ParameterManager.AddParameter(showVisitorCardParameter);
            }

            // A visitor out time equal to DateTime.MinValue (0001-01-01 00:00:00) is not displayed
            if (Visitor.VisitorOutDateTime != null)
            {
                // A stored out time of DateTime.MinValue means "not yet out". It is shown as an
                // empty picker by nulling both the entity and the local field, and the save paths
                // turn null back into MinValue.
                if (Visitor.VisitorOutDateTime == DateTime.MinValue)
                {
                    Visitor.VisitorOutDateTime = null;
                    VisitorOutDateTime = null;
                }
            }

            // The keys tab starts unselected, so the keys fragment is not loaded until the user
            // opens that tab.
            KeysTabSelected = false;

            __InitializeTitleInformation();

            __InitializeSuffixInformation();
        }

        /// <summary>
        /// Initialize visitor title information
        /// </summary>
        private void __InitializeTitleInformation()
        {
            __PersonTitleList = new ObservableCollection<string>();

            // Enum.GetValues yields the PersonTitle values in ascending value order, so the list
            // order follows the enum. PersonTitle.None maps to an empty string, which gives a
            // blank choice.
            foreach (var value in Enum.GetValues(typeof(PersonTitle)))
            {
                switch ((PersonTitle)value)
                {
                    case PersonTitle.None:
                        __PersonTitleList.Add("");
                        break;

                    case PersonTitle.Dr:
                        __PersonTitleList.Add(LanguageManager[LanguageStrings.VisitorCardDoctorStatus]);
                        break;

                    case PersonTitle.Mr:
                        __PersonTitleList.Add(LanguageManager[LanguageStrings.VisitorCardMisterStatus]);
                        break;

                    case PersonTitle.Miss:
                        __PersonTitleList.Add(LanguageManager[LanguageStrings.VisitorCardMissStatus]);
                        break;

                    case PersonTitle.Mrs:
                        __PersonTitleList.Add(LanguageManager[LanguageStrings.VisitorCardMissUsStatus]);
                        break;

                    case PersonTitle.Company:
                        __PersonTitleList.Add(LanguageManager[LanguageStrings.VisitorCardCompanyStatus]);
                        break;
                }
            }

            // A new visitor starts with the first list entry. An existing visitor keeps its stored
            // title text even if that text is not one of the listed entries.
            if (IsNewVisitor)
            {
                VisitorTitle = __PersonTitleList[0];
            }
            else
            {
                VisitorTitle = Visitor.Title;
            }
        }

        /// <summary>
        /// Initialize visitor suffix information
        /// </summary>
        private void __InitializeSuffixInformation()
        {
            __PersonSuffixList = new ObservableCollection<string>();

            // Index 0 is the empty "no suffix" entry. A new visitor takes that entry below, so
            // adding a suffix means raising the bound and adding a case.
            for (int index = 0; index < 6; index++)
            {
                switch (index)
                {
                    case 0: __PersonSuffixList.Add(""); break;
                    case 1: __PersonSuffixList.Add(LanguageManager[LanguageStrings.VisitorCardJrSuffix]); break;
                    case 2: __PersonSuffixList.Add(LanguageManager[LanguageStrings.VisitorCardSrSuffix]); break;
                    case 3: __PersonSuffixList.Add(LanguageManager[LanguageStrings.VisitorCardIISuffix]); break;
                    case 4: __PersonSuffixList.Add(LanguageManager[LanguageStrings.VisitorCardIIISuffix]); break;
                    case 5: __PersonSuffixList.Add(LanguageManager[LanguageStrings.VisitorCardIVSuffix]); break;
                }
            }

            if (IsNewVisitor)
            {
                Suffix = __PersonSuffixList[0];
            }
            else
            {
                // The stored suffix is used as is, even when it matches no list entry.
                Suffix = Visitor.Suffix;
            }
        }

        /// <summary>
        /// Initialize visibility parameters for the view.
        /// </summary>
        private void __InitializeVisibilityParameters()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Get the culture info to use for date and time formatting.
        /// This was cribbed from VisitorMonitoringTileViewModel 9/19/2016.
        /// </summary>
        private void __ResetCultureInfo()
        {
            // The copy is made from the current culture's name, so it can be changed without
            // touching the thread's culture. The short time pattern is then carried over from the
            // current culture before DateAndTimeCultureInfoModifier adjusts the copy.
            __CultureToUseIsNull = new CultureInfo(CultureInfo.CurrentCulture.Name);
            __CultureToUseIsNull.DateTimeFormat.ShortTimePattern =
                CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            DateAndTimeCultureInfoModifier infoModifier = new DateAndTimeCultureInfoModifier();
            infoModifier.SetupCultureInfo(__CultureToUseIsNull);
        }

        /// <summary>
        /// Update visitor card changed properties.
        /// </summary>
        private void __UpdateVisitorCard()
        {
            // Notify the changes to bindings in XAML
            Changed(LanguageStrings.PersonTitle);
            Changed(LanguageStrings.PersonFirstName);
            Changed(LanguageStrings.PersonMiddleName);
            Changed(LanguageStrings.PersonLastName);
            Changed(LanguageStrings.PersonSuffix);
            Changed(LanguageStrings.PersonNumber);
            Changed(LanguageStrings.PersonPhone);
            Changed(LanguageStrings.PersonEmail);
            Changed(LanguageStrings.PersonFax);
            Changed(LanguageStrings.PersonOrganization);
            Changed(LanguageStrings.PersonWorkPlace);
            Changed(LanguageStrings.PersonProfession);
            Changed(LanguageStrings.PersonDepartment);
            Changed(LanguageStrings.PersonOffice);
            Changed(LanguageStrings.PersonNotes);

            // Dates
            Changed(LanguageStrings.CreationDateTime);
            Changed(LanguageStrings.VisitorInDateTime);
            Changed(LanguageStrings.VisitorOutDateTime);

            // Address
            Changed(LanguageStrings.AddressStreet);
            Changed(LanguageStrings.AddressCity);
            Changed(LanguageStrings.AddressZipCode);
            Changed(LanguageStrings.AddressState);
            Changed(LanguageStrings.AddressCountry);

            Changed(LanguageStrings.ShowColumnsCommandVisible);
        }

        /// <summary>
        /// Assigns local data members to visitor entities (these do not update database)
        /// </summary>
        private void __AssignLocalDataMembersToVisitorEntities()
        {
            // Vistor card properties:
            Visitor.Title = VisitorTitle;
            Visitor.FirstName = FirstName;
            Visitor.MiddleName = MiddleName;
            Visitor.LastName = LastName;
            Visitor.Suffix = Suffix;
            Visitor.Number = Number;
            Visitor.Phone = Phone;
            Visitor.Email = Email;
            Visitor.WorkFax = WorkFax;
            Visitor.Organization = Organization;
            Visitor.WorkPlace = WorkPlace;
            Visitor.Profession = Profession;
            Visitor.Department = Department;
            Visitor.Office = Office;
            Visitor.Notes = Notes;

            // Dates.
            Visitor.CreationDateTime = CreationDateTime;
            Visitor.VisitorInDateTime = VisitorInDateTime;
            Visitor.VisitorOutDateTime = VisitorOutDateTime;

            // Address.
            Visitor.AddressStreet = AddressStreet;
            Visitor.AddressCity = AddressCity;
            Visitor.AddressZipCode = AddressZipCode;
            Visitor.AddressState = AddressState;
            Visitor.AddressCountry = AddressCountry;
        }

        #endregion

        #region Commands:

        /// <summary>
        /// Occurs when user wants to edit visitor card.
        /// </summary>
        public ICommand UpdateVisitorCommand { get; set; }

        /// <summary>
        /// Occurs when user wants to create a new visitoe card.
        /// </summary>
        public ICommand CreateVisitorCommand { get; set; }

        /// <summary>
        /// The fragment keys list commands.
        /// </summary>
        public ICommand ListSettingsCommand { get; set; }

        /// <summary>
        /// Initialize commands.
        /// </summary>
        private void __InitializeCommands()
        {
            // Create empty close view command parameters.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);

            // The CanExecute handlers below are re-queried by WPF whenever the command state is
            // re-evaluated, and each one rebuilds and validates the clone. They should therefore
            // stay free of side effects beyond Visitor.
            UpdateVisitorCommand = new RelayCommand(__OnUpdateVisitorCommandExecute, __CanUpdateVisitorCommandExecute);
            CreateVisitorCommand = new RelayCommand(__OnCreateVisitorCommandExecute, __CanCreateVisitorCommandExecute);
            ListSettingsCommand = new RelayCommand(__OnListSettingsCommand);

            // On Close:
            CloseViewCommand = new RelayCommand(OnCloseView);
        }

        /// <summary>
        /// Occurs when close view is executed.
        /// </summary>
        /// <param name="data">The object to close.</param>
        public void OnCloseView(object data)
        {
            // The clone is synced from the screen first, so edits still held only in local fields
            // count as changes.
            __AssignLocalDataMembersToVisitorEntities();

            __UpdateVisitorCard();

            // CloseViewCommandParams gets true when the clone differs from the original and false
            // when nothing changed. That lets the close command tell an edited card from an
            // untouched one.
            if (!Person.Compare(OriginalVisitor, Visitor))
            {
                // Create close view command parameters.
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);

                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
            else
            {
                // Create close view command parameters.
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);

                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
        }

        /// <summary>
        /// Gets value indicating whether the update visitor card command can be executed
        /// </summary>
        /// <param name="parameter">The validesed parameter</param>
        /// <returns>true if can be executed</returns>
        private bool __CanUpdateVisitorCommandExecute(object parameter)
        {
            // In create mode the update button is always enabled. Only edit mode gates it on a
            // valid card.
            if (IsNewVisitor == true)
                return true;

            // Assign local data members values to entity.
            __AssignLocalDataMembersToVisitorEntities();

            // Update the valuse of the IsChanged properties
            __UpdateVisitorCard();

            // Create visitor card validator
            VisitorValidator visitorValidator = new VisitorValidator();

            // Validate all data members if the update visitor card (IsCreate is false)
            CustomValidationResult validationResult = visitorValidator.ValidateCard(Visitor, ElvoTor.Types.UI.InformationCardMode.Edit, false);

            // Returns true if the visitor card is valid.
            return validationResult.Validated;
        }

        /// <summary>
        /// Occurs when user wants to show settings for visitor's name card
        /// </summary>
        /// <param name="parameter">command parameter</param>
        private void __OnListSettingsCommand(object parameter)
        {
            // FragmentKeys is only built once the keys tab has been selected, so the cast is
            // reached only under that condition.
            if (KeysTabSelected)
            {
                ((ViewModelFragmentKeysInPossessionList)FragmentKeys.DataContext).ShowSelectColumnsViewCommand.Execute(null);
            }
        }

        /// <summary>
        /// Occurs when user wants to update visitor card.
        /// </summary>
        /// <param name="parameter">Commnad parameter</param>
        private void __OnUpdateVisitorCommandExecute(object parameter)
        {
            // Force dialog to lose focus to save any 'in flight' work that we have
            ForceToSaveFocusedElement();

            // Assign local data members values to entity.
            __AssignLocalDataMembersToVisitorEntities();

            // Update the valuse of the IsChanged properties
            __UpdateVisitorCard();

            // Create visitor validator.
            VisitorValidator visitorValidator = new VisitorValidator();

            // Validate visitor card.
            CustomValidationResult validationResult = visitorValidator.ValidateCard(Visitor, ElvoTor.Types.UI.InformationCardMode.Edit, false);
            // On a validation failure the card stays open and nothing is written to
            // OriginalVisitor.
            if (!validationResult.Validated)
            {
                MessageDialogManager.ShowError(validationResult.ValidationErrorMessage);
                return;
            }

            // A visitor out time equal to DateTime.MinValue (0001-01-01 00:00:00) is not displayed
            if (Visitor.VisitorOutDateTime == null)
            {
                // An empty out time is stored as DateTime.MinValue. This is the reverse of the
                // nulling done when the card opens.
                Visitor.VisitorOutDateTime = DateTime.MinValue;
            }

            // The validated clone is copied into the original instance, so other holders of that
            // reference see the new values, and that instance is what gets sent for update.
            OriginalVisitor.AssignEntity(Visitor);

            new UpdateVisitorCommand().Execute(OriginalVisitor);

            // Close view after saving.
            ViewManager.CloseView(ViewID);
        }

        /// <summary>
        /// Gets value indicating whether the create visitor card command can be executed
        /// </summary>
        /// <param name="parameter">The validesed parameter</param>
        /// <returns>true if can be executed</returns>
        private bool __CanCreateVisitorCommandExecute(object parameter)
        {
            // If we are updating then use normal validation.
            if (__IsCreate == false)
            {
                // This is true until the first create attempt, so the create button stays enabled
                // on a fresh card and the user can press it to reveal the validation errors.
                return true;
            }

            // Assign local data members values to entity.
            __AssignLocalDataMembersToVisitorEntities();

            // Update the valuse of the IsChanged properties
            __UpdateVisitorCard();

            // Create visitor card validator
            var visitorValidator = new VisitorValidator();

            // Validate all data members if is new key (IsCreate is false)
            CustomValidationResult validationResults = visitorValidator.ValidateCard(Visitor, ElvoTor.Types.UI.InformationCardMode.Create, false);

            // Returns true if the visitor card is valid.
            return validationResults.Validated;
        }

        /// <summary>
        /// Occurs when user wants to create a new visitor card.
        /// </summary>
        /// <param name="parameter">Commnad parameter</param>
        private void __OnCreateVisitorCommandExecute(object parameter)
        {
            // Setting the flag here switches on field validation for the rest of the card's life,
            // including when this attempt fails.
            __IsCreate = true;

            // Force dialog to lose focus to save any 'in flight' work that we have
            ForceToSaveFocusedElement();

            // Assign local data members values to entity.
            __AssignLocalDataMembersToVisitorEntities();

            // Update the valuse of the IsChanged properties
            __UpdateVisitorCard();

            // Create visitor validator.
            VisitorValidator visitorValidator = new VisitorValidator();

            // Validate visitor card.
            CustomValidationResult validationResult = visitorValidator.ValidateCard(Visitor, ElvoTor.Types.UI.InformationCardMode.Create, false);
            if (!validationResult.Validated)
            {
                MessageDialogManager.ShowError(validationResult.ValidationErrorMessage);
                return;
            }

            // A visitor out time equal to DateTime.MinValue (0001-01-01 00:00:00) is not displayed
            if (Visitor.VisitorOutDateTime == null)
            {
                // An empty out time is stored as DateTime.MinValue, the same as in the update
                // path.
                Visitor.VisitorOutDateTime = DateTime.MinValue;
            }

            OriginalVisitor.AssignEntity(Visitor);

            // The visitor actions service is resolved at call time rather than held by the view
            // model.
            IVisitorActions visitorActions = ServiceLocator.Current.GetService<IVisitorActions>();
            visitorActions.CreateVisitor(OriginalVisitor);

            // Close view after saving.
            ViewManager.CloseView(ViewID);
        }

        #endregion

        #region IDataErrorInfo:

        /// <summary>
        /// Get validation result
        /// </summary>
        /// <param name="columnName">column name</param>
        /// <returns>custom validation result</returns>
        public CustomValidationResult Validate(string columnName)
        {
            // If we are doing create or update, then use the special isCreate validation. Otherwise if we are just
            // displaying the object (using the same card for display as create/edit), then don't do any validation.
            if (!__IsCreate)
                return new CustomValidationResult();

            // Update the visitor entity.
            __AssignLocalDataMembersToVisitorEntities();

            // Validation runs against the whole freshly synced entity. The column name selects
            // which field's message is returned.
            return Visitor.ValidatePerson(columnName);
        }

        #region IDataErrorInfo indexer

        /// <summary>
        /// Read-only property.
        /// Gets the error message for the property with the given name.
        /// IDataErrorInfo
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                CustomValidationResult validationResults = Validate(columnName);

                if (!validationResults.Validated)
                {
                    return validationResults.ValidationErrorMessage;
                }

                // WPF's IDataErrorInfo contract reads null as "no error" for the column.
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gets the error message for this object.
        /// </summary>
        public string Error
        {
            // Object-level errors are never reported; all validation is per column through the
            // indexer.
            get { return null; }
        }

        #endregion
    }
}
