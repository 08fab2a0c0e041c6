/*
 * Declares RemotePD data per system. Callers can list all or only active entries, fetch one by gr
 * and uid, by numeric ID or by external ID, and create or update one. Reset takes a forceReload
 * flag.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IRemotePDsService
    {
        bool DataLoaded { get; }

        ObservableCollection<RemotePD> GetRemotePDsBySystem(int idSystem);

        ObservableCollection<RemotePD> GetActiveRemotePDsBySystem(int idSystem);

        RemotePD GetRemotePDByGRUID(int idSystem, int gr, int uid);

        void UpdateRemotePD(RemotePD remotePD);

        RemotePD GetRemotePDByID(int idSystem, int idRemotePD);

        RemotePD GetRemotePDByExternalID(int idSystem, string externalID);

        void CreateRemotePD(RemotePD remotePD);

        void Reset(int idSystem, bool forceReload);
    }
}
