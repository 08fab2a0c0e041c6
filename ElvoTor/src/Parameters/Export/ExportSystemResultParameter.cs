/*
 * Carries one CompletedOK flag, set at construction and read-only to other classes.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Export
{
	public class ExportSystemResultParameter : ParameterBase
	{
		public ExportSystemResultParameter(bool completedOK)
		{
			CompletedOK = completedOK;
		}

		public bool CompletedOK { get; private set; }
	}
}
