using ElvoTor.Actions;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.Messages.Columns;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using Dapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using static ElvoTor.UIModel.Columns.ColumnsDataModel;

namespace ElvoTor.ViewModels.Bases
{
    /// <summary>
    /// Base class for view models that show user-selectable columns.
    /// </summary>
    public class ViewModelColumnsFragment : ViewModelFragment, IDisposable
    {
        /// <summary>
        /// Resolved on first use rather than in the constructor, so the lookup happens when
        /// GetColumns first needs it.
        /// </summary>
        private IColumnsActions _columnsProxy = null;
        protected IColumnsActions ColumnsActions
        {
            get
            {
                if (_columnsProxy == null)
                {
                    _columnsProxy = ServiceLocator.Current.GetService<IColumnsActions>();
                }

                return _columnsProxy;
            }
        }

        private ColumnsDataModel _columns;
        /// <inheritdoc/>
        public ColumnsDataModel Columns
        {
            get { return _columns; }
            // Every assignment, including the one from GetColumns during construction, runs
            // OnSetColumns before raising the change notification.
            set
            {
                _columns = value;
                OnSetColumns(_columns);
                Changed(nameof(Columns));
            }
        }

        /// <summary>
        /// Called from the Columns setter, so overrides run during base construction before derived
        /// constructors have set their fields.
        /// </summary>
        protected virtual void OnSetColumns(ColumnsDataModel columns)
        {
        }

        /// <summary>
        /// Called only when a ColumnsChangedMessage for this section arrives, after Columns has
        /// already been replaced.
        /// </summary>
        protected virtual void OnColumnsChanged(ColumnsDataModel columns)
        {
        }

        private ColumnsSection _columnsSection;
        /// <inheritdoc/>
        public ColumnsSection ColumnsSection
        {
            get { return _columnsSection; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelColumnsFragment"/> class.
        /// </summary>
        public ViewModelColumnsFragment(ColumnsSection columnsSection)
        {
            _columnsSection = columnsSection;

            //Register for Columns changed messages
            RegisterMessages();

            //Setup Commands
            SetupCommands();

            //Get the Columns for the application
            GetColumns();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelColumnsFragment"/> class with a dialogID.
        /// </summary>
        /// <param name="dialogID">Dialog ID.</param>
        public ViewModelColumnsFragment(string dialogID, ColumnsSection columnsSection) : base(dialogID)
        {
            _columnsSection = columnsSection;

            //Register for Columns changed messages
            RegisterMessages();

            //Setup Commands
            SetupCommands();

            //Get the Columns for the application
            GetColumns();

            // Replaces the command SetupCommands already created, so this constructor ends with a
            // different instance than the parameterless one.
            _cmdChangeColumns = new ChangeColumnsCommand();
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            // Unsubscribing first stops column messages from reaching a view model that is being
            // torn down.
            UnregisterMessages();
            base.Dispose();
        }

        private ChangeColumnsCommand _cmdChangeColumns;
        /// <inheritdoc/>
        public ChangeColumnsCommand CmdChangeColumns
        {
            get { return _cmdChangeColumns; }
            private set { _cmdChangeColumns = value; }
        }


        /// <inheritdoc/>
        protected virtual Dictionary<PropertyInfo, ObservableCollection<string>> GetSearchFieldsAffected()
        {
            return null;
        }

        /// <summary>
        /// Setup of the Columns for the current User
        /// </summary>
        private void GetColumns()
        {
            // With no current system the lookup uses zero as the system ID.
            int systemID = 0;
            if (ProgramContext.Current.System.CurrentSystem != null)
            {
                systemID = ProgramContext.Current.System.CurrentSystem.ID;
            }
      
            // Requires a signed-in user; AuthenticatedUser is read without a null check.
            this.Columns = ColumnsActions.GetColumnsByUser(this.ColumnsSection, systemID, ProgramContext.Current.Authentication.AuthenticatedUser.ID);
        }


        /// <summary>
        /// Creates the commands.
        /// </summary>
        private void SetupCommands()
        {
            this.CmdChangeColumns = new ChangeColumnsCommand();
            ShowSelectColumnsViewCommand = new RelayCommand(OnShowSelectColumnsView, null);
        }

        private ICommand _showSelectColumnsViewCmd;
        public ICommand ShowSelectColumnsViewCommand
        {
            get { return _showSelectColumnsViewCmd; }
            set { _showSelectColumnsViewCmd = value; }
        }

        /// <summary>
        /// Shows the columns selection view
        /// </summary>
        /// <param name="obj"></param>
        private void OnShowSelectColumnsView(object obj)
        {
            ColumnsActions.ShowColumnsView(ColumnsSection, GetSearchFieldsAffected());
        }

        #region Messages

        /// <summary>
        /// Registers for Columns Messages
        /// </summary>
        private void RegisterMessages()
        {
            //Columns messages
            MessageManager.Subscribe<ColumnsChangedMessage>(OnColumnsChanged, false);
        }

        /// <summary>
        /// Unregisters from Columns Messages
        /// </summary>
        private void UnregisterMessages()
        {
            //Columns
            MessageManager.Unsubscribe<ColumnsChangedMessage>(OnColumnsChanged);
        }

        /// <summary>
        /// Receives the columns changed message.
        /// </summary>
        /// <param name="newMessage">The message.</param>
        private void OnColumnsChanged(ColumnsChangedMessage newMessage)
        {
            // The broadcast reaches every subscriber, so only changes for this screen's section
            // are applied.
            if (newMessage.ColumnsDataModel.Collection != _columnsSection)
            {
                return;
            }
                       
            // The setter already raises the Columns change notification, so it is raised twice
            // here; OnSetColumns also runs before OnColumnsChanged.
            Columns = newMessage.ColumnsDataModel;
            OnColumnsChanged(Columns);
            Changed(nameof(Columns));
        }

        #endregion
    }
}
