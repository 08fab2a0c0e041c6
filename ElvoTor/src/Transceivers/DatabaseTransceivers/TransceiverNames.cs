namespace ElvoTor.Transceivers.DatabaseTransceivers
{
    // Parameter names, column names and exception texts the transceivers name through these
    // classes. Each constant carries its own name as its text, as the transceivers that pass
    // plain parameter names do.

    internal static class FieldNames
    {
        internal static class Persons
        {
            public const string AddressCity = nameof(AddressCity);
            public const string AddressCountry = nameof(AddressCountry);
            public const string AddressState = nameof(AddressState);
            public const string AddressStreet = nameof(AddressStreet);
            public const string AddressZipCode = nameof(AddressZipCode);
            public const string CreationDateTime = nameof(CreationDateTime);
            public const string Department = nameof(Department);
            public const string Email = nameof(Email);
            public const string EmployeeValidDateTime = nameof(EmployeeValidDateTime);
            public const string FirstName = nameof(FirstName);
            public const string ID = nameof(ID);
            public const string IDSystem = nameof(IDSystem);
            public const string IDUser = nameof(IDUser);
            public const string LastName = nameof(LastName);
            public const string MiddleName = nameof(MiddleName);
            public const string Notes = nameof(Notes);
            public const string Number = nameof(Number);
            public const string Office = nameof(Office);
            public const string Organization = nameof(Organization);
            public const string Phone = nameof(Phone);
            public const string Photo = nameof(Photo);
            public const string Profession = nameof(Profession);
            public const string Status = nameof(Status);
            public const string Suffix = nameof(Suffix);
            public const string Title = nameof(Title);
            public const string Type = nameof(Type);
            public const string VisitorInDateTime = nameof(VisitorInDateTime);
            public const string VisitorOutDateTime = nameof(VisitorOutDateTime);
            public const string WorkFax = nameof(WorkFax);
            public const string WorkPlace = nameof(WorkPlace);
        }
    }

    internal static class manDatabaseResources
    {
        internal static class HandOutInTextTemplates
        {
            public const string id = nameof(id);
            public const string name = nameof(name);
            public const string templateText = nameof(templateText);
            public const string templateType = nameof(templateType);
        }

        internal static class HandOuts
        {
            public const string creationDateTime = nameof(creationDateTime);
            public const string handInDateTime = nameof(handInDateTime);
            public const string handOutDateTime = nameof(handOutDateTime);
            public const string handOutText = nameof(handOutText);
            public const string id = nameof(id);
            public const string idHandIn = nameof(idHandIn);
            public const string idKey = nameof(idKey);
            public const string idPerson = nameof(idPerson);
            public const string idSystem = nameof(idSystem);
            public const string idUser = nameof(idUser);
            public const string keyType = nameof(keyType);
            public const string personType = nameof(personType);
        }

        internal static class Procedures
        {
            public const string failure = nameof(failure);
            public const string wrongNumberOfRows = nameof(wrongNumberOfRows);
        }
    }

    internal static class RemotePDsDBColumnsNames
    {
        public const string cliqGroup = nameof(cliqGroup);
        public const string cliqUid = nameof(cliqUid);
        public const string dns = nameof(dns);
        public const string firmwareVersionMajor = nameof(firmwareVersionMajor);
        public const string firmwareVersionMinor = nameof(firmwareVersionMinor);
        public const string firmwareVersionStamp = nameof(firmwareVersionStamp);
        public const string gateway = nameof(gateway);
        public const string hostname = nameof(hostname);
        public const string id = nameof(id);
        public const string idExternal = nameof(idExternal);
        public const string idSystem = nameof(idSystem);
        public const string ipAddress = nameof(ipAddress);
        public const string lastHeartbeat = nameof(lastHeartbeat);
        public const string macAddress = nameof(macAddress);
        public const string marking = nameof(marking);
        public const string name = nameof(name);
        public const string status = nameof(status);
        public const string subnetMask = nameof(subnetMask);
        public const string type = nameof(type);
        public const string useStaticIP = nameof(useStaticIP);
        public const string version = nameof(version);
        public const string wallPDCertificate = nameof(wallPDCertificate);
        public const string wallPDCertificateExpirationDate = nameof(wallPDCertificateExpirationDate);
        public const string wallPDCertificatePrivate = nameof(wallPDCertificatePrivate);
    }

    internal static class SQLKeys
    {
        public const string AltMarking = nameof(AltMarking);
        public const string CreationMode = nameof(CreationMode);
        public const string IDExternal = nameof(IDExternal);
        public const string IDHandIn = nameof(IDHandIn);
        public const string IDHandOut = nameof(IDHandOut);
        public const string IDKeyHolder = nameof(IDKeyHolder);
        public const string IDKeyLine = nameof(IDKeyLine);
        public const string IDSystem = nameof(IDSystem);
        public const string Id = nameof(Id);
        public const string Marking = nameof(Marking);
        public const string Name = nameof(Name);
        public const string Notes = nameof(Notes);
        public const string PersonID = nameof(PersonID);
        public const string Status = nameof(Status);
        public const string StatusChangedNotes = nameof(StatusChangedNotes);
    }

    internal static class DataModelFieldNames
    {
        internal static class KeyGroups
        {
            public const string CLIQFCode = nameof(CLIQFCode);
            public const string CLIQGroup = nameof(CLIQGroup);
            public const string ElectronicKeyQty = nameof(ElectronicKeyQty);
            public const string GroupPosition = nameof(GroupPosition);
            public const string GroupSIDWrong = nameof(GroupSIDWrong);
            public const string ID = nameof(ID);
            public const string IDExternal = nameof(IDExternal);
            public const string IDKeyLine = nameof(IDKeyLine);
            public const string IDSystem = nameof(IDSystem);
            public const string Name = nameof(Name);
            public const string Notes = nameof(Notes);
            public const string Status = nameof(Status);
        }
    }

    internal static class DBParameterNames
    {
        internal static class ParameterNames
        {
            public const string ID = nameof(ID);
            public const string IDSystem = nameof(IDSystem);
            public const string ScheduleData = nameof(ScheduleData);
            public const string ScheduleMode = nameof(ScheduleMode);
            public const string ScheduleName = nameof(ScheduleName);
            public const string ScheduleNotes = nameof(ScheduleNotes);
        }
    }

    internal static class LogStringParameters
    {
        public const string ERROR = nameof(ERROR);
    }

    internal static class ExceptionMessages
    {
        internal static class Database
        {
            internal static class Transceivers
            {
                internal static class PersonsTransceiver
                {
                    public const string CreatePerson = nameof(CreatePerson);
                    public const string DeletePersonByID = nameof(DeletePersonByID);
                    public const string DeletePersonsBySystem = nameof(DeletePersonsBySystem);
                    public const string GetPersonsBySystem = nameof(GetPersonsBySystem);
                    public const string UpdatePerson = nameof(UpdatePerson);
                }
            }
        }
    }
}
