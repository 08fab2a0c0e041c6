/*
 * Open or closed state of a list node; None is 0.
 */
namespace ElvoTor.Types.Lists
{
    public enum ListNodeState
    {
        None = 0,
        Opened = 1,
        Closed = 2
    }
}
