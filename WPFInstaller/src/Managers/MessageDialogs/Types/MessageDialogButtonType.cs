namespace WPFInstaller.Managers.MessageDialogs.Types
{
    /// <summary>
    /// Enum that defines message button type.
    /// </summary>
    public enum MessageDialogButtonType
    {
        /// <summary>
        /// Closed is 0, so an unset button result reads as Closed.
        /// </summary>
        Closed,
        OK,
        Yes,
        No,
        Cancel,
        Continue,
        Retry,
        Select
    }
}
