/*
 * Passes an ElectronicKey for setting up broken or lost options; the reference is stored without
 * checks.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class SetupBrokenLostOptionsParameter : ParameterBase
{
    public SetupBrokenLostOptionsParameter(ElectronicKey electronicKey)
    {
        ElectronicKey = electronicKey;
    }

    public ElectronicKey ElectronicKey { get; internal set; }
}
