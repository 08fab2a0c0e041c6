namespace ElvoTor.FileFormats
{
    /// <summary>
    /// Language keys used by SGUFIELSAccessesAdapter, XMLUpdateAdapter; each key is its own name.
    /// </summary>
    public static class LanguageStrings
    {
        public const string label_Import = nameof(label_Import);
        public const string label_Step = nameof(label_Step);
        public const string label_over = nameof(label_over);
        public const string message_operation_cancelled = nameof(message_operation_cancelled);
        public const string xmluiadapter_message_accesses_update = nameof(xmluiadapter_message_accesses_update);
        public const string xmluiadapter_message_cliq_cylinder_groups_update = nameof(xmluiadapter_message_cliq_cylinder_groups_update);
        public const string xmluiadapter_message_cliq_security_update = nameof(xmluiadapter_message_cliq_security_update);
        public const string xmluiadapter_message_cylinders_update = nameof(xmluiadapter_message_cylinders_update);
        public const string xmluiadapter_message_db_save = nameof(xmluiadapter_message_db_save);
        public const string xmluiadapter_message_electronic_keys_update = nameof(xmluiadapter_message_electronic_keys_update);
        public const string xmluiadapter_message_final_operations = nameof(xmluiadapter_message_final_operations);
        public const string xmluiadapter_message_import_backup = nameof(xmluiadapter_message_import_backup);
        public const string xmluiadapter_message_import_error = nameof(xmluiadapter_message_import_error);
        public const string xmluiadapter_message_key_cuttings_update = nameof(xmluiadapter_message_key_cuttings_update);
        public const string xmluiadapter_message_key_groups_update = nameof(xmluiadapter_message_key_groups_update);
        public const string xmluiadapter_message_key_update = nameof(xmluiadapter_message_key_update);
        public const string xmluiadapter_message_mechanical_keys_update = nameof(xmluiadapter_message_mechanical_keys_update);
        public const string xmluiadapter_message_mks_info_update = nameof(xmluiadapter_message_mks_info_update);
        public const string xmluiadapter_message_remote_pr_devices_update = nameof(xmluiadapter_message_remote_pr_devices_update);
        public const string xmluiadapter_message_system_counters_update = nameof(xmluiadapter_message_system_counters_update);

        public static class Resources
        {
            public const string KeyLineID = nameof(KeyLineID);
            public const string SGUFIAccessItemNumber = nameof(SGUFIAccessItemNumber);
        }
    }
}
