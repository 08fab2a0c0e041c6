namespace ElvoTor.Types.Languages
{
    /// <summary>
    /// Language keys used by LicenseActions, ScheduleTemplatesActions, UserRightsActions; each key is its own name.
    /// </summary>
    public static class LangID
    {
        public const string C_STR_CONFIRMMESSAGE = nameof(C_STR_CONFIRMMESSAGE);
        public const string C_STR_DONE = nameof(C_STR_DONE);
        public const string C_STR_INCORRECTCOMPUTERNAME = nameof(C_STR_INCORRECTCOMPUTERNAME);
        public const string C_STR_INVALIDSAVE = nameof(C_STR_INVALIDSAVE);
        public const string C_STR_LICENSEKEYWRITTENLASTMKS = nameof(C_STR_LICENSEKEYWRITTENLASTMKS);
        public const string C_STR_LICENSEKEYWRITTENLASTMKSLIST = nameof(C_STR_LICENSEKEYWRITTENLASTMKSLIST);
        public const string C_STR_MULTISYSTEMNOTLICENSED = nameof(C_STR_MULTISYSTEMNOTLICENSED);
        public const string C_STR_NORIGHT = nameof(C_STR_NORIGHT);
        public const string C_STR_REPAIRERRORLOADINGLICENSE = nameof(C_STR_REPAIRERRORLOADINGLICENSE);
        public const string C_STR_REPAIRLICENCEFILENOTINSTALLED = nameof(C_STR_REPAIRLICENCEFILENOTINSTALLED);
        public const string C_STR_RETRY = nameof(C_STR_RETRY);
        public const string C_STR_SUBSCRIPTIONEXPIREDDATE1 = nameof(C_STR_SUBSCRIPTIONEXPIREDDATE1);
    }
}
