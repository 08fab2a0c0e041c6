using ElvoTor.Managers.Messages.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Messages.List
{
	/// <summary>
	/// Request to resume the key detector of key lists 
	/// </summary>
	public class ResumeKeyListKeyDetectorRequestMessage : MessageBase
    {
        /// <summary>
        /// Carries no data; the message type alone is the signal.
        /// </summary>
        public ResumeKeyListKeyDetectorRequestMessage() {}
    }
}
