/*
 * Passes one ElectronicKey for a key audit trail; the reference is stored as given, null included.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

public class KeyAuditTrailKeyParameter : ParameterBase
{
    public KeyAuditTrailKeyParameter(ElectronicKey electronicKey)
    {
        ElectronicKey = electronicKey;
    }

    public ElectronicKey ElectronicKey { get; internal set; }
}
