/*
 * Pairs a hand-out person type with a key type; both setters are private, so the values cannot
 * change after construction.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.HandOutIn;

namespace ElvoTor.Parameters.HandOutIn;

public class HandOutSelectPersonTypeParameter : ParameterBase
{
    public HandOutSelectPersonTypeParameter(HandOutPersonType personType, HandOutKeyType keyType)
    {
        PersonType = personType;
        KeyType = keyType;
    }

    public HandOutPersonType PersonType { get; private set; }
    public HandOutKeyType KeyType { get; private set; }
}
