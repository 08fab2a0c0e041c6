/*
 * Holds no data; only its type tells it apart from other ParameterBase values.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutIn;

public class HandOutKeyListParameter : ParameterBase
{
    public HandOutKeyListParameter()
    {
    }
}
