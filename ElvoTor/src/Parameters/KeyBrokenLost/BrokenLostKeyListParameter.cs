/*
 * Holds no data; only its type distinguishes it from other parameters.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class BrokenLostKeyListParameter : ParameterBase
{
    public BrokenLostKeyListParameter()
    {
    }
}
