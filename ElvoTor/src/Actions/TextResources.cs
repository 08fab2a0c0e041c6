namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by CylinderFirmwareUpgradeSessionsActions, EventActions; each key is its own name.
    /// </summary>
    public static class TextResources
    {
        public const string Common_Deleting_Revert_Error = nameof(Common_Deleting_Revert_Error);
        public const string Common_Saving_Error = nameof(Common_Saving_Error);
        public const string Common_Search = nameof(Common_Search);
    }
}
