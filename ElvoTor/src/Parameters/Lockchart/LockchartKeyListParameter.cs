using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Marks that the key list is shown in the lockchart; its presence is the whole signal.
/// </summary>
public class LockchartKeyListParameter : ParameterBase
{
}
