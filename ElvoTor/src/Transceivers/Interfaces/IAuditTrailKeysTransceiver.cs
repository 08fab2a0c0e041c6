/*
 * Declares the key audit trail. Items can be read for a system or for one electronic key, and
 * created, with the created item returned. Items can be deleted per key, by date or for a whole
 * system, and a latest-date lookup is available per key.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.DataModel.SubModel.AuditTrails;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IAuditTrailKeysTransceiver
    {
        ObservableCollection<KeyAuditTrailItem> GetAuditTrailBySystem(int idSystem);

        ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(int idSystem, int idElectronicKey);

        /// <summary>
        /// Returns a JobExtraDataAuditTrailFilter rather than a bare date.
        /// </summary>
        JobExtraDataAuditTrailFilter GetLatestAuditTrailDatetimeByKey(int idSystem, int idElectronicKey);

        KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item);

        void DeleteKeyAuditTrail(int idSystem, int idElectronicKey);

        void DeleteAuditTrailByDatetime(System.DateTime date);

        void DeleteAuditTrailBySystem(int idSystem);
    }
}
