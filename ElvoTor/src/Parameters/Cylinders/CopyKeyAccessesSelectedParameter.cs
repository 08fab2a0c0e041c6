/*
 * Holds three independent choices: copy the key, copy the cylinder and hand out the key.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cylinders;

public class CopyKeyAccessesSelectedParameter : ParameterBase
{
    public CopyKeyAccessesSelectedParameter(bool copyKey, bool copyCylinder, bool handOutKey)
    {
        CopyKey = copyKey;
        CopyCylinder = copyCylinder;
        HandOutKey = handOutKey;
    }

    /// <summary>
    /// Internal setters let only code in this assembly change a choice after construction.
    /// </summary>
    public bool CopyKey { get; internal set; }
    public bool CopyCylinder { get; internal set; }
    public bool HandOutKey { get; internal set; }
}
