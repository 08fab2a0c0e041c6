namespace ElvoTor.ValueConverters.Users
{
    /// <summary>
    /// The C-Key properties the converter can show, named by the binding's parameter; each is its own name.
    /// </summary>
    public static class CKeyToStringProperties
    {
        public const string DateAndTimeWithdrawal = "DateAndTimeWithdrawal";
        public const string Marking = "Marking";
        public const string Name = "Name";
        public const string Type = "Type";
    }
}
