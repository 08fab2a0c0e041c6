/*
 * Wraps one KeyListItemElectronicKeyAdapter for showing a key schedule card; it is stored without
 * a null check, and its internal setter allows reassignment.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

public class ShowKeyScheduleCardParameter : ParameterBase
{
    public ShowKeyScheduleCardParameter(KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter)
    {
        KeyListItemElectronicKeyAdapter = keyListItemElectronicKeyAdapter;
    }

    public KeyListItemElectronicKeyAdapter KeyListItemElectronicKeyAdapter { get; internal set; }
}
