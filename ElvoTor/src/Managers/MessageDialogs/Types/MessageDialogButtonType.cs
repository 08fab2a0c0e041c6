namespace ElvoTor.Managers.MessageDialogs.Types
{
    /// <summary>
    /// Result of a message dialog.
    /// </summary>
    public enum MessageDialogButtonType
    {
        Closed, // Messagebox had no buttons or has been closed by default
        OK,
        Yes,
        No,
        Cancel,
        Continue,
        Retry,
        Select,
        Hidden,
        KeepSchedule,
        UpdateFromKey
    }
}
