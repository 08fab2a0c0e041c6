/*
 * None is member 0 and the default; the remaining members number in order.
 */
namespace ElvoTor.RemoteController.DataModel
{
    public enum ControllerJobStatus
    {
        None,
        NotExecuted,
        Executed,
        Error,
        UnknownJob
    }
}
