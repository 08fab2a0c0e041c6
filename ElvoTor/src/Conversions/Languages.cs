namespace ElvoTor.Conversions
{
    /// <summary>
    /// Language text IDs of the values the conversions turn into text.
    /// </summary>
    public static class Languages
    {
        public static class Keys
        {
            public const string Broken = "Broken";
            public const string HandedOut = "HandedOut";
            public const string InStock = "InStock";
            public const string Locked = "Locked";
            public const string Lost = "Lost";
            public const string Disabled = "Disabled";
            public const string Planned = "Planned";
            public const string Master = "Master";
            public const string Normal = "Normal";
            public const string OldMaster = "OldMaster";
            public const string Replacement = "Replacement";
            public const string SubMaster = "SubMaster";
            public const string Installed = "Installed";
            public const string Both = "Both";
            public const string ASide = "ASide";
            public const string BSide = "BSide";
            public const string NormalKey = "NormalKey";
            public const string QuartzKey = "QuartzKey";
            public const string DynamicKey = "DynamicKey";
            public const string MechanicalKey = "MechanicalKey";
            public const string Always = "Always";
            public const string Never = "Never";
            public const string Period = "Period";
            public const string ElectronicCylinder = "ElectronicCylinder";
            public const string MechanicalCylinder = "MechanicalCylinder";
            public const string CKey = "CKey";
            public const string Dr = "Dr";
            public const string Mr = "Mr";
            public const string Mrs = "Mrs";
            public const string Miss = "Miss";
            public const string Company = "Company";
            public const string Active = "Active";
            public const string Inactive = "Inactive";
            public const string Employee = "Employee";
            public const string Visitor = "Visitor";
            public const string Friday = "Friday";
            public const string Monday = "Monday";
            public const string Saturday = "Saturday";
            public const string Sunday = "Sunday";
            public const string Thursday = "Thursday";
            public const string Tuesday = "Tuesday";
            public const string Wednesday = "Wednesday";
            public const string None = "None";
            public const string Standard = "Standard";
            public const string Advanced = "Advanced";
            public const string Remote = "Remote";
            public const string DES = "DES";
            public const string AES = "AES";
        }
    }
}
