namespace ElvoTor.Managers.Views.Exceptions.Base;

/// <summary>
/// Error codes of the view manager; the user text of each is the language key "log" + number.
/// </summary>
public enum ErrorCode
{
    CE_VIEW_UNEXPECTED
}
