using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Marks that the cylinder list is shown for changing accesses in the lockchart; its presence is the whole signal.
/// </summary>
public class LockchartCylinderChangeAccessesListParameter : ParameterBase
{
}
