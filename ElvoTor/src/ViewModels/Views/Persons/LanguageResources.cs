namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Prefixes of the generated person numbers, the same as the employee and visitor actions use.
    /// </summary>
    public static class LanguageResources
    {
        public const string Caption_PersonNumber_Employee_Abbreviation = "E";
        public const string Caption_PersonNumber_Visitor_Abbreviation = "V";
    }
}
