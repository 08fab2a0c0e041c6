namespace WPFInstaller.Managers.MessageDialogs.Types
{
    /// <summary>
    /// Enum that defines message type.
    /// </summary>
    public enum MessageDialogType
    {
        /// <summary>
        /// Error is 0, so an unset dialog type reads as Error.
        /// </summary>
        Error,
        Warning,
        Information,
        Question,
        UnderConstruction,
        ReadOnlyMode
    }
}
