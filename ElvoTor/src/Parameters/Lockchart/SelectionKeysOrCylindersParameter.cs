using ElvoTor.Types.Lockchart;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Carries the choice between keys, cylinders and C-Keys made in the selection dialog.
/// </summary>
public class SelectionKeysOrCylindersParameter : ParameterBase
{
    public SelectionKeysOrCylindersParameter(SelectionKeyCylinderType selectionKeyCylinderType)
    {
        SelectionKeyCylinderType = selectionKeyCylinderType;
    }

    public SelectionKeyCylinderType SelectionKeyCylinderType { get; internal set; }
}
