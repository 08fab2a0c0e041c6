/*
 * Remote PD kinds, wall or mobile; None is 0.
 */
namespace ElvoTor.Types.RemotePDs
{
    public enum RemotePDType
    {
        None = 0,
        WallPD = 1,
        MobilePD = 2
    }
}
