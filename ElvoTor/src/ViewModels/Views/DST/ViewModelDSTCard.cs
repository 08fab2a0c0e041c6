using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.DST;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.DST;
using ElvoTor.ViewModels.Bases;
using System;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.DST
{
    /// <summary>
    /// Daylight saving time card: the summer and winter changes, first those of this computer's
    /// time zone, written into the key in the key port. Both dates empty switch the key's daylight
    /// saving off.
    /// </summary>
    public class ViewModelDSTCard : ViewModelBase
    {
        private DateTime? _DSTSummer;
        public DateTime? DSTSummer
        {
            get => _DSTSummer;
            set
            {
                _DSTSummer = value;
                Changed(nameof(DSTSummer));
            }
        }

        private DateTime? _DSTWinter;
        public DateTime? DSTWinter
        {
            get => _DSTWinter;
            set
            {
                _DSTWinter = value;
                Changed(nameof(DSTWinter));
            }
        }

        public ICommand UpdateDSTCommand { get; private set; }

        public override void DeferredConstructor()
        {
            DSTUtils dstUtils = new DSTUtils();
            DSTSummer = dstUtils.GetNextSummerTransition();
            DSTWinter = dstUtils.GetNextWinterTransition();
            UpdateDSTCommand = new RelayCommand(OnUpdateDST);
            CloseVisible = true;
        }

        /// <summary>
        /// The card closes once the key has been updated; otherwise it stays open for another try.
        /// </summary>
        private void OnUpdateDST(object parameter)
        {
            ServiceLocator.Current.GetService<IElectronicKeyActions>().UpdateDST(DSTSummer, DSTWinter);
            if (ParameterManager.ExistsParameter<UpdateDSTResultParameter>() && ParameterManager.GetParameter<UpdateDSTResultParameter>().DoneOK)
            {
                ViewManager.CloseView(ViewID);
            }
        }
    }
}
