using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Windows
{
	/// <summary>
	/// Emitted when the search in the list gives a result
	/// </summary>
	public class FindResultMessage : MessageBase
    {
        /// <summary>
        /// The result text is passed through unchanged; null and empty are not filtered.
        /// </summary>
        public FindResultMessage(string result)
        {
            Result = result;
        }

        public string Result { get; private set; }
    }
}
