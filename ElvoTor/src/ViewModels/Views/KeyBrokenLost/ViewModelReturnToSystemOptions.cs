/*
 * Lets the user choose how a key returns to the system: either assigned to a person or put in
 * stock. DeferredConstructor reads a SetupReturnToSystemOptionsParameter from ParameterManager and
 * looks up the person linked to the key, using a different lookup for each key type. It shows that
 * person's name and preselects the assign option. SelectOptionCommand turns the choice into a
 * HandedOut or InStock status, stores it as a ReturnToSystemOptionsParameter and closes the view.
 * The IsC flag, set while loading, decides which status type is used.
 */
#region |  Using  |

using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.KeyBrokenLost;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Persons;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Services.Interfaces;
using System.Windows.Input;
using ElvoTor.DataModel;
using ElvoTor.Types.Keys;
using ElvoTor.Types.CKeys;

#endregion

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelReturnToSystemOptions : ViewModelBase
    {
        #region |  Constructor and Dispose  |

        public ViewModelReturnToSystemOptions( )
        { }

        public override void DeferredConstructor( )
        {
            BindViewObjects( );
            InitializeVariables( );
            SetupViewCommandsAndVars( );
            // Runs last, so its AssignToPersonChecked and IsC values are set after the defaults
            // from InitializeVariables.
            LoadPersonName( );
        }

        public override void Dispose( )
        {
            DisposeResources( );
        }

        #endregion        

        #region |  Commands  |

        public ICommand SelectOptionCommand { get; private set; }

        #endregion

        #region |  Public Properties  |

        public string PersonName
        {
            get
            {
                return personName;
            }
            set
            {
                personName = value;
            }
        }

        public bool AssignToPersonChecked
        {
            get
            {
                return assignToPersonChecked;
            }
            set
            {
                assignToPersonChecked = value;
            }
        }

        public bool InStockChecked
        {
            get
            {
                return inStockChecked;
            }
            set
            {
                inStockChecked = value;
            }
        }

        #endregion       

        #region  |  Private Methods  |

        #region  DeferredConstructor Methods

        private void InitializeVariables( )
        {
            CloseVisible = true;
        }

        private void LoadPersonName( )
        {
            AssignToPersonChecked = true;

            Person person = null;

            // Precondition: a SetupReturnToSystemOptionsParameter must already have been added
            // before this view's DeferredConstructor runs.
            SetupReturnToSystemOptionsParameter parameter = ParameterManager.GetParameter<SetupReturnToSystemOptionsParameter>( );

            // The key-type checks are independent ifs. If the key matches none of the three types,
            // person stays null when it reaches GetPersonCompleteName.
            if ( parameter.Key is ElectronicKey )
            {
                ElectronicKey electronicKey = ( ElectronicKey ) parameter.Key;
                person = ServiceLocator.Current.GetService<IPersonsService>( ).GetPersonByID( electronicKey.IDSystem, electronicKey.IDKeyHolder );
            }
            if ( parameter.Key is MechanicalKey )
            {
                MechanicalKey mechanicalKey = ( MechanicalKey ) parameter.Key;
                person = ServiceLocator.Current.GetService<IPersonsService>( ).GetPersonByID( mechanicalKey.IDSystem, mechanicalKey.IDKeyHolder );
            }
            if ( parameter.Key is CKey )
            {
                // This flag is read later by SelectOptionCommand_Executed to pick the status enum.
                IsC = true;
                CKey key = ( CKey ) parameter.Key;
                // A CKey carries a user ID rather than a key holder ID, so the person is found in
                // two steps: first the user, then the person whose ID is that user's IDEmployee,
                // both within the key's system.
                User user = ServiceLocator.Current.GetService<IUsersService>( ).GetUserByID( key.IDSystem, key.IDUser );
                person = ServiceLocator.Current.GetService<IPersonsService>( ).GetPersonByID( key.IDSystem, user.IDEmployee );
            }

            PersonName = new PersonUtils( ).GetPersonCompleteName( person );
        }

        private void SetupViewCommandsAndVars( )
        {
            CloseViewCommandParams = new CloseViewCommandParams( ViewID, false );

            SelectOptionCommand = new RelayCommand( SelectOptionCommand_Executed, null );
        }

        #endregion

        #region  SelectOptionCommand

        private void SelectOptionCommand_Executed( object commandParameter )
        {
            // Only AssignToPersonChecked decides the status. For example, if it is checked the
            // result is HandedOut, and if it is unchecked the result is InStock.
            if ( IsC )
            {
                CKeyStatus cKeyStatus = CKeyStatus.InStock;

                if ( AssignToPersonChecked )
                {
                    cKeyStatus = CKeyStatus.HandedOut;
                }

                ParameterManager.AddParameter( new ReturnToSystemOptionsParameter( cKeyStatus ) );
            }
            else
            {
                Types.Keys.KeyStatus keyStatus = Types.Keys.KeyStatus.InStock;

                if ( AssignToPersonChecked )
                {
                    keyStatus = Types.Keys.KeyStatus.HandedOut;
                }

                ParameterManager.AddParameter( new ReturnToSystemOptionsParameter( keyStatus ) );
            }            

            // Closing comes after the option parameter has been stored, so it is available once
            // the view is gone.
            CloseViewCommand.Execute( CloseViewCommandParams );
        }

        #endregion

        #region  OnDispose

        private void DisposeResources( )
        { }

        #endregion

        #region  BindViewObjects  

        private void BindViewObjects( )
        { }

        #endregion

        #endregion

        #region  |  Private Fields  |

        /// <summary>
        /// This is false by default. It is set to true only when the setup parameter's key is a
        /// CKey.
        /// </summary>
        private bool IsC { get; set; }

        private bool inStockChecked;
        private bool assignToPersonChecked;
        private string personName;

        #endregion
    }
}
