/*
 * Holds a company's contact details and logo as an entity whose text fields are checked one at a
 * time by property name. Each property is a plain field wrapper with no checks in its setter, so
 * any value can be stored. Checking happens only when the overridden Validate is asked about a
 * column. Validate maps that name to the matching CompanyDataValidator method and passes the
 * property's current value.
 */
using System;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;

namespace ElvoTor.DataModel.SubModel.Configuration
{
    public class ConfigurationCompanyData : Entity
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string address;

        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string zipCode;

        public string ZipCode
        {
            get { return zipCode; }
            set { zipCode = value; }
        }

        private string city;

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        private string province;

        public string Province
        {
            get { return province; }
            set { province = value; }
        }

        private string country;

        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        private string phone;

        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }

        private string email;

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        /// No size or format is enforced here, and the array reference is stored as given.
        /// </summary>
        private byte[] logo;

        public byte[] Logo
        {
            get { return logo; }
            set { logo = value; }
        }

        /// <summary>
        /// Starts every text field as an empty string and the logo as an empty array, so each
        /// validator receives a non-null value until a caller assigns null.
        /// </summary>
        public ConfigurationCompanyData()
        {
            Name = "";
            Address = "";
            ZipCode = "";
            City = "";
            Province = "";
            Country = "";
            Phone = "";
            Email = "";
            Logo = Array.Empty<byte>();
        }

        /// <summary>
        /// Matches columnName against the property names through nameof, so renaming a property
        /// keeps its case in step; a new validator is built on each call.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case nameof(Name):  
                    return new CompanyDataValidator().ValidateName(Name);
                case nameof(Address):
                    return new CompanyDataValidator().ValidateAddress(Address);
                case nameof(ZipCode):
                    return new CompanyDataValidator().ValidateZipCode(ZipCode);
                case nameof(City):
                    return new CompanyDataValidator().ValidateCity(City);
                case nameof(Province):
                    return new CompanyDataValidator().ValidateProvince(Province);
                case nameof(Country):
                    return new CompanyDataValidator().ValidateCountry(Country);
                case nameof(Phone):
                    return new CompanyDataValidator().ValidatePhone(Phone);
                case nameof(Email):
                    return new CompanyDataValidator().ValidateEmail(Email);
            }
            // Logo and any unmatched name, including null, which matches no case, fall through to
            // a default-constructed result.
            return new CustomValidationResult();
        }
    }
}
