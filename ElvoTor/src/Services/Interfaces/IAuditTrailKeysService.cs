using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.AuditTrailList;
using ElvoTor.Parameters.AuditTrail;
using ElvoTor.Services.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    /// <summary>
    /// Describes a service object for the Audit trail of keys
    /// </summary>
    public interface IAuditTrailKeysService
    {
        /// <summary>
        /// Gets the audit trail of a key based on the applied filters
        /// </summary>
        ObservableCollection<KeyAuditTrailItem> GetAuditTrailByKey(ElectronicKey electronicKey, AuditTrailOptionsParameter filter);

        /// <summary>Creates a audit item</summary>
        /// <param name="item">The audit item to create.</param>
        /// <returns>The created audit item</returns>
        KeyAuditTrailItem CreateAuditTrailItem(KeyAuditTrailItem item);

        /// <summary>Removes the audits of the specified key based on the applied filters</summary>
        /// <param name="electronicKey">Key object.</param>
        void DeleteKeyAuditTrail(ElectronicKey electronicKey);

        /// <summary>Clears the current list of audit trail and reloads it from the database if forced.</summary>
        /// <param name="idSystem">The id system.</param>
        void Reset(int idSystem);
    }

}
