/*
 * Backs a popup listing the keys a person or user holds, from which one is picked to be marked as
 * lost. Deferred construction creates the commands, reads the ShowCardParameter to load the person
 * or user, and shows the close button. The key list is a lazily built fragment whose view model
 * supplies the selected row. The select command is enabled only while a row is selected, and when
 * run it stores a SelectedKeyToMarkAsLostParameter and closes the view through ViewManager.
 */
using ElvoTor.Fragments.Keys;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Cards;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Types.UI;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using ElvoTor.ViewModels.Fragments.Keys;
using ElvoTor.DataModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelSelectKeyToMarkAsLostCard : ViewModelBase
    {
        #region Construct/Dispose
        public ViewModelSelectKeyToMarkAsLostCard() : base()
        {
        }

        public override void DeferredConstructor()
        {
            //Define view properties
            this.DefineCommands();
            this.SetParameters();
            this.SetupView();            
        }

        public override void Dispose()
        {
        }
        #endregion

        #region Properties
        private Person person;
        public Person Person
        {
            get
            {
                return this.person;
            }

            set
            {
                this.person = value;
            }
        }

        /// <summary>
        /// Keeps the element reference from the parameter itself, while Person holds the result of
        /// CloneEntity on it.
        /// </summary>
        private Person originalPerson;
        public Person OriginalPerson
        {
            get
            {
                return this.originalPerson;
            }

            set
            {
                this.originalPerson = value;
            }
        }

        private User user;
        public User User
        {
            get
            {
                return this.user;
            }

            set
            {
                this.user = value;
            }
        }

        private User originalUser;
        public User OriginalUser
        {
            get
            {
                return this.originalUser;
            }

            set
            {
                this.originalUser = value;
            }
        } 
        #endregion

        #region ViewModelFragments              
        private FragmentKeysInPossessionList fragmentKeys;
        public FragmentKeysInPossessionList FragmentKeys
        {
            get
            {
                // Created on the first read of FragmentKeys, whether that comes from the view or a
                // command handler, and reused afterwards.
                if (this.fragmentKeys == null)
                {
                    this.fragmentKeys = new FragmentKeysInPossessionList("KeysInPossessionList");
                }
                return this.fragmentKeys;
            }
        }
        #endregion

        #region Methods                
        private void SetParameters()
        {
            // The element is tested separately against Person and User; if it is neither, all four
            // entity properties stay null.
            var lPrmtr = ParameterManager.GetParameter<ShowCardParameter>();

            if (lPrmtr.Element is Person)
            {
                this.Person = ((Person)lPrmtr.Element).CloneEntity();
                this.OriginalPerson = (Person)lPrmtr.Element;
            }

            if (lPrmtr.Element is User)
            {
                // User and OriginalUser follow the same split as the Person pair.
                this.User = ((User)lPrmtr.Element).CloneEntity();
                this.OriginalUser = (User)lPrmtr.Element;
            }

            // The same parameter object is handed back to ParameterManager after its element has
            // been read.
            ParameterManager.AddParameter(lPrmtr);
        }

        private void SetupView()
        {
            //Popup dialog
            this.CloseVisible = true;
        }
        #endregion

        #region Commands        
        private ICommand selectKeyCommand;
        public ICommand SelectKeyCommand
        {
            get { return this.selectKeyCommand; }
            set { this.selectKeyCommand = value; }
        }

        private ICommand listSettingsCommand;
        public ICommand ListSettingsCommand
        {
            get { return this.listSettingsCommand; }
            set { this.listSettingsCommand = value; }
        }

        private void DefineCommands()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID);
            this.SelectKeyCommand = new RelayCommand(this.SelectKeyToMarkAsLost, this.CanSelectKeyToMarkAsLost);
            this.ListSettingsCommand = new RelayCommand(this.ListSettings);
        }

        /// <summary>
        /// Opens the fragment's column selection view; the cast assumes the fragment's DataContext
        /// is a ViewModelFragmentKeysInPossessionList.
        /// </summary>
        private void ListSettings(object parameter)
        {
            ((ViewModelFragmentKeysInPossessionList)this.FragmentKeys.DataContext).ShowSelectColumnsViewCommand.Execute(null);
        }

        private bool CanSelectKeyToMarkAsLost(object parameter)
        {
            var lFragmentKeysListVM = (ViewModelFragmentKeysInPossessionList)this.FragmentKeys.DataContext;
            // A null SelectedItem disables SelectKeyCommand, so SelectKeyToMarkAsLost only runs
            // with a row chosen.
            if (lFragmentKeysListVM.SelectedItem == null)
            {
                return false;
            }
            return true;
        }

        private void SelectKeyToMarkAsLost(object parameter)
        {
            // Pushes any pending edit of the focused control first, before the selected item is
            // read.
            this.ForceToSaveFocusedElement();
            var lFragmentKeysListVM = (ViewModelFragmentKeysInPossessionList)this.FragmentKeys.DataContext;
            ParameterManager.AddParameter(new SelectedKeyToMarkAsLostParameter(lFragmentKeysListVM.SelectedItem));
            // Closes through ViewManager with this view's ID rather than through CloseViewCommand;
            // by this point the selection is already stored in ParameterManager.
            this.ViewManager.CloseView(this.ViewID);
        }           
        #endregion
    }
}
