/*
 * Shows the employee, visitor or user list in one grid and swaps the bound view model whenever the
 * person type changes. The constructor subscribes to person-type-changed messages, reads the
 * current person-type parameter, adds it back to the parameter manager and shows the matching
 * list. Every later message goes through the same _UpdateData switch. Each list view model is
 * created on first use and kept, and Dispose destroys only the ones that were created.
 */
namespace ElvoTor.Views.HandOut
{
    using ElvoTor.CustomControls.Windows;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Managers.Parameters.Interfaces;
    using ElvoTor.Managers.ViewModels.Interfaces;
    using ElvoTor.Messages.HandOuts;
    using ElvoTor.Parameters.HandOutIn;
    using ElvoTor.Types.HandOutIn;
    using ElvoTor.Utils.DependencyInjection;
    using ElvoTor.ViewModels.Views.HandOuts;

    public partial class ViewSelectHandOutPersonList : MoveableWindow
    {
        /// <summary>
        /// Each service is fetched from the service locator on its first property read and cached
        /// here for the rest of the window's life.
        /// </summary>
        private IViewModelManager                   _ViewModelManager;
        private IParameterManager                   _ParameterManager;
		private IMessageManager						_MessageManager;
		
		/// <summary>
		/// Each field stays null until its person type is first shown. Dispose tests these fields
		/// instead of the properties so that it never creates a view model only to destroy it.
		/// </summary>
		private ViewModelSelectHandOutEmployeeList	_ViewModelSelectHandOutEmployeeList;
		private ViewModelSelectHandOutVisitorList	_ViewModelSelectHandOutVisitorList;
		private ViewModelSelectHandOutUserList		_ViewModelSelectHandOutUserList;

		public ViewSelectHandOutPersonList()
        {	
			InitializeComponent();

			this._SubscribeEvents();

			// The parameter is used without a null check, so the parameter manager must return one
			// here. Its PersonType picks the list shown first.
			var parameter = this.ParameterManager.GetParameter<HandOutSelectPersonTypeParameter>();
			this.ParameterManager.AddParameter(parameter);
			
			this._UpdateData(parameter.PersonType);
        }

        public override void Dispose()
        {
			// Unbinding first means the grid no longer refers to any view model while they are
			// being destroyed.
			this.DataContext = null;
			if (_ViewModelSelectHandOutEmployeeList != null)
			{
				// The typed property is copied into an object local because DestroyViewModel takes
				// ref object and a property can't be passed by ref. The field itself keeps its
				// reference.
				object viewModel = this.ViewModelSelectHandOutEmployeeList;
				this.ViewModelManager.DestroyViewModel(ref viewModel);
			}
			if (_ViewModelSelectHandOutVisitorList != null)
			{
				object viewModel = this.ViewModelSelectHandOutVisitorList;
				this.ViewModelManager.DestroyViewModel(ref viewModel);
			}

			if (_ViewModelSelectHandOutUserList != null)
			{
				object viewModel = this.ViewModelSelectHandOutUserList;
				this.ViewModelManager.DestroyViewModel(ref viewModel);
			}
			
			// Unsubscribes after the view models are destroyed so the manager stops calling this
			// window once they are gone.
			this._UnsubscribeEvents();
			base.Dispose();
        }

        private IViewModelManager ViewModelManager
        {
            get
            {
                if (this._ViewModelManager == null)
                {
                    this._ViewModelManager = ServiceLocator.Current.GetService<IViewModelManager>();
                }

                return this._ViewModelManager;
            }
        }

		private IMessageManager	MessageManager
		{
			get
			{
				if (this._MessageManager == null)
				{
					this._MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
				}

				return this._MessageManager;
			}
		}

		private IParameterManager ParameterManager
        {
            get
            {
				if (this._ParameterManager == null)
				{
					this._ParameterManager = ServiceLocator.Current.GetService<IParameterManager>();
				}

				return this._ParameterManager;
            }
        }

		#region ViewModel objects

		private ViewModelSelectHandOutEmployeeList ViewModelSelectHandOutEmployeeList
		{
			get
			{
				if (this._ViewModelSelectHandOutEmployeeList == null)
                {
                    // The view model is created once on first read, and every later read,
                    // including each switch back to employees, returns this same instance.
                    this._ViewModelSelectHandOutEmployeeList = this.ViewModelManager.CreateViewModel<ViewModelSelectHandOutEmployeeList>("");
                }

                return this._ViewModelSelectHandOutEmployeeList;
			}
		}

		private ViewModelSelectHandOutVisitorList ViewModelSelectHandOutVisitorList
		{
			get
			{
				if (this._ViewModelSelectHandOutVisitorList == null)
                {
                    this._ViewModelSelectHandOutVisitorList = this.ViewModelManager.CreateViewModel<ViewModelSelectHandOutVisitorList>("");
                }

                return this._ViewModelSelectHandOutVisitorList;
			}
		}
		
		private ViewModelSelectHandOutUserList ViewModelSelectHandOutUserList
		{
			get
			{
				if (this._ViewModelSelectHandOutUserList == null)
                {
                    this._ViewModelSelectHandOutUserList = this.ViewModelManager.CreateViewModel<ViewModelSelectHandOutUserList>("");
                }

                return this._ViewModelSelectHandOutUserList;
			}
		}
		#endregion

		#region Helper methods

		private void _UpdateData(HandOutPersonType personType)
		{
			// For example, a Visitor message while employees are shown unbinds, clears the
			// columns, creates the visitor view model on first use, activates and binds it, and
			// rebinds the grid. The employee view model stays alive until Dispose. A type outside
			// these three cases leaves the current list as it is.
			switch(personType)
			{
				case HandOutPersonType.Employee:
					// Every case unbinds and clears the columns before binding the new view model,
					// so the previous list's columns do not stay next to the new one's.
					this.DataContext = null;
					this.gridViewSelectPersonList.Columns.Clear();
                    this.ViewModelSelectHandOutEmployeeList.ActivateViewModel();
					this.DataContext = this.ViewModelSelectHandOutEmployeeList;
					this.gridViewSelectPersonList.Rebind();
                    break;

				case HandOutPersonType.Visitor:
					this.DataContext = null;
					this.gridViewSelectPersonList.Columns.Clear();
                    this.ViewModelSelectHandOutVisitorList.ActivateViewModel();
					this.DataContext = this.ViewModelSelectHandOutVisitorList;
					this.gridViewSelectPersonList.Rebind();
                    break;

				case HandOutPersonType.User:
					this.DataContext = null;
					this.gridViewSelectPersonList.Columns.Clear();
                    this.ViewModelSelectHandOutUserList.ActivateViewModel();
					this.DataContext = this.ViewModelSelectHandOutUserList;
					this.gridViewSelectPersonList.Rebind();
					break;
			}
		}
		#endregion

		#region SubscribeEvents and UbsubscribeEvents
		private void _SubscribeEvents()
		{
			this.MessageManager.Subscribe<HandOutPersonTypeChangedMessage>(this._HandleHandOutPersonTypeChangedMessage, false);
		}

		private void _UnsubscribeEvents()
		{
			this.MessageManager.Unsubscribe<HandOutPersonTypeChangedMessage>(this._HandleHandOutPersonTypeChangedMessage);
		}

		#endregion

		#region Helper methods

		private void _HandleHandOutPersonTypeChangedMessage(HandOutPersonTypeChangedMessage message)
		{
			// Nothing compares the new type with the type already shown, so a message with an
			// unchanged type still reactivates and rebinds the list.
			this._UpdateData(message.PersonType);
		}

		#endregion
	}
}
