using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Jobs
{
	/// <summary>
	/// Emitted when the job list is requested
	/// </summary>
	public class RefreshJobListRequestMessage : MessageBase
    {
        /// <summary>
        /// Carries no data; the type alone requests the job list.
        /// </summary>
        public RefreshJobListRequestMessage() { }
    }
}
