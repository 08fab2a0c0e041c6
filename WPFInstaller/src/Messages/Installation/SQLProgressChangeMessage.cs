using WPFInstaller.Managers.Messages.DataModel;

namespace WpfInstaller.Messages.Installation
{
    /// <summary>
    /// Reports the progress of the database instance set-up: its range and the current value.
    /// </summary>
    public class SQLProgressChangeMessage : MessageBase
    {
        public SQLProgressChangeMessage(int startProgress, int endProgress, int currentProgress)
        {
            StartProgress = startProgress;
            EndProgress = endProgress;
            CurrentProgress = currentProgress;
        }

        public int StartProgress { get; private set; }

        public int EndProgress { get; private set; }

        public int CurrentProgress { get; private set; }
    }
}
