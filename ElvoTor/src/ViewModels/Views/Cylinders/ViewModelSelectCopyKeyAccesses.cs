using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Jobs;
using ElvoTor.Parameters.Keys;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Languages;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Utils.Commands;
using System;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Enthält die Logik für das ViewModel des Copy Key Accesses View.
    /// </summary>
    public class ViewModelSelectCopyKeyAccesses : ViewModelBase
    {
        /// <summary>
        /// Language keys of this view model; each key is its own name.
        /// </summary>
        private static class LanguageResources
        {
            public const string VM_CopyEAccess_Header = nameof(VM_CopyEAccess_Header);
        }

        private bool _copyKeyChecked;
        private bool _copyCylinderChecked;
        private bool _handOutKeyChecked;
        private string _header;
        private bool _copyHandOutEnabled = true;

        #region Properties

        /// <summary>
        /// Command um die zusätzlichen Aktionen des Views auszulösen
        /// </summary>
        public ICommand SelectOptionsCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gibt den Status wieder ob Key kopieren angewählt wurde
        /// </summary>
        public bool CopyKeyChecked
        {
            get
            {
                return _copyKeyChecked;
            }
            set
            {
                _copyKeyChecked = value;
            }
        }

        /// <summary>
        /// Gibt den Status wieder ob Zylinder kopieren angewählt wurde
        /// </summary>
        public bool CopyCylinderChecked
        {
            get
            {
                return _copyCylinderChecked;
            }
            set
            {
                _copyCylinderChecked = value;
            }
        }

        /// <summary>
        ///  Gibt den Status wieder ob Key aushändigen angewählt wurde 
        /// </summary>
        public bool HandOutKeyChecked
        {
            get
            {
                return _handOutKeyChecked;
            }
            set
            {
                _handOutKeyChecked = value;
            }
        }

        /// <summary>
        /// Gibt den Header wieder
        /// </summary>
        public string Header 
        {
            get
            {
                return _header;
            }
            set 
            {
                _header = value;
            }
        }

        /// <summary>
        /// Gibt zurück ob die CopyHandOut enabled sein soll.
        /// </summary>
        public bool CopyHandOutEnabled
        {
            get
            {
                return _copyHandOutEnabled;
            }
            set
            {
                _copyHandOutEnabled = value;
                // Notified so the hand-out option's enabled state updates after initialization.
                Changed(_PropNameCopyHanOutEnabled);
            }
        }

        /// <summary>
        /// Feldname des Properties CopyHandOutEnabled
        /// </summary>
        private static string _PropNameCopyHanOutEnabled = Reflection.GetPropertyName<ViewModelSelectCopyKeyAccesses>(p => p.CopyHandOutEnabled);

        #endregion

        /// <summary>
        /// Konstruktor für das ViewModel <see cref="ViewModelSelectCopyKeyAccesses"/>.
        /// </summary>
        public ViewModelSelectCopyKeyAccesses()
        {
        }

        /// <summary>
        /// Dient zur Anmeldung von endgültigen ViewModel-Methoden,
        /// wenn die Instanz des ViewModels feststeht und alle statischen Abhängigkeiten
        /// wie Context etc. erstellt wurden.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeLists();
            InitializeCloseButton();
            Create_CloseViewCommandParams();
            Create_SelectOptionCommand();
        }
        /// <summary>
        /// Deconstructor für das ViewModel <see cref="ViewModelSelectCopyKeyAccesses"/>.
        /// </summary>
        public override void Dispose()
        {
            DisposeProperties();
        }

        #region Initializations

        /// <summary>
        /// Erstellt die CommandParams
        /// </summary>
        private void Create_CloseViewCommandParams()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
        }

        /// <summary>
        /// Erstellt das <see cref="ICommand"/> für die Auswahl welche kopieren ausgewählt wurde
        /// </summary>
        private void Create_SelectOptionCommand()
        {
            SelectOptionsCommand = new RelayCommand(OnSelectOptionsCommand);
        }

        /// <summary>
        /// Initalisiert die Auswahllisten der View
        /// </summary>
        private void InitializeLists()
        {
        }

        /// <summary>
        /// Initalisiert den Close-Button, die HandOut-Option und den Header
        /// </summary>
        private void InitializeCloseButton()
        {
            CloseVisible = true;

            // KeysToCopyParameter must already be registered with both keys, or the lines below
            // fail on null.
            var keysToCopyParameter = ServiceLocator.Current.GetService<IParameterManager>().GetParameter<KeysToCopyParameter>();
            
            // The key number is built as line.group.position. For example, line 3, group 12 and
            // the fifth key in the group give "3.12.5".
            string sourceKeyCylinderNumberString = keysToCopyParameter.SourceKey.IDKeyLine + "." + keysToCopyParameter.SourceKey.IDKeyGroup + "." + GetKeyPositionOnList(keysToCopyParameter.SourceKey.ID, keysToCopyParameter.SourceKey.IDKeyGroup);
            string targetkeyCylinderNumberString = keysToCopyParameter.TargetKey.IDKeyLine + "." + keysToCopyParameter.TargetKey.IDKeyGroup + "." + GetKeyPositionOnList(keysToCopyParameter.TargetKey.ID, keysToCopyParameter.TargetKey.IDKeyGroup);
            
            //Optionscheck ob das Handout möglich ist
            CopyHandOutEnabled = keysToCopyParameter.TargetKey.Status != KeyStatus.HandedOut;

            Header = string.Format(ServiceLocator.Current.GetService<ILanguageManager>()[LanguageResources.VM_CopyEAccess_Header], sourceKeyCylinderNumberString, keysToCopyParameter.SourceKey.Marking, targetkeyCylinderNumberString, keysToCopyParameter.TargetKey.Marking);
        }

        /// <summary>
        /// Ermittelt die Position des Schlüssels innerhalb seiner Schlüsselgruppe (1-basiert)
        /// </summary>
        public int GetKeyPositionOnList(int idKey, int idKeyGroup)
        {
            KeyGroup keyGroup = ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByID(ProgramContext.Current.System.CurrentSystem.ID, idKeyGroup);
            var keyList = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysByKeyGroup(keyGroup).ToList();
            // Position is 1-based in service order. A key not found in the group gives
            // IndexOf(null) = -1, so the position shown is 0.
            return keyList.IndexOf(keyList.Find(x => x.ID == idKey)) + 1;

        }

        #endregion


        /// <summary>
        /// Dipose auf properties
        /// </summary>
        private void DisposeProperties()
        {
        }

        #region Commands

        /// <summary>
        /// Setzt den CopyKeyAccessesSelectedParameter und schliesst den Dialog
        /// </summary>
        /// <param name="parameter">Nicht benutzt</param>
        private void OnSelectOptionsCommand(object parameter)
        {
            // The three options are passed as they are, with no check that any was chosen.
            // Hand-out stays whatever the user set, even when CopyHandOutEnabled disables its
            // control.
            ParameterManager.AddParameter(new CopyKeyAccessesSelectedParameter(CopyKeyChecked, CopyCylinderChecked, HandOutKeyChecked));

            this.CloseViewCommand.Execute(CloseViewCommandParams);
        }

        #endregion

    }
}
