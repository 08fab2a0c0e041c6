using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Marks that a card was opened from the lockchart C-Key list; its presence is the whole signal.
/// </summary>
public class LockchartCylinderCKeyListParameter : ParameterBase
{
}
