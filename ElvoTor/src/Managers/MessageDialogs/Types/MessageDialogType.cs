/*
 * Error is member 0, so an unset value of this type means Error.
 */
namespace ElvoTor.Managers.MessageDialogs.Types
{
    public enum MessageDialogType
    {
        Error,
        Warning,
        Information,
        Question,
        UnderConstruction,
        ReadOnlyMode,
        ScheduleMismatch
    }
}
