namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Column names the field indexers look up in the result sets.
    /// </summary>
    public static class EConstants
    {
        public const string CNCLIQAPIFCode = "FCode";
        public const string CNCLIQAPIGroup = "GR";
        public const string CNCLIQAPIIDSystemKey = "IDSystemKey";
        public const string CNCLIQAPIUID = "UID";
        public const string CN_ADDRESS_CITY = "AddressCity";
        public const string CN_ADDRESS_COUNTRY = "AddressCountry";
        public const string CN_ADDRESS_STATE = "AddressState";
        public const string CN_ADDRESS_STREET = "AddressStreet";
        public const string CN_ADDRESS_ZIP_CODE = "AddressZipCode";
        public const string CN_CLIQ_FCODE = "CLIQFCode";
        public const string CN_CLIQ_GROUP = "CLIQGroup";
        public const string CN_CREATION_DATE_TIME = "CreationDateTime";
        public const string CN_DEPARTMENT = "Department";
        public const string CN_ELECTRONIC_KEY_QTY = "ElectronicKeyQty";
        public const string CN_EMAIL = "Email";
        public const string CN_EMPLOYEE_VALID_DATETIME = "EmployeeValidDateTime";
        public const string CN_FIRST_NAME = "FirstName";
        public const string CN_GROUP_POSITION = "GroupPosition";
        public const string CN_GROUP_SID_WRONG = "GroupSIDWrong";
        public const string CN_ID = "ID";
        public const string CN_ID_EXTERNAL = "IDExternal";
        public const string CN_ID_KEY_LINE = "IDKeyLine";
        public const string CN_ID_SYSTEM = "IDSystem";
        public const string CN_ID_USER = "IDUser";
        public const string CN_LAST_NAME = "LastName";
        public const string CN_MIDDLE_NAME = "MiddleName";
        public const string CN_NAME = "Name";
        public const string CN_NEXT_CYLINDER_ACCESSES_INDEX = "NextCylinderAccessesIndex";
        public const string CN_NEXT_EMPLOYEE_NUMBER = "NextEmployeeNumber";
        public const string CN_NEXT_ID_CKEY = "NextIDCKey";
        public const string CN_NEXT_ID_CYLINDER = "NextIDCylinder";
        public const string CN_NEXT_ID_CYLINDER_GROUP = "NextIDCylinderGroup";
        public const string CN_NEXT_ID_ELECTRONIC_KEY = "NextIDElectronicKey";
        public const string CN_NEXT_ID_HAND_IN = "NextIDHandIn";
        public const string CN_NEXT_ID_HAND_OUT = "NextIDHandOut";
        public const string CN_NEXT_ID_IDCYLINDERFIRMWAREUPGRADESESSION = "NextIDCylinderFirmwareUpgradeSession";
        public const string CN_NEXT_ID_JOB = "NextIDJob";
        public const string CN_NEXT_ID_KEY_LINE = "NextIDKeyLine";
        public const string CN_NEXT_ID_MECHANICAL_KEY = "NextIDMechanicalKey";
        public const string CN_NEXT_ID_PERSON = "NextIDPerson";
        public const string CN_NEXT_ID_REMOTE_PD = "NextIDRemotePD";
        public const string CN_NEXT_ID_SCHEDULE_TEMPLATE = "NextIDScheduleTemplate";
        public const string CN_NEXT_ID_USER = "NextIDUser";
        public const string CN_NEXT_VISITOR_NUMBER = "NextVisitorNumber";
        public const string CN_NOTES = "Notes";
        public const string CN_NUMBER = "Number";
        public const string CN_OFFICE = "Office";
        public const string CN_ORGANIZATION = "Organization";
        public const string CN_PHONE = "Phone";
        public const string CN_PHOTO = "Photo";
        public const string CN_PROFESSION = "Profession";
        public const string CN_STATUS = "Status";
        public const string CN_SUFFIX = "Suffix";
        public const string CN_TITLE = "Title";
        public const string CN_TYPE = "Type";
        public const string CN_VISITOR_IN_DATETIME = "VisitorInDateTime";
        public const string CN_VISITOR_OUT_DATETIME = "VisitorOutDateTime";
        public const string CN_WORK_FAX = "WorkFax";
        public const string CN_WORK_PLACE = "WorkPlace";
    }
}
