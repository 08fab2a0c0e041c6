/*
 * Carries a person's name and number with seven phone-related strings: organization, two work
 * numbers, mobile, particular, extension and system. All are stored as given and are read-only
 * after construction.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectPersonPhoneParameter : ParameterBase
    {
        public MigrationSelectPersonPhoneParameter(string personName, string personNumber, string organization, string work, string work2, string mobile, 
                                                   string particular, string extension, string system)
        {
            PersonName = personName;
            PersonNumber = personNumber;
            Organization = organization;
            Work = work;
            Work2 = work2;
            Mobile = mobile;
            Particular = particular;
            Extension = extension;
            System = system;
        }

        public string PersonName { get; private set; }
        public string PersonNumber { get; private set; }
        public string Organization { get; private set; }
        public string Work { get; private set; }
        public string Work2 { get; private set; }
        public string Mobile { get; private set; }
        public string Particular { get; private set; }
        public string Extension { get; private set; }
        /// <summary>
        /// Inside this class, this property hides the System namespace, so any code added here must
        /// write global::System to reach that namespace.
        /// </summary>
        public string System { get; private set; }
    }
}
