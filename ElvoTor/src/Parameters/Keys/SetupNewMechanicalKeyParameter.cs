/*
 * Carries one integer key line ID, stored exactly as given with no range check.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

public class SetupNewMechanicalKeyParameter : ParameterBase
{
    public SetupNewMechanicalKeyParameter(int idKeyLine)
    {
        IDKeyLine = idKeyLine;
    }

    public int IDKeyLine { get; internal set; }
}
