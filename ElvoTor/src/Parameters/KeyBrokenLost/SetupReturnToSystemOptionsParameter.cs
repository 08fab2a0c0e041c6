/*
 * Carries a key typed as object, accepting any value including null.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class SetupReturnToSystemOptionsParameter : ParameterBase
{
    public SetupReturnToSystemOptionsParameter(object key)
    {
        Key = key;
    }

    public object Key { get; internal set; }
}
