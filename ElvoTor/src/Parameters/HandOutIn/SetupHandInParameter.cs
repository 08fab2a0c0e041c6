using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Parameters.HandOutIn
{
	/// <summary>
	/// Parameter to start a hand-in setup from a given UI source.
	/// </summary>
	public class SetupHandInParameter : ParameterBase
	{
		/// <summary>
		/// Constructor of <see cref="SetupHandInParameter"/>.
		/// </summary>
		/// <param name="uiSource">Indicates where the setup is being called from.</param>
		/// <param name="element">The UI element of the visual where the key is being selected.</param>
		public SetupHandInParameter(
			HandInUISource uiSource, 
			object element)
		{
			UISource = uiSource;
			// Untyped so any visual can be passed; readers must cast according to UISource.
			Element = element;
		}

		/// <summary>
		/// Gets the type of UI element that is requesting it.
		/// </summary>
		public HandInUISource UISource { get; private set; }

		/// <summary>
		/// Gets the element of the UI to sort from.
		/// </summary>
		public object Element { get; private set; }
	}
}
