/*
 * Processable event data for reading one system, pairing its table-of-systems entry with the
 * import context; Done starts true and both properties have public setters.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIReadSystemEventArgs : SGUFIProcessableEventArgs
{
	public SGUFIReadSystemEventArgs(SGUFITableOfSystemsItem system, SGUFIImportContext importContext) : base()
	{
		System = system;
		ImportContext = importContext;
	}

	public SGUFITableOfSystemsItem System { get; set; }

	public SGUFIImportContext ImportContext { get; set; }
}
