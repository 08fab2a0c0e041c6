/*
 * Declares the cylinder audit trail. Items can be read for a whole system or for one cylinder
 * side, and created, with the created item returned. Items can be deleted per cylinder side, by
 * date or for a whole system.
 */
using ElvoTor.DataModel.Lists.AuditTrailList;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    public interface IAuditTrailCylindersTransceiver
    {
        ObservableCollection<CylinderAuditTrailItem> GetAuditTrailBySystem(int idSystem);

        /// <summary>
        /// The cylinder side is given as a byte here.
        /// </summary>
        ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(int idSystem, int idCylinder, byte cylinderSide);

        CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item);

        void DeleteCylinderAuditTrail(int idSystem, int idCylinder, byte cylinderSide);

        void DeleteAuditTrailByDatetime(System.DateTime date);

        void DeleteAuditTrailBySystem(int idSystem);
    }
}
