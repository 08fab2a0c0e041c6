/*
 * Mirrors one Person record as flat, XML-serializable properties for the backup. GetData copies a
 * live Person in: it stores the enums as bytes and turns the four nullable dates into strings with
 * DateTimeFormat. SaveData rebuilds a new Person from those properties, parses the dates back with
 * the same format, and passes it to PersonsTransceiver.CreatePerson under the system id it is
 * given. On the way back in, a title stored as a number from 1 to 5 is swapped for localized text.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Languages.Interfaces;

using System;
using System.Globalization;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionPerson : MBDataPart
    {
        /// <summary>
        /// The dates are both written and parsed with this format. Any string that does not match
        /// it makes DateTime.ParseExact in SaveData throw a FormatException.
        /// </summary>
        private const string DateTimeFormat = "";

        private int _IDSystem = 0;
        private int _ID = 0;
        private byte _Type = 0;
        private string _Title = "";
        private string _FirstName = "";
        private string _MiddleName = "";
        private string _LastName = "";
        private string _Suffix = "";
        private string _Number = "";
        private byte _Status = 0;
        private string _Phone = "";
        private string _Email = "";
        private string _WorkFax = "";
        private string _Organization = "";
        private string _WorkPlace;
        private string _Profession = "";
        private string _Office = "";
        private string _Notes = "";
        private string _CreationDateTime = "";
        private string _EmployeeValidDateTime = "";
        private int _IDUser = 0;
        private string _VisitorInDateTime = "";
        private string _VisitorOutDateTime = "";
        private string _AddressStreet = "";
        private string _AddressCity = "";
        private string _AddressZipCode = "";
        private string _AddressState = "";
        private string _AddressCountry = "";
        /// <summary>
        /// The photo has no serializable default. SaveData turns a null Photo into an empty array.
        /// </summary>
        private byte[] _Photo = null;
        private string _Department = "";
        public MBSectionPerson()
        {
            IDSystem = 0;
            ID = 0;
            Type = 0;
            Title = "";
            FirstName = "";
            MiddleName = "";
            LastName = "";
            Suffix = "";
            Number = "";
            Status = 0;
            Phone = "";
            Email = "";
            WorkFax = "";
            Organization = "";
            Profession = "";
            Office = "";
            Notes = "";
            CreationDateTime = "";
            EmployeeValidDateTime = "";
            IDUser = 0;
            VisitorInDateTime = "";
            VisitorOutDateTime = "";
            AddressStreet = "";
            AddressCity = "";
            AddressZipCode = "";
            AddressState = "";
            AddressCountry = "";
            Department = "";
        }

        public int IDSystem
        {
            set { _IDSystem = value; }
            get { return _IDSystem; }
        }

        public int ID
        {
            set { _ID = value; }
            get { return _ID; }
        }

        public byte Type
        {
            set { _Type = value; }
            get { return _Type; }
        }

        public string Title
        {
            set { _Title = value; }
            get { return _Title; }
        }

        public string FirstName
        {
            set { _FirstName = value; }
            get { return _FirstName; }
        }
        public string MiddleName
        {
            set { _MiddleName = value; }
            get { return _MiddleName; }
        }
        public string LastName
        {
            set { _LastName = value; }
            get { return _LastName; }
        }
        public string Suffix
        {
            set { _Suffix = value; }
            get { return _Suffix; }
        }
        public string Number
        {
            set { _Number = value; }
            get { return _Number; }
        }
        public byte Status
        {
            set { _Status = value; }
            get { return _Status; }
        }
        public string Phone
        {
            set { _Phone = value; }
            get { return _Phone; }
        }
        public string Email
        {
            set { _Email = value; }
            get { return _Email; }
        }
        public string WorkFax
        {
            set { _WorkFax = value; }
            get { return _WorkFax; }
        }
        public string Organization
        {
            set { _Organization = value; }
            get { return _Organization; }
        }
        public string WorkPlace
        {
            set { _WorkPlace = value; }
            get { return _WorkPlace; }
        }
        public string Profession
        {
            set { _Profession = value; }
            get { return _Profession; }
        }
        public string Office
        {
            set { _Office = value; }
            get { return _Office; }
        }
        public string Notes
        {
            set { _Notes = value; }
            get { return _Notes; }
        }
        public string CreationDateTime
        {
            set { _CreationDateTime = value; }
            get { return _CreationDateTime; }
        }
        public string EmployeeValidDateTime
        {
            set { _EmployeeValidDateTime = value; }
            get { return _EmployeeValidDateTime; }
        }
        public int IDUser
        {
            set { _IDUser = value; }
            get { return _IDUser; }
        }
        public string VisitorInDateTime
        {
            set { _VisitorInDateTime = value; }
            get { return _VisitorInDateTime; }
        }
        public string VisitorOutDateTime
        {
            set { _VisitorOutDateTime = value; }
            get { return _VisitorOutDateTime; }
        }
        public string AddressStreet
        {
            set { _AddressStreet = value; }
            get { return _AddressStreet; }
        }
        public string AddressCity
        {
            set { _AddressCity = value; }
            get { return _AddressCity; }
        }
        public string AddressZipCode
        {
            set { _AddressZipCode = value; }
            get { return _AddressZipCode; }
        }
        public string AddressState
        {
            set { _AddressState = value; }
            get { return _AddressState; }
        }
        public string AddressCountry
        {
            set { _AddressCountry = value; }
            get { return _AddressCountry; }
        }
        public byte[] Photo
        {
            set { _Photo = value; }
            get { return _Photo; }
        }
        public string Department
        {
            set { _Department = value; }
            get { return _Department; }
        }

        /// <summary>
        /// Copies every field from the live person. The MBContext argument is not read here.
        /// </summary>
        public void GetData(MBContext context, Person person)
        {
            IDSystem = person.IDSystem;
            ID = person.ID;
            IDUser = person.IDUser;
            // The enum is narrowed to a byte, so it only round-trips for underlying values from 0
            // to 255. Status is handled the same way.
            Type = (byte)person.Type;
            // The title is copied verbatim. Only SaveData interprets numeric titles.
            Title = person.Title;
            FirstName = person.FirstName;
            MiddleName = person.MiddleName;
            LastName = person.LastName;
            Suffix = person.Suffix;
            Number = person.Number;
            Status = (byte)person.Status;
            Phone = person.Phone;
            Email = person.Email;
            WorkFax = person.WorkFax;
            Organization = person.Organization;
            WorkPlace = person.WorkPlace;
            Profession = person.Profession;
            Office = person.Office;
            Notes = person.Notes;
            Photo = person.Photo;
            // A null date is written as DateTime.MinValue, so after a restore the field holds a
            // parsed date rather than null. The other three dates follow the same pattern.
            CreationDateTime = (person.CreationDateTime ?? DateTime.MinValue).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            EmployeeValidDateTime = (person.EmployeeValidDateTime ?? DateTime.MinValue).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            IDUser = person.IDUser;
            VisitorInDateTime = (person.VisitorInDateTime ?? DateTime.MinValue).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            VisitorOutDateTime = (person.VisitorOutDateTime ?? DateTime.MinValue).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            AddressStreet = person.AddressStreet;
            AddressCity = person.AddressCity;
            AddressZipCode = person.AddressZipCode;
            AddressState = person.AddressState;
            AddressCountry = person.AddressCountry;
            Department = person.Department;
        }

        /// <summary>
        /// Builds a fresh Person and creates it through PersonsTransceiver. Nothing here checks for
        /// an existing record with the same ID.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            Person person = new Person();
            // The record is attached to the caller's idSystem. The IDSystem value read from the
            // backup is not used.
            person.IDSystem = idSystem;
            person.ID = ID;
            person.IDUser = IDUser;
            person.Type = (PersonType)Type;
            // GetTitleText translates codes 1 to 5 into localized text. Any other value is kept
            // unchanged.
            person.Title = GetTitleText(Title);
            person.FirstName = FirstName;
            person.MiddleName = MiddleName;
            person.LastName = LastName;
            person.Suffix = Suffix;
            person.Number = Number;
            person.Status = (PersonStatus)Status;
            person.Phone = Phone;
            person.Email = Email;
            person.WorkFax = WorkFax;
            person.Organization = Organization;
            person.WorkPlace = WorkPlace;
            person.Profession = Profession;
            person.Office = Office;
            person.Notes = Notes;
            // These calls run before CreatePerson, so a malformed date aborts the whole restore of
            // this person with an exception.
            person.CreationDateTime = DateTime.ParseExact(CreationDateTime, DateTimeFormat, CultureInfo.InvariantCulture);
            person.EmployeeValidDateTime = DateTime.ParseExact(EmployeeValidDateTime, DateTimeFormat, CultureInfo.InvariantCulture);
            person.VisitorInDateTime = DateTime.ParseExact(VisitorInDateTime, DateTimeFormat, CultureInfo.InvariantCulture);
            person.VisitorOutDateTime = DateTime.ParseExact(VisitorOutDateTime, DateTimeFormat, CultureInfo.InvariantCulture);
            person.AddressStreet = AddressStreet;
            person.AddressZipCode = AddressZipCode;
            person.AddressCity = AddressCity;
            person.AddressState = AddressState;
            person.AddressCountry = AddressCountry;
            // A null photo or department becomes an empty value before the person is created. The
            // other strings are passed through as they are.
            person.Photo = Photo ?? new byte[0];
            person.Department = Department ?? "";
            PersonsTransceiver.CreatePerson(person);
        }

        /// <summary>
        /// The ILanguageManager comes from the ServiceLocator and is used as an indexer over
        /// LanguageResourceKeys. For example, "3" returns the PersonTitleMrText resource, "7"
        /// parses but matches no case and comes back as "7", and "Dr" fails to parse and comes back
        /// as "Dr".
        /// </summary>
        private string GetTitleText(string title)
        {
            ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
            // int.TryParse only succeeds on a plain integer string. Empty or text titles skip the
            // switch and fall through to the return below.
            if (int.TryParse(title, out int titleInt))
            {
                switch (titleInt)
                {
                    case 1:
                        return languageManager[LanguageResourceKeys.PersonTitleMissText];
                    case 2:
                        return languageManager[LanguageResourceKeys.PersonTitleMissusText];
                    case 3:
                        return languageManager[LanguageResourceKeys.PersonTitleMrText];
                    case 4:
                        return languageManager[LanguageResourceKeys.PersonTitleMrsText];
                    case 5:
                        return languageManager[LanguageResourceKeys.PersonTitleMsText];
                }
            }
            // This is reached for non-numeric titles and for integers outside 1 to 5. In both
            // cases the stored string is returned unchanged.
            return title;
        }
    }
}
