using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Parameters.HandOutIn
{
	/// <summary>
	/// Parameter to start a hand-out setup, naming the operation, the UI source and the element.
	/// </summary>
	public class SetupHandOutParameter : ParameterBase
	{
		/// <summary>
		/// Constructor of <see cref="SetupHandOutParameter"/>.
		/// </summary>
		/// <param name="operation">Hand Out or Hand In.</param>
		/// <param name="uiSource">Indicates where the setup is being called from.</param>
		/// <param name="element">The UI element of the visual where the key is being selected.</param>
		public SetupHandOutParameter(
			HandOutOperation operation, 
			HandOutUISource uiSource, 
			object element)
		{
			Operation = operation;
			UISource = uiSource;
			// Untyped so any visual can be passed; readers must cast according to UISource.
			Element = element;
		}

		/// <summary>
		/// Gets the type of operation to do.
		/// </summary>
		public HandOutOperation Operation { get; private set; }

		/// <summary>
		/// Gets the type of UI element that is requesting it.
		/// </summary>
		public HandOutUISource UISource { get; private set; }

		/// <summary>
		/// Gets the element of the UI to sort from.
		/// </summary>
		public object Element { get; private set; }
	}
}
