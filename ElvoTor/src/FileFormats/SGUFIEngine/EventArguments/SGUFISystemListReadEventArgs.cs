using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFISystemListReadEventArgs : SGUFICancellableEventArgs
{
	public SGUFISystemListReadEventArgs(SGUFITableOfSystems tableOfSystems) : base()
	{
		TableOfSystems = tableOfSystems;
	}

	/// <summary>
	/// Handlers inspect the systems in the file and can set Cancel to stop reading.
	/// </summary>
	public SGUFITableOfSystems TableOfSystems { get; private set; }
}
