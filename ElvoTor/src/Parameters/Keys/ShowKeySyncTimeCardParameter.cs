/*
 * Wraps one KeyListItemElectronicKeyAdapter for showing a key sync time card; the reference is
 * kept as given, and its internal setter allows reassignment.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

public class ShowKeySyncTimeCardParameter : ParameterBase
{
    public ShowKeySyncTimeCardParameter(KeyListItemElectronicKeyAdapter keyListItemElectronicKeyAdapter)
    {
        KeyListItemElectronicKeyAdapter = keyListItemElectronicKeyAdapter;
    }

    public KeyListItemElectronicKeyAdapter KeyListItemElectronicKeyAdapter { get; internal set; }
}
