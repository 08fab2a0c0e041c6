using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Parameters.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Keys
{
    /// <summary>
    /// New mechanical key card for the key line given in a SetupNewMechanicalKeyParameter.
    /// Saving creates the key and closes the card.
    /// </summary>
    public class ViewModelNewMechanicalKeyCard : ViewModelBase
    {
        public MechanicalKey MechanicalKey { get; private set; }

        public ICommand SaveMechanicalKeyCommand { get; private set; }

        public override void DeferredConstructor()
        {
            MechanicalKey = new MechanicalKey();
            MechanicalKey.IDSystem = ProgramContext.Current.System.CurrentSystem.ID;
            if (ParameterManager.ExistsParameter<SetupNewMechanicalKeyParameter>())
            {
                MechanicalKey.IDKeyLine = ParameterManager.GetParameter<SetupNewMechanicalKeyParameter>().IDKeyLine;
            }
            SaveMechanicalKeyCommand = new RelayCommand(ExecuteSaveMechanicalKeyCommand, null);
            CloseVisible = true;
        }

        private void ExecuteSaveMechanicalKeyCommand(object parameter)
        {
            ServiceLocator.Current.GetService<IMechanicalKeyActions>().CreateMechanicalKey(MechanicalKey);
            ViewManager.CloseView(ViewID);
        }
    }
}
