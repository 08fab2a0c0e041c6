/*
 * Declares the system-scoped operations on KeyLine data: listing a system's key lines as an
 * observable collection, fetching one by numeric ID or by external string ID, and creating,
 * updating or deleting one.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeyLinesService
    {
        bool DataLoaded { get; }

        ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem);

        void UpdateKeyLine(KeyLine keyLine);

        KeyLine GetKeyLineByID(int idSystem, int idKeyLine);

        KeyLine GetKeyLineByExternalID(int idSystem, string externalID);

        void CreateKeyLine(KeyLine keyLine);

        void DeleteKeyLine(KeyLine keyLine);

        void Reset(int idSystem, bool forceReload);
    }
}
