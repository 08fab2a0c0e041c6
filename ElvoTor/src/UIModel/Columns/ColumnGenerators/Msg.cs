namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class Msg
    {
        public const string CylinderKeyGroupListComponent_AltMarking = "CylinderKeyGroupListComponent_AltMarking";
        public const string CylinderKeyGroupListComponent_Marking = "CylinderKeyGroupListComponent_Marking";
        public const string CylinderKeyGroupListComponent_Name = "CylinderKeyGroupListComponent_Name";
        public const string CylinderKeyGroupListComponent_Side = "CylinderKeyGroupListComponent_Side";
        public const string CylinderKeyGroupListComponent_Status = "CylinderKeyGroupListComponent_Status";
        public const string CylinderKeyGroupListComponent_Type = "CylinderKeyGroupListComponent_Type";
        public const string EmployeeListView_AddressCity = "EmployeeListView_AddressCity";
        public const string EmployeeListView_AddressCountry = "EmployeeListView_AddressCountry";
        public const string EmployeeListView_AddressState = "EmployeeListView_AddressState";
        public const string EmployeeListView_AddressStreet = "EmployeeListView_AddressStreet";
        public const string EmployeeListView_AddressZipCode = "EmployeeListView_AddressZipCode";
        public const string EmployeeListView_CreationDateTime = "EmployeeListView_CreationDateTime";
        public const string EmployeeListView_Department = "EmployeeListView_Department";
        public const string EmployeeListView_Email = "EmployeeListView_Email";
        public const string EmployeeListView_FirstName = "EmployeeListView_FirstName";
        public const string EmployeeListView_IsEmployeeUser = "EmployeeListView_IsEmployeeUser";
        public const string EmployeeListView_LastName = "EmployeeListView_LastName";
        public const string EmployeeListView_MiddleName = "EmployeeListView_MiddleName";
        public const string EmployeeListView_Number = "EmployeeListView_Number";
        public const string EmployeeListView_Office = "EmployeeListView_Office";
        public const string EmployeeListView_Organization = "EmployeeListView_Organization";
        public const string EmployeeListView_Phone = "EmployeeListView_Phone";
        public const string EmployeeListView_Profession = "EmployeeListView_Profession";
        public const string EmployeeListView_Status = "EmployeeListView_Status";
        public const string EmployeeListView_Suffix = "EmployeeListView_Suffix";
        public const string EmployeeListView_Title = "EmployeeListView_Title";
        public const string EmployeeListView_Username = "EmployeeListView_Username";
        public const string EmployeeListView_ValidDateTime = "EmployeeListView_ValidDateTime";
        public const string EmployeeListView_WorkFax = "EmployeeListView_WorkFax";
        public const string EmployeeListView_WorkPlace = "EmployeeListView_WorkPlace";
        public const string VisitorListView_AddressCity = "VisitorListView_AddressCity";
        public const string VisitorListView_AddressCountry = "VisitorListView_AddressCountry";
        public const string VisitorListView_AddressState = "VisitorListView_AddressState";
        public const string VisitorListView_AddressStreet = "VisitorListView_AddressStreet";
        public const string VisitorListView_AddressZipCode = "VisitorListView_AddressZipCode";
        public const string VisitorListView_CreationDateTime = "VisitorListView_CreationDateTime";
        public const string VisitorListView_Department = "VisitorListView_Department";
        public const string VisitorListView_Email = "VisitorListView_Email";
        public const string VisitorListView_FirstName = "VisitorListView_FirstName";
        public const string VisitorListView_InDateTime = "VisitorListView_InDateTime";
        public const string VisitorListView_LastName = "VisitorListView_LastName";
        public const string VisitorListView_MiddleName = "VisitorListView_MiddleName";
        public const string VisitorListView_Number = "VisitorListView_Number";
        public const string VisitorListView_Office = "VisitorListView_Office";
        public const string VisitorListView_Organization = "VisitorListView_Organization";
        public const string VisitorListView_OutDateTime = "VisitorListView_OutDateTime";
        public const string VisitorListView_Phone = "VisitorListView_Phone";
        public const string VisitorListView_Profession = "VisitorListView_Profession";
        public const string VisitorListView_Status = "VisitorListView_Status";
        public const string VisitorListView_Suffix = "VisitorListView_Suffix";
        public const string VisitorListView_Title = "VisitorListView_Title";
        public const string VisitorListView_WorkFax = "VisitorListView_WorkFax";
        public const string VisitorListView_WorkPlace = "VisitorListView_WorkPlace";
    }
}
