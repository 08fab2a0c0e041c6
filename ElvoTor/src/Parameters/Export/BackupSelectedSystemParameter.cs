/*
 * ParameterBase subtype carrying one SelectedSystem string, stored unchecked, so null or empty
 * passes through.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Export
{
	public class BackupSelectedSystemParameter : ParameterBase
	{
		public BackupSelectedSystemParameter(string selectedSystem)
		{
			SelectedSystem = selectedSystem;
		}

		public string SelectedSystem { get; private set; }
	}
}
