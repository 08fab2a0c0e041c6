namespace ElvoTor.ViewModels.Views.CKeys
{
    /// <summary>
    /// Language keys of the texts it names; each key is its own name.
    /// </summary>
    public static class LocalizationStrings
    {
        public static class Development
        {
            public const string DOC_WAIT_INSERT_CKEY_START = "DOC_WAIT_INSERT_CKEY_START";
            public const string WF_CKEYCTXMENU_INSERT_ANOTHER_CKEY_START = "WF_CKEYCTXMENU_INSERT_ANOTHER_CKEY_START";
            public const string WF_CKEYCTXMENU_INSERT_OWN_CKEY_START = "WF_CKEYCTXMENU_INSERT_OWN_CKEY_START";
            public const string WF_CKEYCTXMENU_OFFICER_HANDIN = "WF_CKEYCTXMENU_OFFICER_HANDIN";
            public const string WF_CKEYCTXMENU_SYNC_CKEY_START = "WF_CKEYCTXMENU_SYNC_CKEY_START";
            public const string WF_CKEYCTXMENU_WAIT_ERROR = "WF_CKEYCTXMENU_WAIT_ERROR";
        }
        public static class Global
        {
            public const string MNU_HANDIN_HANDIN = "MNU_HANDIN_HANDIN";
            public const string MNU_HANDIN_HANDOUT = "MNU_HANDIN_HANDOUT";
            public const string SYSTEMTIME = "SYSTEMTIME";
            public const string TIMESYNC = "TIMESYNC";
            public const string TIMESYNC_ERR = "TIMESYNC_ERR";
            public const string USR_HAND_IN_WARN = "USR_HAND_IN_WARN";
        }
    }
}
