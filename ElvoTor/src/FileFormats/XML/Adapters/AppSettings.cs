namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// External IDs of the template keys that XMLAccessesAdapter leaves out of the accesses; each
    /// holds its own name, as the project holds no other value for them.
    /// </summary>
    public static class AppSettings
    {
        public const string TemplateKeyIDExternalEndoscopePartial = nameof(TemplateKeyIDExternalEndoscopePartial);
        public const string TemplateKeyIDExternalGeneratorKeyType_0 = nameof(TemplateKeyIDExternalGeneratorKeyType_0);
        public const string TemplateKeyIDExternalGeneratorKeyType_1NoCommunication = nameof(TemplateKeyIDExternalGeneratorKeyType_1NoCommunication);
        public const string TemplateKeyIDExternalKeyOnTimeLimited = nameof(TemplateKeyIDExternalKeyOnTimeLimited);
    }
}
