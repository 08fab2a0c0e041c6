using ElvoTor.FileFormats.SGUFIEngine.DataModel;

namespace ElvoTor.FileFormats.SGUFIEngine.EventArguments;

public class SGUFIRecordReadEventArgs : SGUFIEventArgs
{
	public SGUFIRecordReadEventArgs(SGUFIHeader header, SGUFITableOfSystemsItem system, SGUFITOCItem section, int numberOfRecords, int recordIndex1B) : base()
	{
		Header = header;
		System = system;
		Section = section;
		NumberOfRecords = numberOfRecords;
		RecordIndex1B = recordIndex1B;
	}

	public SGUFIHeader Header { get; private set; }

	public SGUFITableOfSystemsItem System { get; private set; }

	public SGUFITOCItem Section { get; private set; }

	public int NumberOfRecords { get; private set; }

	/// <summary>
	/// One-based position of the record just read, running from 1 to NumberOfRecords.
	/// </summary>
	public int RecordIndex1B { get; private set; }
}
