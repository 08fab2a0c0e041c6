namespace ElvoTor.DataModel.Sizes
{
    /// <summary>
    /// Maximum field lengths of the entities, grouped by entity, as the validators and importers
    /// check them (for example DataModelSizes.Persons.Phone).
    /// </summary>
    public static class DataModelSizes
    {
        public static ControllerDataModelSizes Controllers { get; } = new ControllerDataModelSizes();
        public static SystemSizes System { get; } = new SystemSizes();
        public static PersonsSizes Persons { get; } = new PersonsSizes();
        public static UsersSizes Users { get; } = new UsersSizes();
        public static CompanyDataSizes CompanyData { get; } = new CompanyDataSizes();
        public static CylindersSizes Cylinders { get; } = new CylindersSizes();
        public static CylinderGroupsSizes CylinderGroups { get; } = new CylinderGroupsSizes();
        public static CKeysSizes CKeys { get; } = new CKeysSizes();
        public static ElectronicKeysSizes ElectronicKeys { get; } = new ElectronicKeysSizes();
        public static MechanicalKeysSizes MechanicalKeys { get; } = new MechanicalKeysSizes();
        public static KeyLinesSizes KeyLines { get; } = new KeyLinesSizes();
        public static KeyGroupsSizes KeyGroups { get; } = new KeyGroupsSizes();
        public static HandOutInTextTemplatesSizes HandOutInTextTemplates { get; } = new HandOutInTextTemplatesSizes();
        public static RemotePDsSizes RemotePDs { get; } = new RemotePDsSizes();
        public static ScheduleTemplatesSizes ScheduleTemplates { get; } = new ScheduleTemplatesSizes();

        public class SystemSizes
        {
            public int SystemNumber => 20;
            public int Project => 50;
            public int CustomerName => 50;
            public int CustomerAddress => 50;
            public int CustomerCity => 30;
            public int CustomerZipCode => 10;
            public int CustomerCountry => 30;
            public int CustomerPhone => 35;
            public int CustomerEmail => 100;
        }

        public class PersonsSizes
        {
            public int Number => 20;
            public int Title => 25;
            public int FirstName => 50;
            public int MiddleName => 50;
            public int LastName => 50;
            public int Suffix => 20;
            public int Phone => 35;
            public int Email => 100;
            public int WorkPlace => 50;
            public int WorkFax => 35;
            public int Profession => 50;
            public int Organization => 50;
            public int Office => 50;
            public int Department => 50;
            public int AddressStreet => 50;
            public int AddressCity => 30;
            public int AddressZipCode => 10;
            public int AddressState => 30;
            public int AddressCountry => 30;
        }

        public class UsersSizes
        {
            public int Name => 50;
            public int Password => 50;
        }

        public class CompanyDataSizes
        {
            public int Name => 50;
            public int Address => 50;
            public int ZipCode => 10;
            public int City => 30;
            public int Province => 30;
            public int Country => 30;
            public int Phone => 35;
            public int Email => 100;
        }

        public class CylindersSizes
        {
            public int Name => 50;
            public int SecondName => 50;
            public int Marking => 25;
            public int AltMarking => 25;
            public int Color => 25;
            public int ArticleNumber => 50;
            public int IDExternal => 36;
        }

        public class CylinderGroupsSizes
        {
            public int Name => 50;
            public int IDExternal => 36;
        }

        public class CKeysSizes
        {
            public int Name => 50;
            public int Marking => 25;
            public int IDExternal => 36;
        }

        public class ElectronicKeysSizes
        {
            public int Name => 50;
            public int Marking => 25;
            public int AltMarking => 25;
            public int ArticleNumber => 50;
            public int IDExternal => 36;
        }

        public class MechanicalKeysSizes
        {
            public int Name => 50;
            public int Marking => 25;
            public int AltMarking => 25;
            public int IDExternal => 36;
        }

        public class KeyLinesSizes
        {
            public int Name => 50;
            public int Marking => 25;
            public int AltMarking => 25;
            public int IDExternal => 36;
        }

        public class KeyGroupsSizes
        {
            public int Name => 50;
            public int IDExternal => 36;
        }

        public class HandOutInTextTemplatesSizes
        {
            public int Name => 50;
        }

        public class RemotePDsSizes
        {
            public int Name => 50;
            public int Marking => 25;
            public int Hostname => 63;
            public int MACAddress => 17;
        }
    
        public class ScheduleTemplatesSizes
        {
            public int Name => 50;
        }
    }
}
