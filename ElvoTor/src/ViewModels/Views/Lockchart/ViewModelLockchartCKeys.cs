using ElvoTor.Context;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.CustomControls.Interfaces;
using ElvoTor.Messages.List;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Lockchart;
using ElvoTor.ViewModels.Bases;
using System.Collections.ObjectModel;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Model of the lockchart C-Keys window: the system's C-Keys against its cylinder list.
    /// </summary>
    public class ViewModelLockchartCKeys : ViewModelBase
    {
        private ILockchartController lockchartController;
        private ObservableCollection<object> verticalItems;
        private ObservableCollection<object> horizontalItems;

        public ViewModelLockchartCKeys()
        {
        }

        /// <summary>
        /// The lockchart control reads the C-Key accesses through DataProvider and changes them
        /// through DataEditor.
        /// </summary>
        public ILockchartDataProvider DataProvider { get; } = new LockchartAccessesCKeysDataProvider();
        public ILockchartDataEditor DataEditor { get; } = new LockchartCKeyAccessesDataEditor();

        public ObservableCollection<object> VerticalItems { get { return this.verticalItems; } set { this.verticalItems = value; this.Changed(nameof(this.VerticalItems)); } }
        public ObservableCollection<object> HorizontalItems { get { return this.horizontalItems; } set { this.horizontalItems = value; this.Changed(nameof(this.HorizontalItems)); } }

        /// <summary>
        /// Set by the lockchart control once it is ready; the first time, both lists are loaded.
        /// </summary>
        public ILockchartController LockchartController
        {
            get { return this.lockchartController; }
            set
            {
                bool first = this.lockchartController == null;
                this.lockchartController = value;
                if (!first || value == null) return;
                this.LoadItems(true);
            }
        }

        public override void DeferredConstructor()
        {
            MessageManager.Subscribe<RefreshCylinderListCKeyLockchartMessage>(OnRefreshCylinderListCKeyLockchart, false);
            // While this view is open a group click in the cylinder list opens the group here, and
            // cards opened from it know they come from the C-Key lockchart.
            ParameterManager.AddParameter(new LockchartCylinderCKeyListParameter());
            CloseVisible = true;
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
        }

        public override void Dispose()
        {
            MessageManager.Unsubscribe<RefreshCylinderListCKeyLockchartMessage>(OnRefreshCylinderListCKeyLockchart);
            // Reading the parameter takes it back.
            if (ParameterManager.ExistsParameter<LockchartCylinderCKeyListParameter>()) ParameterManager.GetParameter<LockchartCylinderCKeyListParameter>();
            base.Dispose();
        }

        /// <summary>
        /// A group node was opened or closed: the cylinder list is read again.
        /// </summary>
        private void OnRefreshCylinderListCKeyLockchart(RefreshCylinderListCKeyLockchartMessage message)
        {
            if (this.lockchartController != null) this.LoadItems(false);
        }

        /// <summary>
        /// C-Keys go on the vertical axis and cylinders on the horizontal one, unless the lockchart
        /// is flipped.
        /// </summary>
        private void LoadItems(bool initial)
        {
            int idSystem = ProgramContext.Current.System.CurrentSystem.ID;
            var cKeys = new ObservableCollection<object>(ServiceLocator.Current.GetService<ICKeysService>().GetCKeysBySystem(idSystem));
            var cylinders = new ObservableCollection<object>(ServiceLocator.Current.GetService<ICylinderListCKeyLockchartService>().GetCylinderCKeyListBySystem(idSystem, true, true, false, initial));
            this.VerticalItems = this.lockchartController.Flipped ? cylinders : cKeys;
            this.HorizontalItems = this.lockchartController.Flipped ? cKeys : cylinders;
        }
    }
}
