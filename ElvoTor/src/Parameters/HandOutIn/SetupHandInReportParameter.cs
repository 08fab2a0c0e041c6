using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Parameters.HandOutIn
{
	/// <summary>
	/// Parameter reporting whether the hand-in setup cleaned anything.
	/// </summary>
	public class SetupHandInReportParameter : ParameterBase
	{
		/// <summary>
		/// Constructor of <see cref="SetupHandInReportParameter"/>.
		/// </summary>
		/// <param name="cleaned">Whether or not has been cleaned.</param>
		public SetupHandInReportParameter(bool cleaned)
		{
			Cleaned = cleaned;
		}

		/// <summary>
		/// The initializer is always overwritten by the constructor, so false is never seen unless
		/// set there.
		/// </summary>
		public bool Cleaned { get; private set; } = false;
	}
}
