namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class LanguageStrings
    {
        public const string AddressCity = "AddressCity";
        public const string AddressCountry = "AddressCountry";
        public const string AddressState = "AddressState";
        public const string AddressStreet = "AddressStreet";
        public const string AddressZipCode = "AddressZipCode";
        public const string CreationDateTime = "CreationDateTime";
        public const string PersonDepartment = "PersonDepartment";
        public const string PersonEmail = "PersonEmail";
        public const string PersonFax = "PersonFax";
        public const string PersonFirstName = "PersonFirstName";
        public const string PersonLastName = "PersonLastName";
        public const string PersonMiddleName = "PersonMiddleName";
        public const string PersonNotes = "PersonNotes";
        public const string PersonNumber = "PersonNumber";
        public const string PersonOffice = "PersonOffice";
        public const string PersonOrganization = "PersonOrganization";
        public const string PersonPhone = "PersonPhone";
        public const string PersonProfession = "PersonProfession";
        public const string PersonSuffix = "PersonSuffix";
        public const string PersonTitle = "PersonTitle";
        public const string PersonWorkPlace = "PersonWorkPlace";
        public const string ShowColumnsCommandEnabled = "ShowColumnsCommandEnabled";
        public const string ShowColumnsCommandVisible = "ShowColumnsCommandVisible";
        public const string VisitorCardCompanyStatus = "VisitorCardCompanyStatus";
        public const string VisitorCardDoctorStatus = "VisitorCardDoctorStatus";
        public const string VisitorCardIIISuffix = "VisitorCardIIISuffix";
        public const string VisitorCardIISuffix = "VisitorCardIISuffix";
        public const string VisitorCardIVSuffix = "VisitorCardIVSuffix";
        public const string VisitorCardJrSuffix = "VisitorCardJrSuffix";
        public const string VisitorCardMissStatus = "VisitorCardMissStatus";
        public const string VisitorCardMissUsStatus = "VisitorCardMissUsStatus";
        public const string VisitorCardMisterStatus = "VisitorCardMisterStatus";
        public const string VisitorCardSrSuffix = "VisitorCardSrSuffix";
        public const string VisitorCreateTitle = "VisitorCreateTitle";
        public const string VisitorInDateTime = "VisitorInDateTime";
        public const string VisitorOutDateTime = "VisitorOutDateTime";
        public const string VisitorUpdateTitle = "VisitorUpdateTitle";
    }
}
