using ElvoTor.UIModel;
using ElvoTor.Utils;
using System;
using ElvoTor.Context;
using System.Windows;
using System.Windows.Input;
using Dapper;
using ElvoTor.Utils.Commands;
using ElvoTor.Fragments;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Commands;
using ElvoTor.Actions;

namespace ElvoTor.ViewModels.Bases
{
    /// <summary>
    /// Base class for all view models.
    /// </summary>
    public class ViewModelFragment : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Settable so derived view models can swap in their own menu command.
        /// </summary>
        private ICommand _changeMenuCmd;
        public ICommand ChangeMenuCommand
        {
            get { return _changeMenuCmd; }
            set { _changeMenuCmd = value; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelFragment"/> class.
        /// </summary>
        public ViewModelFragment()
        {
            // Both constructors create the same two commands, so every screen can bind to them
            // whichever path built it.
            this.ChangeMenuCommand = new ChangeMenuCommand();
            this.AuthenticateSystemKeyCommand = new AuthenticateSystemKeyCommand();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelFragment"/> class with a dialogID.
        /// </summary>
        /// <param name="dialogID">Dialog ID.</param>
        public ViewModelFragment(string dialogID) : base(dialogID)
        {
            this.ChangeMenuCommand = new ChangeMenuCommand();
            this.AuthenticateSystemKeyCommand = new AuthenticateSystemKeyCommand();
        }

        /// <inheritdoc/>
        public virtual bool TransitionAllowed()
        {
            return true;
        }

        /// <inheritdoc/>
        public virtual void Refresh()
        {
        }

        /// <summary>
        /// Copy and paste is off for every column unless a derived screen enables it for a given
        /// field.
        /// </summary>
        public virtual bool CanCopyPaste(Columns field)
        {
            return false;
        }
    }
}
