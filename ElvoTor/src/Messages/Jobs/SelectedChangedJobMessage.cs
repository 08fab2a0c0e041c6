/*
 * Carries the newly selected job, set once by the constructor and read-only to receivers.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Jobs
{
	public class SelectedChangedJobMessage : MessageBase
    {
        public SelectedChangedJobMessage(Job job)
        {
            Job = job;
        }

        public Job Job { get; private set; }
    }
}
