/*
 * Persists key lines per system with read-all, create, update, and both single and system-wide
 * deletes.
 */
using System.Collections.ObjectModel;

using ElvoTor.DataModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IKeyLinesTransceiver
    {
        ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem);

        void CreateKeyLine(KeyLine keyLine);

        void UpdateKeyLine(KeyLine keyLine);

        void DeleteKeyLinesBySystem(int idSystem);

        void DeleteKeyLine(KeyLine keyLine);
    }
}
