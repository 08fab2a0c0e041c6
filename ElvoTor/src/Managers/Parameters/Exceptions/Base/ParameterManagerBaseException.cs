/*
 * Base exception for parameter manager errors, whose parameterless and inner-only constructors
 * pass an empty message.
 */
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.Parameters.Exceptions.Base;

public class ParameterManagerBaseException : CustomException
{
    public ParameterManagerBaseException() : base("", null)
    {
    }

    public ParameterManagerBaseException(Exception innerException) : base("", innerException)
    {
    }

    public ParameterManagerBaseException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public override string ToUserText()
    {
        // User text ignores the message and inner exception and always returns one string looked
        // up by key.
        return LanguageManager["UI_Parameters_ParameterManager"];
    }
}
