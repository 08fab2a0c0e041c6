/*
 * Carries a key status typed as object, so any value, null included, is accepted.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class ReturnToSystemOptionsParameter : ParameterBase
{
    public ReturnToSystemOptionsParameter(object keyStatus)
    {
        KeyStatus = keyStatus;
    }

    public object KeyStatus { get; internal set; }
}
