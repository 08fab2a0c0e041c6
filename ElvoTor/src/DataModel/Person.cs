/*
 * Holds one person record, employee or visitor, as an entity whose property setters pass every
 * real change to the base class's Changed method. Username, User, KeyMarking and FullName are
 * computed when read. The user lookup is cached in _user and dropped whenever IDUser changes,
 * while KeyMarking asks the key services again on every read. CloneEntity, AssignEntity and
 * Compare each walk the stored properties one by one, so a new field has to be added to each of
 * them by hand. Validate checks one property at a time, picking employee or visitor rules by Type,
 * and checks a new person's number for duplicates through the persons service.
 */
using ElvoTor.Context;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Utils.DateAndTimes;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LazyFinders;
using ElvoTor.Utils.Persons;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Services.Interfaces;
using System;

namespace ElvoTor.DataModel {
    /// <summary>
    /// The person entity, keyed by an int ID inside a system; IDSystem and ID come from the base
    /// class and are used by the user lookup, the key queries and the duplicate-number check.
    /// </summary>
    public class Person : SystemIndexedEntity<int> {
        /// <summary>
        /// Type picks the rule set in Validate: PersonType.Employee gets EmployeeValidator, and
        /// every other value gets VisitorValidator, except for the visitor in/out checks, which
        /// need Type to be exactly PersonType.Visitor.
        /// </summary>
        private PersonType _type;
        /// <summary>
        /// String fields start as empty strings rather than null, so a freshly built person
        /// compares and validates with "" in every text property.
        /// </summary>
        private string _title = "";
        private string _firstName = "";
        private string _middleName = "";
        private string _lastName = "";
        private string _suffix = "";
        private string _number = "";
        private PersonStatus _status;
        private string _phone = "";
        private string _email = "";
        private string _workFax = "";
        private string _organization = "";
        private string _workPlace = "";
        private string _profession = "";
        private string _department = "";
        private string _office = "";
        private string _notes = "";
        /// <summary>
        /// The four nullable dates start as DateTime.MinValue, not null, so a new person already
        /// has a value in each; null only appears when a caller assigns it, and the setters treat
        /// null and MinValue as different values.
        /// </summary>
        private DateTime? _creationDateTime = DateTime.MinValue;
        private DateTime? _employeeValidDateTime = DateTime.MinValue;
        private DateTime? _visitorInDateTime = DateTime.MinValue;
        private DateTime? _visitorOutDateTime = DateTime.MinValue;
        private string _addressStreet = "";
        private string _addressCity = "";
        private string _addressZipCode = "";
        private string _addressState = "";
        private string _addressCountry = "";
        /// <summary>
        /// An IDUser of 0 means no linked user: Username returns "" and User skips the lookup,
        /// while IsUser only reports true for values above 0.
        /// </summary>
        private int _IDUser;
        /// <summary>
        /// Lazily filled cache of the linked user, written by the Username and User getters and
        /// reset to null by the IDUser setter; it is never copied by CloneEntity or AssignEntity.
        /// </summary>
        private User _user;
        /// <summary>
        /// Starts as an empty array rather than null, so readers of a new person's Photo get a
        /// zero-length array.
        /// </summary>
        private Byte[] _photo = new Byte[0];

        #region Constructor
        /// <summary>
        /// Leaves every field at its initializer; callers such as CloneEntity fill the values
        /// afterwards through the property setters.
        /// </summary>
        public Person() { }
        #endregion

        #region Properties

        public PersonType Type {
            get { return _type; }
            set {
                // Returns early when the type is unchanged.
                if (_type == value) { return; }

                _type = value;
            }
        }
        public string Title {
            get { return _title; }
            set {
                // Each setter in this class returns early on an equal value, so Changed is only
                // called for a real change; strings compare by content, so assigning an equal but
                // separate string is ignored.
                if (_title == value) { return; }

                _title = value;
                Changed(nameof(Title));
            }
        }
        public string FirstName {
            get { return _firstName; }
            set {
                if (_firstName == value) { return; }

                _firstName = value;
                Changed(nameof(FirstName));
            }
        }
        public string MiddleName {
            get { return _middleName; }
            set {
                if (_middleName == value) { return; }

                _middleName = value;
                Changed(nameof(MiddleName));
            }
        }
        public string LastName {
            get { return _lastName; }
            set {
                if (_lastName == value) { return; }

                _lastName = value;
                Changed(nameof(LastName));
            }
        }
        public string Suffix {
            get { return _suffix; }
            set {
                if (_suffix == value) { return; }

                _suffix = value;
                Changed(nameof(Suffix));
            }
        }
        public string Number {
            get { return _number; }
            set {
                if (_number == value) { return; }

                _number = value;
                Changed(nameof(Number));
            }
        }
        /// <summary>
        /// Status is stored and copied but has no case in Validate, so validating it by name always
        /// ends at the default result.
        /// </summary>
        public PersonStatus Status {
            get { return _status; }
            set {
                if (_status == value) { return; }

                _status = value;
                Changed(nameof(Status));
            }
        }
        public string Phone {
            get { return _phone; }
            set {
                if (_phone == value) { return; }

                _phone = value;
                Changed(nameof(Phone));
            }
        }
        public string Email {
            get { return _email; }
            set {
                if (_email == value) { return; }

                _email = value;
                Changed(nameof(Email));
            }
        }
        public string WorkFax {
            get { return _workFax; }
            set {
                if (_workFax == value) { return; }

                _workFax = value;
                Changed(nameof(WorkFax));
            }
        }
        public string Organization {
            get { return _organization; }
            set {
                if (_organization == value) { return; }

                _organization = value;
                Changed(nameof(Organization));
            }
        }
        public string WorkPlace {
            get { return _workPlace; }
            set {
                if (_workPlace == value) { return; }

                _workPlace = value;
                Changed(nameof(WorkPlace));
            }
        }
        public string Profession {
            get { return _profession; }
            set {
                if (_profession == value) { return; }

                _profession = value;
                Changed(nameof(Profession));
            }
        }
        public string Department {
            get { return _department; }
            set {
                if (_department == value) { return; }

                _department = value;
                Changed(nameof(Department));
            }
        }
        public string Office {
            get { return _office; }
            set {
                if (_office == value) { return; }

                _office = value;
                Changed(nameof(Office));
            }
        }
        public string Notes {
            get { return _notes; }
            set {
                if (_notes == value) { return; }

                _notes = value;
                Changed(nameof(Notes));
            }
        }
        /// <summary>
        /// Photo holds the raw image bytes; the same array instance is handed out by the getter and
        /// stored by the setter.
        /// </summary>
        public byte[] Photo {
            get { return _photo; }
            set {
                // Arrays compare by reference here: a new array with identical bytes still counts
                // as a change, while editing the current array in place calls nothing.
                if (_photo == value) { return; }

                _photo = value;
                Changed(nameof(Photo));
            }
        }

        public DateTime? CreationDateTime {
            get { return _creationDateTime; }
            set {
                // Nullable comparison: two nulls are equal, and null against a value, including
                // DateTime.MinValue, is a change.
                if (_creationDateTime == value) { return; }

                _creationDateTime = value;
                Changed(nameof(CreationDateTime));
            }
        }

        public DateTime? EmployeeValidDateTime {
            get { return _employeeValidDateTime; }
            set {
                if (_employeeValidDateTime == value) { return; }

                _employeeValidDateTime = value;
                Changed(nameof(EmployeeValidDateTime));
            }
        }

        /// <summary>
        /// Linking to a different user invalidates everything derived from the old link, so this
        /// setter does more than store the value.
        /// </summary>
        public int IDUser {
            get { return _IDUser; }
            set {
                if (_IDUser == value) { return; }

                _IDUser = value;
                // Drops the cached user so the next read of Username or User looks up the new id
                // instead of returning the previous user.
                _user = null;
                Changed(nameof(IDUser));
                // Username and User are computed from IDUser, so their change is reported here as
                // well; they have no setters of their own.
                Changed(nameof(Username));
                Changed(nameof(User));
            }
        }

        public DateTime? VisitorInDateTime {
            get { return _visitorInDateTime; }
            set {
                if (_visitorInDateTime == value) { return; }

                _visitorInDateTime = value;
                Changed(nameof(VisitorInDateTime));
            }
        }

        public DateTime? VisitorOutDateTime {
            get { return _visitorOutDateTime; }
            set {
                if (_visitorOutDateTime == value) { return; }

                _visitorOutDateTime = value;
                Changed(nameof(VisitorOutDateTime));
            }
        }

        public string AddressStreet {
            get { return _addressStreet; }
            set {
                if (_addressStreet == value) { return; }

                _addressStreet = value;
                Changed(nameof(AddressStreet));
            }
        }

        public string AddressCity {
            get { return _addressCity; }
            set {
                if (_addressCity == value) { return; }

                _addressCity = value;
                Changed(nameof(AddressCity));
            }
        }

        public string AddressZipCode {
            get { return _addressZipCode; }
            set {
                if (_addressZipCode == value) { return; }

                _addressZipCode = value;
                Changed(nameof(AddressZipCode));
            }
        }

        public string AddressState {
            get { return _addressState; }
            set {
                if (_addressState == value) { return; }

                _addressState = value;
                Changed(nameof(AddressState));
            }
        }

        public string AddressCountry {
            get { return _addressCountry; }
            set {
                if (_addressCountry == value) { return; }

                _addressCountry = value;
                Changed(nameof(AddressCountry));
            }
        }

        public string Username {
            get {
                // No linked user means an empty name without touching the lookup.
                if (_IDUser == 0) { return ""; }

                if (_user == null) {
                    // Looks the user up by this person's system and user id; if nothing is found
                    // _user stays null, so every later read repeats the lookup.
                    _user = new UserLazyFinder().Get(this.IDSystem, this.IDUser);
                }

                if (_user == null) {
                    return "";
                }

                // Reached only when the lookup returned a user, so Name is read from a non-null
                // object.
                return _user.Name;
            }
        }

        public bool IsUser {
            get {
                // Only positive ids count as linked; 0 and negative values give false.
                return _IDUser > 0;
            }
        }

        public User User {
            get {
                // With IDUser 0 this returns the cache as it stands, which is null, because
                // lookups only run for nonzero ids and the setter clears the cache whenever the id
                // changes.
                if (_IDUser == 0) { return _user; }

                if (_user == null) {
                    // Same lazy lookup as Username, sharing the _user cache, so reading either
                    // property fills it for the other.
                    _user = new UserLazyFinder().Get(this.IDSystem, this.IDUser);
                }

                return _user;
            }
        }

        public string KeyMarking {
            get {
                // Nothing is cached: each read queries both key services for the keys this person
                // holds in this system, using IDSystem and ID.
                var electronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysInPossessionBySystem(this.IDSystem, this.ID);
                var mechanicalKeys = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysInPossessionBySystem(this.IDSystem, this.ID);
                // Example: one electronic and one mechanical key give a total of 2, so the
                // localized "Txt_Many" text is shown instead of either marking.
                if (electronicKeys.Count + mechanicalKeys.Count > 1) {
                    return ServiceLocator.Current.GetService<ILanguageManager>()["Txt_Many"];
                } else if (electronicKeys.Count > 0) {
                    return electronicKeys[0].Marking;
                } else if (mechanicalKeys.Count > 0) {
                    return mechanicalKeys[0].Marking;
                }
                // No keys at all gives an empty string.
                return "";
            }
            // The assigned value is discarded; assigning anything only calls Changed, which lets
            // callers announce that the computed marking should be read again after keys change
            // hands.
            set => Changed(nameof(KeyMarking));
        }

        public string FullName {
            get {
                // The complete name is built by PersonUtils from this person's name parts, and is
                // computed again on every read.
                var personUtils = new PersonUtils();
                return personUtils.GetPersonCompleteName(this);
            }
        }
        #endregion

        #region Entity operations
        public Person CloneEntity() {
            // Builds the copy through the property setters, so the new object calls Changed for
            // each value that differs from its defaults. The Photo array is shared rather than
            // duplicated, and the user cache is not carried over, so the clone looks its user up
            // again on first read.
            var personClone = new Person {
                IDSystem = this.IDSystem,
                ID = this.ID,
                Type = this.Type,
                Title = this.Title,
                FirstName = this.FirstName,
                MiddleName = this.MiddleName,
                LastName = this.LastName,
                Suffix = this.Suffix,
                Number = this.Number,
                Status = this.Status,
                Phone = this.Phone,
                Email = this.Email,
                WorkFax = this.WorkFax,
                Organization = this.Organization,
                WorkPlace = this.WorkPlace,
                Profession = this.Profession,
                Department = this.Department,
                Office = this.Office,
                Notes = this.Notes,
                CreationDateTime = this.CreationDateTime,
                EmployeeValidDateTime = this.EmployeeValidDateTime,
                VisitorInDateTime = this.VisitorInDateTime,
                VisitorOutDateTime = this.VisitorOutDateTime,
                AddressStreet = this.AddressStreet,
                AddressCity = this.AddressCity,
                AddressZipCode = this.AddressZipCode,
                AddressState = this.AddressState,
                AddressCountry = this.AddressCountry,
                IDUser = this.IDUser,
                Photo = this.Photo,
            };

            return personClone;
        }

        /// <summary>
        /// Overwrites this person with another's values through the setters, so only properties
        /// that actually differ call Changed; a null argument throws on the first line.
        /// </summary>
        public void AssignEntity(Person person) {
            // IDSystem and ID come first, before the remaining fields, matching the order used by
            // CloneEntity.
            this.IDSystem = person.IDSystem;
            this.ID = person.ID;
            this.Type = person.Type;
            this.Title = person.Title;
            this.FirstName = person.FirstName;
            this.MiddleName = person.MiddleName;
            this.LastName = person.LastName;
            this.Suffix = person.Suffix;
            this.Number = person.Number;
            this.Status = person.Status;
            this.Phone = person.Phone;
            this.Email = person.Email;
            this.WorkFax = person.WorkFax;
            this.Organization = person.Organization;
            this.WorkPlace = person.WorkPlace;
            this.Profession = person.Profession;
            this.Department = person.Department;
            this.Office = person.Office;
            this.Notes = person.Notes;
            this.CreationDateTime = person.CreationDateTime;
            this.EmployeeValidDateTime = person.EmployeeValidDateTime;
            this.VisitorInDateTime = person.VisitorInDateTime;
            this.VisitorOutDateTime = person.VisitorOutDateTime;
            this.AddressStreet = person.AddressStreet;
            this.AddressCity = person.AddressCity;
            this.AddressZipCode = person.AddressZipCode;
            this.AddressState = person.AddressState;
            this.AddressCountry = person.AddressCountry;
            // Going through the IDUser setter clears this person's cached user whenever the id
            // differs, keeping Username and User consistent with the new id.
            this.IDUser = person.IDUser;
            // After this both persons hold the same byte array, so editing the bytes of one
            // changes the photo of the other.
            this.Photo = person.Photo;
        }

        /// <summary>
        /// Returns true only when every listed property matches, stopping at the first mismatch;
        /// both arguments must be non-null, since a null one throws on the first property read.
        /// </summary>
        public static bool Compare(Person person1, Person person2) {
            // A fresh helper is created per call; it is used for the four date comparisons only.
            DateAndTimeUtils dateAndTimeUtils = new DateAndTimeUtils();

            // System and id are checked first, so persons from different systems or with different
            // ids never match, whatever their other data.
            if (person1.IDSystem != person2.IDSystem) { return false; }
            if (person1.ID != person2.ID) { return false; }
            if (person1.Type != person2.Type) { return false; }
            // String properties compare by content with the string equality operator, so "" and
            // null are different.
            if (person1.Title != person2.Title) { return false; }
            if (person1.FirstName != person2.FirstName) { return false; }
            if (person1.MiddleName != person2.MiddleName) { return false; }
            if (person1.LastName != person2.LastName) { return false; }
            if (person1.Suffix != person2.Suffix) { return false; }
            if (person1.Number != person2.Number) { return false; }
            if (person1.Status != person2.Status) { return false; }
            if (person1.Phone != person2.Phone) { return false; }
            if (person1.Email != person2.Email) { return false; }
            if (person1.WorkFax != person2.WorkFax) { return false; }
            if (person1.Organization != person2.Organization) { return false; }
            if (person1.WorkPlace != person2.WorkPlace) { return false; }
            if (person1.Profession != person2.Profession) { return false; }
            if (person1.Department != person2.Department) { return false; }
            if (person1.Office != person2.Office) { return false; }
            if (person1.Notes != person2.Notes) { return false; }
            // The dates go through DateAndTimeUtils.Compare with its flag set to true instead of
            // the equality operator; whenever it reports false the persons do not match.
            if (dateAndTimeUtils.Compare(person1.CreationDateTime, person2.CreationDateTime, true) == false) { return false; }
            if (dateAndTimeUtils.Compare(person1.EmployeeValidDateTime, person2.EmployeeValidDateTime, true) == false) { return false; }
            if (dateAndTimeUtils.Compare(person1.VisitorInDateTime, person2.VisitorInDateTime, true) == false) { return false; }
            if (dateAndTimeUtils.Compare(person1.VisitorOutDateTime, person2.VisitorOutDateTime, true) == false) { return false; }
            if (person1.AddressStreet != person2.AddressStreet) { return false; }
            if (person1.AddressCity != person2.AddressCity) { return false; }
            if (person1.AddressZipCode != person2.AddressZipCode) { return false; }
            if (person1.AddressState != person2.AddressState) { return false; }
            if (person1.AddressCountry != person2.AddressCountry) { return false; }
            // The linked user is compared by id only; the cached User objects play no part.
            if (person1.IDUser != person2.IDUser) { return false; }
            return true;
        }
        #endregion

        #region IDataErrorInfo
        /// <summary>
        /// Public entry point that lets callers run the protected per-property validation for one
        /// property name.
        /// </summary>
        public CustomValidationResult ValidatePerson(string columnName) {
            return Validate(columnName);
        }

        /// <summary>
        /// Dispatches on the property name, in the form produced by nameof, and returns the
        /// validator's result for that property; a name with no case, such as Type, Status, Photo
        /// or IDUser, falls through to the default result at the end.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName) {
            switch (columnName) {
                #region Title
                // Employees use EmployeeValidator; any other type, not only Visitor, uses
                // VisitorValidator. Most cases below repeat this pattern with the matching
                // property.
                case nameof(Title):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateTitle(this.Title);
                    } else {
                        return new VisitorValidator().ValidateTitle(this.Title);
                    }
                #endregion
                #region FirstName
                case nameof(FirstName):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateFirstName(this.FirstName);
                    } else {
                        return new VisitorValidator().ValidateFirstName(this.FirstName);
                    }
                #endregion
                #region MiddleName
                case nameof(MiddleName):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateMiddleName(this.MiddleName);
                    } else {
                        return new VisitorValidator().ValidateMiddleName(this.MiddleName);
                    }
                #endregion
                #region LastName
                case nameof(LastName):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateLastName(this.LastName);
                    } else {
                        return new VisitorValidator().ValidateLastName(this.LastName);
                    }
                #endregion
                #region Suffix
                case nameof(Suffix):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateSuffix(this.Suffix);
                    } else {
                        return new VisitorValidator().ValidateSuffix(this.Suffix);
                    }
                #endregion
                #region Number
                // Number is the one case with its own duplicate check. An existing person is
                // handed to the validator together with its ID; a new person is checked here
                // against the persons service.
                case nameof(Number):
                    if (this.Type == PersonType.Employee) {
                        // A nonzero ID means the record already exists, so the employee validator
                        // receives the ID along with the number.
                        if (this.ID != 0) {// If the person already exists
                            return new EmployeeValidator().ValidateNumber(this.Number, this.ID);
                        } else if (ProgramContext.Current.System.CurrentSystem != null
                            && ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, this.Number, this.ID)) {
                            // New employee whose number already exists in the current system: the
                            // result carries the localized duplicate-number message. When no
                            // system is selected the check is skipped and execution reaches the
                            // default result below.
                            return new CustomValidationResult(ServiceLocator.Current.GetService<ILanguageManager>()["DataValidator_PersonNumberExistsDuplicated"]);
                        }
                    } else {
                        // Visitors follow the same two paths as employees, with VisitorValidator
                        // for existing records.
                        if (this.ID != 0) {  // If the person already exists
                            return new VisitorValidator().ValidateNumber(this.Number, this.ID);
                        } else {
                            if (ProgramContext.Current.System.CurrentSystem != null
                                && ServiceLocator.Current.GetService<IPersonsService>().ExistsPersonNumber(ProgramContext.Current.System.CurrentSystem.ID, this.Number, this.ID)) {
                                // Same duplicate message as for employees; the lookup uses the
                                // current system's ID, not this person's IDSystem.
                                return new CustomValidationResult(ServiceLocator.Current.GetService<ILanguageManager>()["DataValidator_PersonNumberExistsDuplicated"]);
                            }
                        }
                    }
                    // Reached for a new person whose number was not found, or when no current
                    // system is set.
                    return new CustomValidationResult();
                #endregion
                #region CreationDateTime
                // The creation date is checked together with the dates it relates to: the validity
                // date for employees, and the in and out dates for visitors.
                case nameof(CreationDateTime):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateCreationDateTime(this.CreationDateTime, this.EmployeeValidDateTime);
                    } else {
                        return new VisitorValidator().ValidateCreationDateTime(this.CreationDateTime, this.VisitorInDateTime, this.VisitorOutDateTime);
                    }
                #endregion
                #region EmployeeValidDateTime
                // The validity date only has rules for employees; for any other type the default
                // result is returned without checking.
                case nameof(EmployeeValidDateTime):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateEmployeeValidDateTime(this.CreationDateTime, this.EmployeeValidDateTime);
                    } else {
                        return new CustomValidationResult();
                    }
                #endregion
                #region AddressStreet
                // The address, contact and job fields below each take the same two-way split by
                // Type, passing only the single property value.
                case nameof(AddressStreet):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateAddressStreet(this.AddressStreet);
                    } else {
                        return new VisitorValidator().ValidateAddressStreet(this.AddressStreet);
                    }
                #endregion
                #region AddressCity
                case nameof(AddressCity):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateAddressCity(this.AddressCity);
                    } else {
                        return new VisitorValidator().ValidateAddressCity(this.AddressCity);
                    }
                #endregion
                #region AddressZipCode
                case nameof(AddressZipCode):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateAddressZipCode(this.AddressZipCode);
                    } else {
                        return new VisitorValidator().ValidateAddressZipCode(this.AddressZipCode);
                    }
                #endregion
                #region AddressState
                case nameof(AddressState):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateAddressState(this.AddressState);
                    } else {
                        return new VisitorValidator().ValidateAddressState(this.AddressState);
                    }
                #endregion
                #region AddressCountry
                case nameof(AddressCountry):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateAddressCountry(this.AddressCountry);
                    } else {
                        return new VisitorValidator().ValidateAddressCountry(this.AddressCountry);
                    }
                #endregion
                #region Phone
                case nameof(Phone):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidatePhone(this.Phone);
                    } else {
                        return new VisitorValidator().ValidatePhone(this.Phone);
                    }
                #endregion
                #region WorkFax
                case nameof(WorkFax):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateWorkFax(this.WorkFax);
                    } else {
                        return new VisitorValidator().ValidateWorkFax(this.WorkFax);
                    }
                #endregion
                #region Email
                case nameof(Email):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateEmail(this.Email);
                    } else {
                        return new VisitorValidator().ValidateEmail(this.Email);
                    }
                #endregion
                #region Organization
                case nameof(Organization):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateOrganization(this.Organization);
                    } else {
                        return new VisitorValidator().ValidateOrganization(this.Organization);
                    }
                #endregion
                #region WorkPlace
                case nameof(WorkPlace):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateWorkPlace(this.WorkPlace);
                    } else {
                        return new VisitorValidator().ValidateWorkPlace(this.WorkPlace);
                    }
                #endregion
                #region Profession
                case nameof(Profession):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateProfession(this.Profession);
                    } else {
                        return new VisitorValidator().ValidateProfession(this.Profession);
                    }
                #endregion
                #region Department
                case nameof(Department):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateDepartment(this.Department);
                    } else {
                        return new VisitorValidator().ValidateDepartment(this.Department);
                    }
                #endregion
                #region Office
                case nameof(Office):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateOffice(this.Office);
                    } else {
                        return new VisitorValidator().ValidateOffice(this.Office);
                    }
                #endregion
                #region Notes
                case nameof(Notes):
                    if (this.Type == PersonType.Employee) {
                        return new EmployeeValidator().ValidateNotes(this.Notes);
                    } else {
                        return new VisitorValidator().ValidateNotes(this.Notes);
                    }
                #endregion
                #region VisitorInDateTime
                // Visitor in/out times are only checked when Type is exactly Visitor, and each is
                // checked against the creation date and the other time.
                case nameof(VisitorInDateTime):
                    if (this.Type == PersonType.Visitor) {
                        return new VisitorValidator().ValidateVisitorInDateTime(this.CreationDateTime, this.VisitorInDateTime, this.VisitorOutDateTime);
                    }
                    // Employees, and any type other than Visitor, get the default result for this
                    // property.
                    return new CustomValidationResult();
                #endregion
                #region VisitorOutDateTime
                // Checked with the same three dates as VisitorInDateTime, so a change to either
                // time can change the result for both.
                case nameof(VisitorOutDateTime):
                    if (this.Type == PersonType.Visitor) {
                        return new VisitorValidator().ValidateVisitorOutDateTime(this.CreationDateTime, this.VisitorInDateTime, this.VisitorOutDateTime); ;
                    }
                    // Non-visitors get the default result here as well.
                    return new CustomValidationResult();
                    #endregion
            }

            // Fallback for property names without a case, returning a default-constructed result.
            return new CustomValidationResult();
        }
        #endregion
    }
}
