/*
 * Carries one KeysInPossessionListItemAdapter for a hand-out reprint; the private setter fixes it
 * once constructed.
 */
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutIn;

public class SelectedKeyHandOutReprintParameter : ParameterBase
{
    public SelectedKeyHandOutReprintParameter(KeysInPossessionListItemAdapter keyListItemAdapter)
    {
        KeyListItemAdapter = keyListItemAdapter;
    }

    public KeysInPossessionListItemAdapter KeyListItemAdapter { get; private set; }
}
