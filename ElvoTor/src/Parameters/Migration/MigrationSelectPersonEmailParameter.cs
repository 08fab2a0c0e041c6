/*
 * Carries a person's name and number plus three email slots. Any slot may be null or empty, since
 * nothing is checked, and the private setters make the object read-only after construction.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectPersonEmailParameter : ParameterBase
    {
        public MigrationSelectPersonEmailParameter(string personName, string personNumber, string email1, string email2, string email3)
        {
            PersonName = personName;
            PersonNumber = personNumber;
            Email1 = email1;
            Email2 = email2;
            Email3 = email3;
        }

        public string PersonName { get; private set; }
        public string PersonNumber { get; private set; }
        public string Email1 { get; private set; }
        public string Email2 { get; private set; }
        public string Email3 { get; private set; }
    }
}
