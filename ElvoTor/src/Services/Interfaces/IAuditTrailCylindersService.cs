using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Services.Base;
using ElvoTor.Types.Lockchart;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a service object for the Audit trail of cylinders
    /// </summary>
    public interface IAuditTrailCylindersService
    {
        /// <summary>
        /// Gets the audit trail of a cylinder
        /// </summary>
        /// <param name="cylinder"></param>
        /// <param name="cylinderSide"></param>
        /// <returns>The audit trail list</returns>
        ObservableCollection<CylinderAuditTrailItem> GetAuditTrailByCylinder(Cylinder cylinder, byte cylinderSide);

        /// <summary>Creates a audit item</summary>
        /// <param name="item">The audit item to create.</param>
        /// <returns>The created audit item</returns>
        CylinderAuditTrailItem CreateAuditTrailItem(CylinderAuditTrailItem item);

        /// <summary>Removes the audits of the specified cylinder based on the applied filters</summary>
        /// <param name="cylinder">Cylinder object.</param>
        /// <param name="cylinderSide">Cylinders Side.</param>
        void DeleteCylinderAuditTrail(Cylinder cylinder, LockchartAccessSide cylinderSide);

        /// <summary>Clears the current list of audit trail and reloads it from the database if forced.</summary>
        /// <param name="idSystem">The id system.</param>
        void Reset(int idSystem);

    }
}
