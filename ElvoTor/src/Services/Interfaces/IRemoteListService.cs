/*
 * Declares one query that builds a system's RemoteListItemAdapter list, together with a DataLoaded
 * flag.
 */
using ElvoTor.DataModel.Lists.RemoteList;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IRemoteListService
    {
        bool DataLoaded { get; }

        ObservableCollection<RemoteListItemAdapter> GetRemoteListBySystem(int idSystem);
    }
}
