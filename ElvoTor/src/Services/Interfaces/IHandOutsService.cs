/*
 * Declares hand-out records: per-system and per-element getters, create, update, a lookup by id, a
 * bulk delete by system, and Reset.
 */
using System.Collections.ObjectModel;
using ElvoTor.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Services.Interfaces
{
    public interface IHandOutsService
    {
        bool DataLoaded { get; }

        ObservableCollection<HandOut> GetHandOuts(int idSystem);

        /// <summary>
        /// The element is given as a HandOutKeyType plus an int key id.
        /// </summary>
        ObservableCollection<HandOut> GetHandOutsByElement(int idSystem, HandOutKeyType keyType, int idKey);

        void CreateHandOut(HandOut handOut);

        void UpdateHandOut(HandOut handOut);

        HandOut GetHandOutByID(int idSystem, int id);

        void DeleteHandOutsBySystem(int idSystem);

        void Reset(int idSystem);
    }
}
