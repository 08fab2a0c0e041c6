using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Marks that applying dynamic key changes left pending (pink) accesses; its presence is the
/// whole signal.
/// </summary>
public class LockchartPinkAccessCreated : ParameterBase
{
}
