/*
 * Passes one selected ElectronicKey along; the reference is stored as given, without a null check.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class SelectedBrokenLostKeyParameter : ParameterBase
{
    public SelectedBrokenLostKeyParameter(ElectronicKey electronicKey)
    {
        ElectronicKey = electronicKey;
    }

    public ElectronicKey ElectronicKey { get; internal set; }
}
