/*
 * Carries one KeysInPossessionListItemAdapter picked to be marked as lost; it is stored without a
 * null check.
 */
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class SelectedKeyToMarkAsLostParameter : ParameterBase
{
    public SelectedKeyToMarkAsLostParameter(KeysInPossessionListItemAdapter item)
    {
        Item = item;
    }

    public KeysInPossessionListItemAdapter Item { get; internal set; }
}
