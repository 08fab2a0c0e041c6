/*
 * Parameter-manager exception that passes its message and inner exception to CustomException,
 * using an empty message when none is given.
 */
using System;

namespace WPFInstaller.Managers.Parameters.Exceptions.Base
{
  public class ParameterManagerBaseException : Utils.Exceptions.CustomException
  {
    public ParameterManagerBaseException() : base("", null) { }

    public ParameterManagerBaseException(Exception innerException) : base("", innerException) { }

    public ParameterManagerBaseException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// Returns one fixed Czech text regardless of the message or inner exception passed in.
    /// </summary>
    public override string ToUserText()
    {
      return "Povedlo se nám získat hodnotu parametru.";
    }
  }
}
