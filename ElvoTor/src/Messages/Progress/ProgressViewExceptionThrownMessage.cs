/*
 * Carries a view ID and an Exception. The null initializer runs before the constructor body, which
 * then overwrites it with the argument.
 */
using ElvoTor.Managers.Messages.DataModel;
using System;

namespace ElvoTor.Messages.Progress
{
	public class ProgressViewExceptionThrownMessage : MessageBase
	{
		public ProgressViewExceptionThrownMessage(
			string viewID,
			Exception exception)
		{
			ViewID = viewID;
			Exception = exception;
		}

		public string ViewID { get; private set; }
		public Exception Exception { get; private set; } = null;
	}
}
