/*
 * Carries no data, so only its type distinguishes it from other ParameterBase values.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutIn;

public class HandInKeyListParameter : ParameterBase
{
    public HandInKeyListParameter()
    {
    }
}
