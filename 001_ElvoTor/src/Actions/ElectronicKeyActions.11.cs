using ElvoTor.Actions.Base;
using ActionsInterface = ElvoTor.Actions.Interfaces.IElectronicKeyActions;

namespace ElvoTor.Actions
{
    public partial class ElectronicKeyActions : ActionsBase, ActionsInterface
    {
    }
}
