/*
 * Builds a report row for an application user from the user's own name, role, login permission and
 * status, plus the name parts of the linked employee. Role, login permission and status are turned
 * into text by converters, and the status is also mapped to a foreground colour string.
 */
using ElvoTor.DataModel;
using ElvoTor.ValueConverters.Users;
using System.Windows.Media;

namespace ElvoTor.Managers.Reports.DataModel.Users
{
    /// <summary>
    /// User report item
    /// </summary>
    public class UserReportItem
    {
        private string name;
        private string role;
        private string loginAllowed;
        private string title;
        private string suffix;
        private string status;
        private string firstName;
        private string middleName;
        private string lastName;
        private string foregroundColor;

        public UserReportItem(User user)
        {
            Name = user.Name;
            Role = (string)new UserRoleToStringConverter().Convert(user.Role, null, null, null);
            LoginAllowed = (string)new UserLoginAllowedToStringConverter().Convert(user.LoginAllowed, null, null, null);

            // Name parts come from user.Employee, so a user without a linked employee cannot be
            // turned into a row.
            Title = user.Employee.Title;
            Suffix = user.Employee.Suffix;
            Status = (string)new UserStatusToStringConverter().Convert(user.Status, null, null, null);
            FirstName = user.Employee.FirstName;
            MiddleName = user.Employee.MiddleName;
            LastName = user.Employee.LastName;

            // Status drives both the Status text and this colour, stored as ARGB hex text such as
            // "#FF000000". The cast needs the converter to return a SolidColorBrush.
            SolidColorBrush statusBrush = (SolidColorBrush)new UserStatusToBrushConverter().Convert(user.Status, null, null, null);
            ForegroundColor = statusBrush.Color.ToString();
        }

        public string Name { get => name; set => name = value; }
        public string Role { get => role; set => role = value; }
        public string LoginAllowed { get => loginAllowed; set => loginAllowed = value; }
        public string Title { get => title; set => title = value; }
        public string Suffix { get => suffix; set => suffix = value; }
        public string Status { get => status; set => status = value; }
        public string FirstName { get => firstName; set => firstName = value; }
        public string MiddleName { get => middleName; set => middleName = value; }
        public string LastName { get => lastName; set => lastName = value; }
        public string ForegroundColor { get => foregroundColor; set => foregroundColor = value; }
    }
}
