namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by CylinderActions.CopyAndMove; each key is its own name.
    /// </summary>
    public static class LanguageSupport
    {
        public static class ID
        {
            public const string Change_File = nameof(Change_File);
            public const string Copying = nameof(Copying);
            public const string Please_log_in_or_import_a_key_with_access_to_the_A_or_B_side = nameof(Please_log_in_or_import_a_key_with_access_to_the_A_or_B_side);
            public const string Please_wait_while_the_cylinder_authorizations_are_copied = nameof(Please_wait_while_the_cylinder_authorizations_are_copied);
            public const string Unable_to_copy_cylinder_authorizations_See_log_for_details = nameof(Unable_to_copy_cylinder_authorizations_See_log_for_details);
        }
    }
}
