/*
 * Holds no data; only its type tells it apart from other parameters.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class SetupSelectKeyToMarkAsLostParameter : ParameterBase
{
    public SetupSelectKeyToMarkAsLostParameter()
    {
    }
}
