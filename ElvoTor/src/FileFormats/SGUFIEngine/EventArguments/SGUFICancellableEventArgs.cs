/*
 * Event data a handler can use to cancel a step; Cancel starts false.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFICancellableEventArgs : SGUFIEventArgs
{
	public SGUFICancellableEventArgs()
	{
		Cancel = false;
	}

	public bool Cancel { get; set; }
}
