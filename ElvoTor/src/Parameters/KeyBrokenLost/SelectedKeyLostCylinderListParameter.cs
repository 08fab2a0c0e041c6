/*
 * Keeps the given ObservableCollection of KeyLostAffectedCylinderItem itself, not a copy, so later
 * additions or removals show through this parameter.
 */
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Parameters.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class SelectedKeyLostCylinderListParameter : ParameterBase
{
    public SelectedKeyLostCylinderListParameter(ObservableCollection<KeyLostAffectedCylinderItem> keyLostCylinderList)
    {
        KeyLostCylinderList = keyLostCylinderList;
    }

    public ObservableCollection<KeyLostAffectedCylinderItem> KeyLostCylinderList { get; internal set; }
}
