using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Marks that the cylinder list is shown in the lockchart; its presence is the whole signal.
/// </summary>
public class LockchartCylinderListParameter : ParameterBase
{
}
