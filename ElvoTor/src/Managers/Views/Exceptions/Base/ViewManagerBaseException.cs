/*
 * Base exception for view-manager failures; its user text ignores the stored message and always
 * shows the localized unexpected-view entry.
 */
#region Packages

using System;
using ElvoTor.Utils.Exceptions;

#endregion

namespace ElvoTor.Managers.Views.Exceptions.Base;

public class ViewManagerBaseException : CustomException
{
    public ViewManagerBaseException() : base("", null)
    {
    }

    public ViewManagerBaseException(Exception innerException) : base("", innerException)
    {
    }

    public ViewManagerBaseException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public override string ToUserText()
    {
        // The key is "log" plus the enum's numeric value, so renumbering that error code changes
        // the text shown.
        return LanguageManager[$"log{(int)ErrorCode.CE_VIEW_UNEXPECTED}"];
    }
}
