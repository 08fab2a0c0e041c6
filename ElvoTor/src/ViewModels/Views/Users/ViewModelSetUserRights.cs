/*
 * Edits one user's rights in a tree view and saves them through IUsersService. DeferredConstructor
 * reads the user from the ShowSetUserRightsParameter held by ParameterManager and loads that
 * user's rights, so that parameter and its User must be set before the view is built.
 * SetUserRights propagates a hidden root onto its children, saves and closes; ResetUserRights only
 * changes the tree in memory, after a confirmation.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Users;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Languages;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Users
{
    public class ViewModelSetUserRights : ViewModelBase
    {
        /// <summary>
        /// Loaded once in InitForm; UserRights hands out this same reference, so edits made through
        /// bindings change the tree that SetUserRights saves.
        /// </summary>
        private UserRightItems _userRights;
        private const string c_Resource = nameof(c_Resource);
        private UserRightItem _selectedItem;
        private User _user;

        public ICommand SetUserRightsCommand { get; set; }

        public ICommand ResetUserRightsCommand { get; set; }

        public ViewModelSetUserRights( ) : base( )
        {
        }
        
        public override void DeferredConstructor( )
        {
            InitForm( );            
        }

        public override void Dispose()
        {
        }

        public User User
        {
            get
            {
                return _user;
            }

            set
            {
                _user = value;
            }
        }

        public UserRightItems UserRights
        {
            get
            {
                return _userRights;
            }
            
        }

        public UserRightItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }

            set
            {
                _selectedItem = value;

                Changed( c_Resource );
            }
        }

        private void InitForm( )
        {
            ShowSetUserRightsParameter parameter = ParameterManager.GetParameter<ShowSetUserRightsParameter>( );
            
            User = parameter.User;
            _userRights = ServiceLocator.Current.GetService<IUsersService>( ).GetUserRights( User.IDSystem, User.ID, User.Role );

            CloseViewCommandParams = new CloseViewCommandParams( ViewID );
            SetUserRightsCommand = new RelayCommand( SetUserRights, null );
            ResetUserRightsCommand = new RelayCommand( ResetUserRights, null );
        }

        private void SetUserRights( object parameter )
        {
            // Before saving, every child of a root whose value is HideNo is set to HideNo too;
            // e.g. a hidden key list also hides exporting and printing the key list, whatever
            // those children were set to.
            for( int i = 0; i < _userRights.Items.Count; i++ )
            {
                // Only root items are considered; other entries in Items are left as they are.
                if( _userRights.Items[ i ] is UserRightRootItem == true )
                {
                    if( _userRights.Items[ i ].ValueType == Types.UserRights.UserRightTreeViewItemValueType.HideNo )
                    {
                        for( int ii = 0; ii < _userRights.Items[ i ].Children.Count; ii++ )
                        {
                            _userRights.Items[ i ].Children[ ii ].ValueType = Types.UserRights.UserRightTreeViewItemValueType.HideNo;
                        }
                    }
                }
            }

            IUsersService usersService = ServiceLocator.Current.GetService<IUsersService>( );
            
            // Saves the whole tree, including the children changed above, under the user's system
            // and ID.
            usersService.SetUserRights( User.IDSystem, User.ID, _userRights );

            CloseViewCommand.Execute( CloseViewCommandParams );
        }

        private void ResetUserRights( object parameter )
        {
            // Any answer other than Yes leaves the rights untouched.
            if( MessageDialogManager.ShowQuestion_No_Yes( LanguageManager[ "Common.Message.ResetUserRights" ] ) != Managers.MessageDialogs.Types.MessageDialogButtonType.Yes )
            {
                return;
            }

            using( var RootEnumerator = UserRights.Items.GetEnumerator() )
            {
                while( RootEnumerator.MoveNext() == true )
                {
                    UserRightItem rootRightItem = RootEnumerator.Current;

                    using( var ChildEnumerator = rootRightItem.Items.GetEnumerator() )
                    {
                        while( ChildEnumerator.MoveNext() == true )
                        {
                            // Every child must be a UserRightBooleanItem or the cast throws
                            // InvalidCastException.
                            UserRightBooleanItem childRightItem = ( UserRightBooleanItem )ChildEnumerator.Current;

                            childRightItem.HideNoChecked = true;
                        }
                    }
                            
                    // Roots and children all end with HideNoChecked set. Nothing is saved here, so
                    // the reset persists only if SetUserRights runs afterwards.
                    rootRightItem.HideNoChecked = true;
                }
            }
        }
    }
}
