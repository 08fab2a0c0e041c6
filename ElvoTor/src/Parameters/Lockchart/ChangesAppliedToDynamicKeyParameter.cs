using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Marks that access changes were applied to a dynamic key; its presence is the whole signal.
/// </summary>
public class ChangesAppliedToDynamicKeyParameter : ParameterBase
{
}
