/*
 * Carries one person's name and number together with two full sets of postal fields, a work
 * address and a particular address. Each of the twelve strings is stored exactly as passed, with
 * no trimming, validation or null checks. The private setters make the object read-only once it is
 * constructed.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Migration
{
    public class MigrationSelectPersonAddressParameter : ParameterBase
    {
        /// <summary>
        /// Argument order matters here. All five work fields come before the five particular
        /// fields, and each group runs street, city, zip code, state, country. Because every
        /// argument is a string, swapping two of them still compiles without error.
        /// </summary>
        public MigrationSelectPersonAddressParameter(string personName, string personNumber, string workStreet, string workCity, string workZipCode, string workState, string workCountry, 
                                                     string particularStreet, string particularCity, string particularZipCode, string particularState, string particularCountry)
        {
            PersonName = personName;
            PersonNumber = personNumber;
            WorkStreet = workStreet;
            WorkCity = workCity;
            WorkZipCode = workZipCode;
            WorkState = workState;
            WorkCountry = workCountry;
            ParticularStreet = particularStreet;
            ParticularCity = particularCity;
            ParticularZipCode = particularZipCode;
            ParticularState = particularState;
            ParticularCountry = particularCountry;
        }

        public string PersonName { get; private set; }
        public string PersonNumber { get; private set; }
        public string WorkStreet { get; private set; }
        public string WorkCity { get; private set; }
        public string WorkZipCode { get; private set; }
        public string WorkState { get; private set; }
        public string WorkCountry { get; private set; }
        public string ParticularStreet { get; private set; }
        public string ParticularCity { get; private set; }
        public string ParticularZipCode { get; private set; }
        public string ParticularState { get; private set; }
        public string ParticularCountry { get; private set; }
    }
}
