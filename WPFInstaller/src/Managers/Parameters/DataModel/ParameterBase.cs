#pragma warning disable

namespace WPFInstaller.Managers.Parameters.DataModel
{
	/// <summary>
	/// Class that presents base object for all other parameters.
	/// </summary>
	public class ParameterBase
	{
		//--------------------------------------------
		//--- Private
		//--------------------------------------------

		private string mID = null;

		//--------------------------------------------
		//--- Construction
		//--------------------------------------------

		/// <summary>
		/// Creating new instance.
		/// </summary>
		public ParameterBase()
		{
			// Default ID is the runtime type's full name, so each derived class gets its own, e.g.
			// WPFInstaller.Managers.Parameters.DataModel.ParameterBase.
			this.ID = this.GetType().ToString();
		}

		/// <summary>
		/// Creating new instance.
		/// </summary>
		public ParameterBase(string id)
		{
			// Stored as given, so null or duplicate IDs are accepted.
			this.ID = id;
		}

		//--------------------------------------------
		//--- Public
		//--------------------------------------------

		/// <summary>
		/// Determines ID of object.
		/// </summary>
		public string ID
		{
			get { return this.mID; }
			set { this.mID = value; }
		}
	}
}
