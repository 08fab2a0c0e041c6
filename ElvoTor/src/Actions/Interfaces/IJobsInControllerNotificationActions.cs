namespace ElvoTor.Actions.Interfaces
{
    /// <summary>
    /// Job notification actions for controllers; it adds nothing to the base action members.
    /// </summary>
    public interface IJobsInControllerNotificationActions
    {
    }
}
