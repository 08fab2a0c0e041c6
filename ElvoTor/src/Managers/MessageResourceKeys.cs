namespace ElvoTor.Managers
{
    /// <summary>
    /// Language keys of the PIN and login texts; each key is its own name.
    /// </summary>
    public static class MessageResourceKeys
    {
        public const string InformationIncorrectUsernamePassword = "InformationIncorrectUsernamePassword";
        public const string PINCKeyMarking = "PINCKeyMarking";
        public const string PINViewTitle = "PINViewTitle";
        public const string PINWatermark = "PINWatermark";
        public const string TypePINApproverActionTitle = "TypePINApproverActionTitle";
        public const string TypePINApproverWatermark = "TypePINApproverWatermark";
        public const string TypePINGeneralActionTitle = "TypePINGeneralActionTitle";
    }
}
