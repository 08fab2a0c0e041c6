/*
 * Event data raised before a section is read. It exposes the header, the system entry, the
 * section's table-of-contents item, the section count and the section's position, and inherits a
 * Read flag that starts true.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIDecideReadSectionEventArgs : SGUFIReadableEventArgs
{
	public SGUFIDecideReadSectionEventArgs(SGUFIHeader header, SGUFITableOfSystemsItem system, SGUFITOCItem section, int numberOfSections, int sectionIndex1B) : base()
	{
		Header = header;
		System = system;
		Section = section;
		NumberOfSections = numberOfSections;
		SectionIndex1B = sectionIndex1B;
	}

	public SGUFIHeader Header { get; private set; }

	public SGUFITableOfSystemsItem System { get; private set; }

	public SGUFITOCItem Section { get; private set; }

	public int NumberOfSections { get; private set; }

	/// <summary>
	/// Only the constructor sets this value, and nothing here checks it against NumberOfSections.
	/// </summary>
	public int SectionIndex1B { get; private set; }
}
