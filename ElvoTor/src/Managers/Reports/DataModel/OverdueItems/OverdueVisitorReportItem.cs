/*
 * Turns a visitor Person into the display strings for one row of an overdue-visitors report. The
 * row holds the name parts, number, phone, email and full name, plus the visit's in and out times
 * formatted as the date with a short time. All work happens in the constructor, so the row is a
 * snapshot of the person at that moment. Unlike the employee row, this one reads both visit times
 * through .Value, so the constructor needs both to be present.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.DateAndTimes;

namespace ElvoTor.Managers.Reports.DataModel.OverdueItems
{
    public class OverdueVisitorReportItem
    {
        private string title = "";
        private string firstName = "";
        private string middleName = "";
        private string lastName = "";
        private string suffix = "";
        private string number = "";
        private string phone = "";
        private string email = "";
        /// <summary>
        /// Visit times are kept as formatted text, not as DateTime, so the report prints them
        /// directly.
        /// </summary>
        private string visitorInDateTime = "";
        private string visitorOutDateTime = "";
        private string fullName = "";

        /// <summary>
        /// Expects a non-null visitor whose VisitorInDateTime and VisitorOutDateTime both carry a
        /// value. If either is missing, the .Value read fails and no row is built.
        /// </summary>
        public OverdueVisitorReportItem(Person visitor)
        {
            Title = visitor.Title;

            FirstName = visitor.FirstName;

            MiddleName = visitor.MiddleName;

            LastName = visitor.LastName;

            Suffix = visitor.Suffix;

            Number = visitor.Number;

            Phone = visitor.Phone;

            Email = visitor.Email;

            // The in-time is formatted first. If it is absent, construction stops here, before the
            // out-time and FullName are set.
            VisitorInDateTime =
                new DateAndTimeUtils().PrintDateAndShortTime(visitor.VisitorInDateTime.Value);

            // The out-time must be present as well; a person with only an in-time cannot be turned
            // into a row by this constructor.
            VisitorOutDateTime =
                new DateAndTimeUtils().PrintDateAndShortTime(visitor.VisitorOutDateTime.Value);

            // FullName is copied from the person, not built from the name parts set above.
            FullName = visitor.FullName;
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                // The setters compare before storing, so assigning the same string again changes
                // nothing.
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

        public string VisitorInDateTime
        {
            get
            {
                return visitorInDateTime;
            }

            set
            {
                if (visitorInDateTime == value) return;

                visitorInDateTime = value;
            }
        }

        public string VisitorOutDateTime
        {
            get
            {
                return visitorOutDateTime;
            }

            set
            {
                if (visitorOutDateTime == value) return;

                visitorOutDateTime = value;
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
