/*
 * Exception type for log-manager errors built on CustomException, with constructors that forward a
 * message and inner exception to the base.
 */
using System;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.Logs.Exceptions.Base;

public class LogManagerBaseException : CustomException
{
	public LogManagerBaseException() : base("", null) { }
	public LogManagerBaseException(Exception innerException) : base("", innerException) { }
	public LogManagerBaseException(string message, Exception innerException) : base(message, innerException) { }

	public override string ToUserText()
	{
		// User text comes from a fixed LanguageManager key, not from the message.
		return LanguageManager[0x02AC31];
	}
}
