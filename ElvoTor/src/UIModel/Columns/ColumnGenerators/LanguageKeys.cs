namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class LanguageKeys
    {
        public static class Columns
        {
            public const string Address = "Address";
            public const string City = "City";
            public const string Country = "Country";
            public const string CustomerName = "CustomerName";
            public const string Department = "Department";
            public const string Email = "Email";
            public const string FirmwareVersion = "FirmwareVersion";
            public const string FirstName = "FirstName";
            public const string LastName = "LastName";
            public const string LoginConfiguration = "LoginConfiguration";
            public const string Mark = "Mark";
            public const string MiddleName = "MiddleName";
            public const string Name = "Name";
            public const string Number = "Number";
            public const string Phone = "Phone";
            public const string Project = "Project";
            public const string Role = "Role";
            public const string Status = "Status";
            public const string Suffix = "Suffix";
            public const string System_CustomerAddress = "System_CustomerAddress";
            public const string System_CustomerCity = "System_CustomerCity";
            public const string System_CustomerCountry = "System_CustomerCountry";
            public const string System_CustomerEmail = "System_CustomerEmail";
            public const string System_CustomerName = "System_CustomerName";
            public const string System_CustomerPhone = "System_CustomerPhone";
            public const string System_CustomerZipCode = "System_CustomerZipCode";
            public const string System_No = "System_No";
            public const string System_Project = "System_Project";
            public const string Title = "Title";
            public const string Type = "Type";
            public const string UserAssigned = "UserAssigned";
            public const string ZipCode = "ZipCode";
        }
    }
}
