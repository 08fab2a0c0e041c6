/*
 * Flattens one Person into a report row where every value is already a string. Text fields are
 * copied as they are, while status, type, dates and the user flag go through value converters.
 * Colours are derived as well: a background from the person type, looked up once with the Excel
 * flag off and once with it on, and a foreground from the status brush, each stored as the
 * colour's text form. Nothing is computed later; the row is a snapshot taken in the constructor.
 */
using ElvoTor.DataModel;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.General;
using ElvoTor.ValueConverters.Persons;
using System.Windows.Media;

namespace ElvoTor.Managers.Reports.DataModel.Users
{
    /// <summary>
    /// Person report item
    /// </summary>
    public class PersonReportItem
    {
        /// <summary>
        /// These fields have no initializer and stay null until the constructor runs, which assigns
        /// every one of them.
        /// </summary>
        string title;
        string firstName;
        string middleName;
        string lastName;
        string suffix;
        string number;
        string status;

        string phone;
        string workFax;
        string email;

        string organization;
        string workPlace;
        string profession;
        string department;
        string office;
        string creationDateTime;

        string employeeValidDateTime;

        string isUser;

        string addressStreet;
        string addressCity;
        string addressZipCode;
        string addressState;
        string addressCountry;

        string username;

        string visitorInDateTime;
        string visitorOutDateTime;

        string type;

        string backgroundColor;
        string backgroundColorForExcel;
        string foregroundColor;
        string keyMarking;

        /// <summary>
        /// Expects a non-null person. Every value is read from it once here, so later changes to
        /// the person do not update the row.
        /// </summary>
        public PersonReportItem(Person person)
        {
            Title = person.Title;
            FirstName = person.FirstName;
            MiddleName = person.MiddleName;
            LastName = person.LastName;
            Suffix = person.Suffix;

            // The same status is used further down to pick the foreground colour, so the Status
            // text and ForegroundColor always describe the same status.
            Status = (string)new PersonStatusToStringConverter().Convert(person.Status, null, null, null);
            Number = person.Number;
            Phone = person.Phone;
            WorkFax = person.WorkFax;
            Email = person.Email;

            Organization = person.Organization;
            WorkPlace = person.WorkPlace;
            Profession = person.Profession;
            Department = person.Department;
            Office = person.Office;

            // Converters are used outside data binding, so target type, parameter and culture are
            // null and the object result is cast to string.
            CreationDateTime = (string)new DateTimeToStringConverter().Convert(person.CreationDateTime, null, null, null);

            // Unlike the other converters, this one receives the whole person rather than a single
            // property.
            EmployeeValidDateTime = (string)new EmployeeValidDateTimeToStringConverter().Convert(person, null, null, null);

            IsUser = (string)new BooleanToStringConverter().Convert(person.IsUser, null, null, null);

            AddressStreet = person.AddressStreet;
            AddressCity = person.AddressCity;
            AddressZipCode = person.AddressZipCode;
            AddressState = person.AddressState;
            AddressCountry = person.AddressCountry;

            Username = person.Username;

            VisitorInDateTime = (string)new DateTimeToStringConverter().Convert(person.VisitorInDateTime, null, null, null);
            VisitorOutDateTime = (string)new DateTimeToStringConverter().Convert(person.VisitorOutDateTime, null, null, null);

            Type = (string)new PersonTypeToStringConverter().Convert(person.Type, null, null, null);

            // Color.ToString gives the ARGB hex form, so an opaque red becomes "#FFFF0000" and the
            // report can keep colours as plain text.
            BackgroundColor = new ElvoTor.Utils.Persons.PersonUtils().PersonTypeToBackgroundColorForReport(person.Type, false).Color.ToString();
            // Same lookup with the second argument set to true, kept in its own column for Excel
            // output.
            BackgroundColorForExcel = new ElvoTor.Utils.Persons.PersonUtils().PersonTypeToBackgroundColorForReport(person.Type, true).Color.ToString();
            KeyMarking = person.KeyMarking;

            // The cast requires the status converter to return a SolidColorBrush; any other brush
            // type throws InvalidCastException before ForegroundColor is set.
            SolidColorBrush personStatusBrush = (SolidColorBrush)new PersonStatusToBrushConverter().Convert(person.Status, null, null, null);
            ForegroundColor = personStatusBrush.Color.ToString();
        }

        /// <summary>
        /// Plain properties with no change check, so a later assignment simply overwrites the value
        /// set by the constructor.
        /// </summary>
        public string Title { get => title; set => title = value; }
        public string FirstName { get => firstName; set => firstName = value; }
        public string MiddleName { get => middleName; set => middleName = value; }
        public string LastName { get => lastName; set => lastName = value; }
        public string Suffix { get => suffix; set => suffix = value; }
        public string Number { get => number; set => number = value; }
        public string Status { get => status; set => status = value; }
        public string Phone { get => phone; set => phone = value; }
        public string Email { get => email; set => email = value; }
        public string WorkFax { get => workFax; set => workFax = value; }
        public string Organization { get => organization; set => organization = value; }
        public string WorkPlace { get => workPlace; set => workPlace = value; }
        public string Profession { get => profession; set => profession = value; }
        public string Department { get => department; set => department = value; }
        public string Office { get => office; set => office = value; }
        public string CreationDateTime { get => creationDateTime; set => creationDateTime = value; }
        public string EmployeeValidDateTime { get => employeeValidDateTime; set => employeeValidDateTime = value; }
        public string VisitorInDateTime { get => visitorInDateTime; set => visitorInDateTime = value; }
        public string VisitorOutDateTime { get => visitorOutDateTime; set => visitorOutDateTime = value; }
        public string AddressStreet { get => addressStreet; set => addressStreet = value; }
        public string AddressCity { get => addressCity; set => addressCity = value; }
        public string AddressState { get => addressState; set => addressState = value; }
        public string AddressCountry { get => addressCountry; set => addressCountry = value; }
        public string AddressZipCode { get => addressZipCode; set => addressZipCode = value; }
        public string IsUser { get => isUser; set => isUser = value; }
        public string Username { get => username; set => username = value; }
        public string Type { get => type; set => type = value; }
        public string BackgroundColor { get => backgroundColor; set => backgroundColor = value; }
        public string BackgroundColorForExcel { get => backgroundColorForExcel; set => backgroundColorForExcel = value; }
        public string ForegroundColor { get => foregroundColor; set => foregroundColor = value; }
        public string KeyMarking { get => keyMarking; set => keyMarking = value; }
    }
}
