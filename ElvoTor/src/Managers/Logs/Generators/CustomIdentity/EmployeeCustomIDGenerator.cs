/*
 * Formats an employee's log identity as the localized Person label with the employee number, then
 * the localized Name label with the full name from PersonUtils.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class EmployeeCustomIDGenerator
    {

        public EmployeeCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(Person employee)
        {
            string result = Resources.Person + ": ";

            // The separator is only added when the employee has a number
            result += employee.Number;
            // With Number "123" the text reads Person label, ": 123, ", then the Name part; with a
            // null or empty number the Name label follows ": " directly.
            if (!string.IsNullOrEmpty(employee.Number))
            {
                result += ", ";
            }

            result += Resources.Name + ": ";
            result += new PersonUtils().GetPersonCompleteName(employee);
            return result;
        }

    }
}
