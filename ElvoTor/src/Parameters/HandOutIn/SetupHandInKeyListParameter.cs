/*
 * Bundles a person's integer ID with a list of keys typed as object; both are fixed once the
 * constructor runs.
 */
using ElvoTor.Managers.Parameters.DataModel;
using System.Collections.Generic;

namespace ElvoTor.Parameters.HandOutIn;

public class SetupHandInKeyListParameter : ParameterBase
{
    public SetupHandInKeyListParameter(int idPerson, List<object> keys)
    {
        IDPerson = idPerson;
        Keys = keys;
    }

    public int IDPerson { get; private set; }
    public List<object> Keys { get; private set; }
}
