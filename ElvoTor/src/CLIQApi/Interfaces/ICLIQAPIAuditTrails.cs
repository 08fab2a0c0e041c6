/*
 * Declares reading a key audit trail over a PD port, filtered by AuditTrailFilterInformation, with
 * a Func<bool> passed for cancellation.
 */
using ElvoTor.CLIQApi.Types;
using ElvoTor.Types.AuditTrail;
using System;
using System.Collections.Generic;

namespace ElvoTor.CLIQApi.Interfaces
{
    public interface ICLIQAPIAuditTrails
    {
        /// <summary>
        /// Read Key Audit Trail
        /// </summary>
        List<CLIQAPIAuditTrailEventInformation> ReadKeyAuditTrail(CLIQAPIPDPort pdPort, AuditTrailFilterInformation filterInformation, Func<bool> cancelationAction);
    }
}
