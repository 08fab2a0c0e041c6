namespace ElvoTor.ValueConverters.Cylinders
{
    /// <summary>
    /// Names of the colour resources the converters look up; each is its own name.
    /// </summary>
    public static class UIColorProperties
    {
        public const string BrokenCylinderStatusColor = "BrokenCylinderStatusColor";
        public const string DefaultFontColor = "DefaultFontColor";
        public const string TypeElectronicListColor = "TypeElectronicListColor";
        public const string TypeGroupListColor = "TypeGroupListColor";
        public const string TypeMechanicalListColor = "TypeMechanicalListColor";
    }
}
