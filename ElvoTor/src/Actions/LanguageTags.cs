namespace ElvoTor.Actions
{
    /// <summary>
    /// Language keys used by CylinderActions.CreateUpdateDelete; each key is its own name.
    /// </summary>
    public static class LanguageTags
    {
        public const string Tag_Action_Cancel = nameof(Tag_Action_Cancel);
        public const string Tag_Cylinders_Create_Confirmation = nameof(Tag_Cylinders_Create_Confirmation);
        public const string Tag_Cylinders_Create_Error = nameof(Tag_Cylinders_Create_Error);
        public const string Tag_Cylinders_Delete_Confirmation = nameof(Tag_Cylinders_Delete_Confirmation);
        public const string Tag_Cylinders_Delete_Error = nameof(Tag_Cylinders_Delete_Error);
        public const string Tag_Cylinders_Delete_Question = nameof(Tag_Cylinders_Delete_Question);
        public const string Tag_Cylinders_MultiCreate_Cancelled = nameof(Tag_Cylinders_MultiCreate_Cancelled);
        public const string Tag_Cylinders_MultiCreate_Confirmation = nameof(Tag_Cylinders_MultiCreate_Confirmation);
        public const string Tag_Cylinders_MultiCreate_Error = nameof(Tag_Cylinders_MultiCreate_Error);
        public const string Tag_Cylinders_MultiCreate_Executing = nameof(Tag_Cylinders_MultiCreate_Executing);
        public const string Tag_Cylinders_Update_Error = nameof(Tag_Cylinders_Update_Error);
        public const string Tag_Logs_CreateManuallyCylinder_Description = nameof(Tag_Logs_CreateManuallyCylinder_Description);
        public const string Tag_Logs_DeleteManuallyCylinder_Description = nameof(Tag_Logs_DeleteManuallyCylinder_Description);
        public const string Tag_Logs_ReturnCylinder_Description = nameof(Tag_Logs_ReturnCylinder_Description);
        public const string Tag_ReturnToSystem_Confirmation = nameof(Tag_ReturnToSystem_Confirmation);
        public const string Tag_ReturnToSystem_Error = nameof(Tag_ReturnToSystem_Error);
        public const string Tag_ReturnToSystem_Question = nameof(Tag_ReturnToSystem_Question);
        public const string Tag_StatusChange_Notes = nameof(Tag_StatusChange_Notes);
    }
}
