/*
 * None (0) is the default and is distinct from NotNeeded (1) and Done (2).
 */
namespace ElvoTor.RemoteController.DataModel
{
    public enum ControllerSoftwareUpdateResult
    {
        None,
        NotNeeded,
        Done,
        Error
    }
}
