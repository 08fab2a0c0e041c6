using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// Creates several mechanical keys at once in the key line given in a
    /// SetupNewMechanicalKeyParameter: a quantity of keys named from a base name, numbered from an
    /// initial point in steps of an interval.
    /// </summary>
    public class ViewModelNewMultipleMechanicalKeyCard : ViewModelBase
    {
        public int IDKeyLine { get; private set; }
        public int Quantity { get; set; } = 1;
        public string Name { get; set; } = string.Empty;
        public int InitialPoint { get; set; } = 1;
        public int Interval { get; set; } = 1;

        public ICommand SaveMechanicalKeysCommand { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupNewMechanicalKeyParameter>())
            {
                IDKeyLine = ParameterManager.GetParameter<SetupNewMechanicalKeyParameter>().IDKeyLine;
            }
            SaveMechanicalKeysCommand = new RelayCommand(ExecuteSaveMechanicalKeysCommand, null);
            CloseVisible = true;
        }

        private void ExecuteSaveMechanicalKeysCommand(object parameter)
        {
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().CreateMultipleMechanicalKey(Quantity, IDKeyLine, Name, InitialPoint, Interval);
            ViewManager.CloseView(ViewID);
        }
    }
}
