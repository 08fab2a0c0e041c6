namespace ElvoTor.DataModel.Sizes
{
    /// <summary>
    /// Maximum field lengths of the entities, grouped by entity, as the validators and importers
    /// check them (for example DataModelSizes.Persons.Phone).
    /// </summary>
    public static class DataModelSizes
    {
        public static ControllerDataModelSizes Controllers { get; } = new ControllerDataModelSizes();

        public static class System
        {
            public const int SystemNumber = 20;
            public const int Project = 50;
            public const int CustomerName = 50;
            public const int CustomerAddress = 50;
            public const int CustomerCity = 30;
            public const int CustomerZipCode = 10;
            public const int CustomerCountry = 30;
            public const int CustomerPhone = 35;
            public const int CustomerEmail = 100;
        }

        public static class Persons
        {
            public const int Number = 20;
            public const int Title = 25;
            public const int FirstName = 50;
            public const int MiddleName = 50;
            public const int LastName = 50;
            public const int Suffix = 20;
            public const int Phone = 35;
            public const int Email = 100;
            public const int WorkPlace = 50;
            public const int WorkFax = 35;
            public const int Profession = 50;
            public const int Organization = 50;
            public const int Office = 50;
            public const int Department = 50;
            public const int AddressStreet = 50;
            public const int AddressCity = 30;
            public const int AddressZipCode = 10;
            public const int AddressState = 30;
            public const int AddressCountry = 30;
        }

        public static class Users
        {
            public const int Name = 50;
            public const int Password = 50;
        }

        public static class CompanyData
        {
            public const int Name = 50;
            public const int Address = 50;
            public const int ZipCode = 10;
            public const int City = 30;
            public const int Province = 30;
            public const int Country = 30;
            public const int Phone = 35;
            public const int Email = 100;
        }

        public static class Cylinders
        {
            public const int Name = 50;
            public const int SecondName = 50;
            public const int Marking = 25;
            public const int AltMarking = 25;
            public const int Color = 25;
            public const int ArticleNumber = 50;
            public const int IDExternal = 36;
        }

        public static class CylinderGroups
        {
            public const int Name = 50;
            public const int IDExternal = 36;
        }

        public static class CKeys
        {
            public const int Name = 50;
            public const int Marking = 25;
            public const int IDExternal = 36;
        }

        public static class ElectronicKeys
        {
            public const int Name = 50;
            public const int Marking = 25;
            public const int AltMarking = 25;
            public const int ArticleNumber = 50;
            public const int IDExternal = 36;
        }

        public static class MechanicalKeys
        {
            public const int Name = 50;
            public const int Marking = 25;
            public const int AltMarking = 25;
            public const int IDExternal = 36;
        }

        public static class KeyLines
        {
            public const int Name = 50;
            public const int Marking = 25;
            public const int AltMarking = 25;
            public const int IDExternal = 36;
        }

        public static class KeyGroups
        {
            public const int Name = 50;
            public const int IDExternal = 36;
        }

        public static class HandOutInTextTemplates
        {
            public const int Name = 50;
        }

        public static class RemotePDs
        {
            public const int IDExternal = 36;
            public const int Name = 50;
            public const int Marking = 25;
            public const int Hostname = 63;
            public const int MACAddress = 17;
        }

        public static class ScheduleTemplates
        {
            public const int Name = 50;
        }
    }
}
