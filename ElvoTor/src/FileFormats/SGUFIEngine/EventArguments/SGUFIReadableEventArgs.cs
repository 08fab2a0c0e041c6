/*
 * Event data with a Read flag that starts true until a handler clears it.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIReadableEventArgs : SGUFIEventArgs
{
	public SGUFIReadableEventArgs()
	{
		Read = true;
	}

	public bool Read { get; set; }
}
