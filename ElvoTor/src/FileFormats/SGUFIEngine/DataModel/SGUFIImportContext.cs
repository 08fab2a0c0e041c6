/*
 * Carries the state of one import: the requested mode, the gathered data, the recorded issues, a
 * backup mode and a system id. Modes start as None and the id starts at zero.
 */
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.Types.MigrateImportRestore;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel;

public class SGUFIImportContext
{
	public SGUFIImportContext()
	{
		ImportMode = SGUFIImportMode.None;
		Data = new SGUFIImportedData();
		Issues = new FileFormatsImportIssues();
		MigrateBackupMode = MigrateBackupMode.None;
		IDSystem = 0;
	}

	public SGUFIImportMode ImportMode { get; set; }

	/// <summary>
	/// Only this class can replace the instance created in the constructor, so other code works
	/// with that same object.
	/// </summary>
	public SGUFIImportedData Data { get; private set; }

	public FileFormatsImportIssues Issues { get; private set; }

	public MigrateBackupMode MigrateBackupMode { get; set; }

	public int IDSystem { get; set; }
}
