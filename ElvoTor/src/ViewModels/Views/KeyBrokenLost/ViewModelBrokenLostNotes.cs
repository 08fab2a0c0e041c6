/*
 * Collects free-text notes from the user and passes them on through ParameterManager when they are
 * saved. DeferredConstructor prepares the view in a fixed order: object binding (currently empty),
 * then the defaults, then the commands. SaveNotesCommand wraps the current Notes text in a
 * BrokenLostNotesParameter, stores it, and then closes the view using the close parameters
 * prepared during setup.
 */
#region |  Using  |

using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Parameters.KeyBrokenLost;
using System.Windows.Input;

#endregion

namespace ElvoTor.ViewModels.Views.KeyBrokenLost
{
    public class ViewModelBrokenLostNotes : ViewModelBase
    {
        #region |  Constructor and Dispose  |

        public ViewModelBrokenLostNotes( )
        { }

        public override void DeferredConstructor( )
        {
            BindViewObjects( );
            InitializeVariables( );
            SetupViewCommandsAndVars( );
        }

        public override void Dispose( )
        {
            DisposeResources( );
        }

        #endregion        

        #region |  Commands  |

        public ICommand SaveNotesCommand { get; private set; }

        #endregion

        #region |  Public Properties  |

        /// <summary>
        /// Set to an empty string in InitializeVariables, so saving without typing anything passes
        /// an empty string rather than null.
        /// </summary>
        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
            }
        }

        #endregion       

        #region  |  Private Methods  |

        #region  DeferredConstructor Methods

        private void InitializeVariables( )
        {
            CloseVisible = true;
            Notes = "";
        }

        private void SetupViewCommandsAndVars( )
        {
            // Built once here and reused each time the save command closes the view.
            CloseViewCommandParams = new CloseViewCommandParams( ViewID, false );

            SaveNotesCommand = new RelayCommand( SaveNotesCommand_Executed, null );
        }

        #endregion

        #region  SaveNotesCommand        

        private void SaveNotesCommand_Executed( object commandParameter )
        {
            // The parameter is stored before the close, so it is already in ParameterManager once
            // the view has closed.
            ParameterManager.AddParameter( new BrokenLostNotesParameter(Notes ));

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

        private string notes;

        #endregion
    }
}
