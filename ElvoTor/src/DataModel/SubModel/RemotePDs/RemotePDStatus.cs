/*
 * Remote PD status, active or inactive; None is zero and therefore the default value.
 */
namespace ElvoTor.DataModel.SubModel.RemotePDs
{
    public enum RemotePDStatus
    {
        None,
        Active,
        Inactive
    }
}
