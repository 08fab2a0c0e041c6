/*
 * Formats a visitor's log identity as the localized Person label with the visitor number, then the
 * localized Name label with the full name from PersonUtils.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Persons;

using ElvoTor.Properties;

namespace ElvoTor.Managers.Logs.Generators.CustomIdentity
{
    public class VisitorCustomIDGenerator
    {

        public VisitorCustomIDGenerator()
        {

        }

        public string GenerateCustomIdentity(Person visitor)
        {
            string result = Resources.Person + ": ";

            // The separator is only added when the visitor has a number
            result += visitor.Number;
            // With Number "55" the text reads Person label, ": 55, ", then the Name part; with a
            // null or empty number the Name label follows ": " directly.
            if(!string.IsNullOrEmpty(visitor.Number))
            {
                result += ", ";
            }

            result += Resources.Name + ": ";
            result += new PersonUtils().GetPersonCompleteName(visitor);
            return result;
        }

    }
}
