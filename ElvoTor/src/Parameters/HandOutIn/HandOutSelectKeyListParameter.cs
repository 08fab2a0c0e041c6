/*
 * Carries a list of keys typed as object; the same list instance is kept, not a copy.
 */
using ElvoTor.Managers.Parameters.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Parameters.HandOutIn;

public class HandOutSelectKeyListParameter : ParameterBase
{
    public HandOutSelectKeyListParameter(List<object> keys)
    {
        Keys = keys;
    }

    public List<object> Keys { get; internal set; }
}
