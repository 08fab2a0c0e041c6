/*
 * Event data with a Done flag that starts true unless a handler clears it.
 */
namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIProcessableEventArgs : SGUFIEventArgs
{
	public SGUFIProcessableEventArgs()
	{
		Done = true;
	}

	public bool Done { get; set; }
}
