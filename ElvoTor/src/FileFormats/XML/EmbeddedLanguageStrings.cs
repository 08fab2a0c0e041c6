namespace ElvoTor.FileFormats.XML
{
    /// <summary>
    /// Language keys used by XMLSaveAdapter; each key is its own name.
    /// </summary>
    public static class EmbeddedLanguageStrings
    {
        public const string UI_EXCEPTION_ERROR = nameof(UI_EXCEPTION_ERROR);
        public const string VIEW_PROGRESS_OPERATION_CANCELED = nameof(VIEW_PROGRESS_OPERATION_CANCELED);
        public const string VIEW_PROGRESS_READING = nameof(VIEW_PROGRESS_READING);
        public const string VIEW_PROGRESS_ROLLBACK_ERROR = nameof(VIEW_PROGRESS_ROLLBACK_ERROR);
        public const string VIEW_PROGRESS_ROLLBACK_SAVE_XML_INFO = nameof(VIEW_PROGRESS_ROLLBACK_SAVE_XML_INFO);
        public const string VIEW_PROGRESS_SAVE_XML_INFO = nameof(VIEW_PROGRESS_SAVE_XML_INFO);
        public const string VIEW_PROGRESS_SAVE_XML_PREPARATION = nameof(VIEW_PROGRESS_SAVE_XML_PREPARATION);
        public const string VIEW_PROGRESS_TITLE = nameof(VIEW_PROGRESS_TITLE);
        public const string XML_PARAMETER_CLIQCYLINDERGROUPLIST = nameof(XML_PARAMETER_CLIQCYLINDERGROUPLIST);
        public const string XML_PARAMETER_CLIQCYLINDERLIST = nameof(XML_PARAMETER_CLIQCYLINDERLIST);
        public const string XML_PARAMETER_CONTROLLEDENTITYLIST = nameof(XML_PARAMETER_CONTROLLEDENTITYLIST);
        public const string XML_PARAMETER_ELECTRONICKEYLIST = nameof(XML_PARAMETER_ELECTRONICKEYLIST);
        public const string XML_PARAMETER_FINAL_OPERATIONS = nameof(XML_PARAMETER_FINAL_OPERATIONS);
        public const string XML_PARAMETER_HANDOUTLIST = nameof(XML_PARAMETER_HANDOUTLIST);
        public const string XML_PARAMETER_KEYCUTTINGS_AND_COMBINATIONSLIST = nameof(XML_PARAMETER_KEYCUTTINGS_AND_COMBINATIONSLIST);
        public const string XML_PARAMETER_KEYDATAGROUPSLIST = nameof(XML_PARAMETER_KEYDATAGROUPSLIST);
        public const string XML_PARAMETER_KEYDATALIST = nameof(XML_PARAMETER_KEYDATALIST);
        public const string XML_PARAMETER_KEYOPERATIONLIST = nameof(XML_PARAMETER_KEYOPERATIONLIST);
        public const string XML_PARAMETER_MECHANICALKEYLIST = nameof(XML_PARAMETER_MECHANICALKEYLIST);
        public const string XML_PARAMETER_MKSID = nameof(XML_PARAMETER_MKSID);
        public const string XML_PARAMETER_PDCONTROLLISTEMLA = nameof(XML_PARAMETER_PDCONTROLLISTEMLA);
        public const string XML_PARAMETER_PERSONLIST = nameof(XML_PARAMETER_PERSONLIST);
        public const string XML_PARAMETER_SAVING_BACKWARD_STORAGE_DATA = nameof(XML_PARAMETER_SAVING_BACKWARD_STORAGE_DATA);
        public const string XML_PARAMETER_SYSTEMTAGS = nameof(XML_PARAMETER_SYSTEMTAGS);
    }
}
