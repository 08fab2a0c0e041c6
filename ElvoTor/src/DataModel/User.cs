using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.User;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// A program user of one system: name, role, status, language, the employee it belongs to and
    /// the C-Key assigned to it. Setters raise Changed only on a real change.
    /// </summary>
    public class User : SystemIndexedEntity<int>
    {
        private string _name = "";
        private UserRole _role;
        private UserStatus _status;
        private int _idEmployee;
        private Person _employee;
        private string _notes = "";
        private string _language = "";
        private int _idCKey;
        private CKey _cKey;

        public string Name
        {
            get => _name;
            set { if (_name == value) return; _name = value; Changed(nameof(Name)); }
        }

        public UserRole Role
        {
            get => _role;
            set { if (_role == value) return; _role = value; Changed(nameof(Role)); }
        }

        public UserStatus Status
        {
            get => _status;
            set { if (_status == value) return; _status = value; Changed(nameof(Status)); Changed(nameof(LoginAllowed)); }
        }

        /// <summary>
        /// Only an active user may log in.
        /// </summary>
        public bool LoginAllowed => Status == UserStatus.Active;

        public int IDEmployee
        {
            get => _idEmployee;
            set { if (_idEmployee == value) return; _idEmployee = value; _employee = null; Changed(nameof(IDEmployee)); }
        }

        /// <summary>
        /// Loaded on first read from IDSystem and IDEmployee; null when IDEmployee is 0.
        /// </summary>
        public Person Employee
        {
            get
            {
                if (IDEmployee == 0) return null;
                if (_employee == null) _employee = new EmployeeLazyFinder().Get(IDSystem, IDEmployee);
                return _employee;
            }
        }

        public string Notes
        {
            get => _notes;
            set { if (_notes == value) return; _notes = value; Changed(nameof(Notes)); }
        }

        public string Language
        {
            get => _language;
            set { if (_language == value) return; _language = value; Changed(nameof(Language)); }
        }

        public int IDCKey
        {
            get => _idCKey;
            set { if (_idCKey == value) return; _idCKey = value; _cKey = null; Changed(nameof(IDCKey)); }
        }

        /// <summary>
        /// Loaded on first read from IDSystem and IDCKey; null when IDCKey is 0.
        /// </summary>
        public CKey CKey
        {
            get
            {
                if (IDCKey == 0) return null;
                if (_cKey == null) _cKey = new CKeyLazyFinder().Get(IDSystem, IDCKey);
                return _cKey;
            }
        }

        public User CloneEntity()
        {
            return new User
            {
                IDSystem = IDSystem,
                ID = ID,
                Name = Name,
                Role = Role,
                Status = Status,
                IDEmployee = IDEmployee,
                Notes = Notes,
                Language = Language,
                IDCKey = IDCKey
            };
        }

        public void AssignEntity(User user)
        {
            IDSystem = user.IDSystem;
            ID = user.ID;
            Name = user.Name;
            Role = user.Role;
            Status = user.Status;
            IDEmployee = user.IDEmployee;
            Notes = user.Notes;
            Language = user.Language;
            IDCKey = user.IDCKey;
        }

        /// <summary>
        /// Both arguments must be non-null.
        /// </summary>
        public static bool Compare(User user1, User user2)
        {
            if (user1.IDSystem != user2.IDSystem) return false;
            if (user1.ID != user2.ID) return false;
            if (user1.Name != user2.Name) return false;
            if (user1.Role != user2.Role) return false;
            if (user1.Status != user2.Status) return false;
            if (user1.IDEmployee != user2.IDEmployee) return false;
            if (user1.Notes != user2.Notes) return false;
            if (user1.Language != user2.Language) return false;
            if (user1.IDCKey != user2.IDCKey) return false;
            return true;
        }

        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(Name):
                    return new UserValidator().ValidateName(Name, ID);
                case nameof(Notes):
                    return new UserValidator().ValidateNotes(Notes);
            }
            return new CustomValidationResult();
        }
    }
}
