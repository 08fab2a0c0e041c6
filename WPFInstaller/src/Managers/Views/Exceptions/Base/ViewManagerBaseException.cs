/*
 * View-manager exception that hands its message and inner exception to CustomException, defaulting
 * to an empty message.
 */
using System;

namespace WPFInstaller.Managers.Views.Exceptions.Base
{
  public class ViewManagerBaseException : Utils.Exceptions.CustomException
  {
    public ViewManagerBaseException() : base("", null) { }

    public ViewManagerBaseException(Exception innerException) : base("", innerException) { }

    public ViewManagerBaseException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// User-facing text is a constant Czech sentence, independent of the constructor arguments.
    /// </summary>
    public override string ToUserText()
    {
      return "Povedlo se nám získat instanci obrazovky.";
    }
  }
}
