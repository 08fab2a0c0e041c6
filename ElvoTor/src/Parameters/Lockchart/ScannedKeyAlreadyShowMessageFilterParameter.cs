using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Marks that the scanned-key-already-shown message has been shown; its presence is the whole signal.
/// </summary>
public class ScannedKeyAlreadyShowMessageFilterParameter : ParameterBase
{
}
