using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

/// <summary>
/// Carries the electronic key whose revalidation settings are shown.
/// </summary>
public class ShowRevalidationSettingsParameter : ParameterBase
{
    public ShowRevalidationSettingsParameter(ElectronicKey electronicKey)
    {
        ElectronicKey = electronicKey;
    }

    public ElectronicKey ElectronicKey { get; internal set; }
}
