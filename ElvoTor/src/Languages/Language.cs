namespace ElvoTor.Languages
{
    /// <summary>
    /// Texts used by the cylinder actions; each text is its own name.
    /// </summary>
    public static class Language
    {
        public static class CurrentLanguage
        {
            public const string Cylinder_Copy_Authorizations_Success = nameof(Cylinder_Copy_Authorizations_Success);
            public const string ErrorMessage_CanNotLoadData = nameof(ErrorMessage_CanNotLoadData);
            public const string Locks_Authorizations_Title = nameof(Locks_Authorizations_Title);
            public const string Locks_UpdatingMessage = nameof(Locks_UpdatingMessage);
            public const string Locks_Updating_Title = nameof(Locks_Updating_Title);
            public const string Person_StatusChanged = nameof(Person_StatusChanged);
            public const string PleaseProgramCylinderFirst = nameof(PleaseProgramCylinderFirst);
        }
    }
}
