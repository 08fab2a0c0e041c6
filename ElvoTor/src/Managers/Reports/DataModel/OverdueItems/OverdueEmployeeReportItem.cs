/*
 * Copies a Person's name parts, number, phone, email and full name into string properties for one
 * row of an overdue-employee report. All copying happens in the constructor, so the row keeps the
 * values the person had when it was built. Nothing here formats, trims or combines the values.
 * Each setter stores a new value only when it differs from the current one.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Managers.Reports.DataModel.OverdueItems
{
    public class OverdueEmployeeReportItem
    {
        /// <summary>
        /// The empty-string defaults last only until the constructor runs. A null property on the
        /// person replaces them with null, so a report field can still receive null.
        /// </summary>
        private string title = "";
        private string firstName = "";
        private string middleName = "";
        private string lastName = "";
        private string suffix = "";
        private string number = "";
        private string phone = "";
        private string email = "";
        private string fullName = "";

        /// <summary>
        /// Expects a non-null employee; the first property read throws otherwise.
        /// </summary>
        public OverdueEmployeeReportItem(Person employee)
        {
            Title = employee.Title;

            FirstName = employee.FirstName;

            MiddleName = employee.MiddleName;

            LastName = employee.LastName;

            Suffix = employee.Suffix;

            Number = employee.Number;

            Phone = employee.Phone;

            Email = employee.Email;

            // FullName is copied from the person, not assembled here from Title, FirstName and the
            // other parts set above.
            FullName = employee.FullName;
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                // The equality check only avoids rewriting the same string; nothing here listens
                // for changes.
                if (title == value) return;

                title = value;
            }
        }

        public string FirstName
        {
            get
            {
                return firstName;
            }

            set
            {
                if (firstName == value) return;

                firstName = value;
            }
        }

        public string MiddleName
        {
            get
            {
                return middleName;
            }

            set
            {
                if (middleName == value) return;

                middleName = value;
            }
        }

        public string LastName
        {
            get
            {
                return lastName;
            }

            set
            {
                if (lastName == value) return;

                lastName = value;
            }
        }

        public string Suffix
        {
            get
            {
                return suffix;
            }

            set
            {
                if (suffix == value) return;

                suffix = value;
            }
        }

        public string Number
        {
            get
            {
                return number;
            }

            set
            {
                if (number == value) return;

                number = value;
            }
        }

        public string Phone
        {
            get
            {
                return phone;
            }

            set
            {
                if (phone == value) return;

                phone = value;
            }
        }

        public string Email
        {
            get
            {
                return email;
            }

            set
            {
                if (email == value) return;

                email = value;
            }
        }

        public string FullName
        {
            get
            {
                return fullName;
            }

            set
            {
                if (fullName == value) return;

                fullName = value;
            }
        }
    }
}
