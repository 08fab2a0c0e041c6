/*
 * Kinds of remote list rows, remote PDs and controllers, with None as zero.
 */
namespace ElvoTor.DataModel.Lists.RemoteList
{
    public enum RemoteListItemType
    {
        None,
        RemotePD,
        Controller
    }
}
