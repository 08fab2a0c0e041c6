/*
 * Shows the keys held by the user or person whose card is open, loading them on a pool thread
 * through a lazily located service. The constructor starts one load, and Refresh starts another
 * only while the service reports no data loaded, then sends a list-loaded message. Each load reads
 * the card parameter and, when a lost-key selection parameter is present, fetches only keys that
 * can be marked as lost. Results replace DataItems, whose setter raises a change notification.
 */
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using ElvoTor.Parameters.Cards;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using ElvoTor.UIModel.Columns;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Windows;
using ElvoTor.Types.UI;
using ElvoTor.Messages.List;
using ElvoTor.Parameters.KeyBrokenLost;

namespace ElvoTor.ViewModels.Fragments.Keys
{
	public class ViewModelFragmentKeysInPossessionList : ViewModelColumnsFragment
	{
        #region PROPERTIES

        private ObservableCollection<KeysInPossessionListItemAdapter> dataItems;
        /// <summary>
        /// Null until first read of KeysInPossessionListService, then reused for the life of the
        /// fragment.
        /// </summary>
        private IKeysInPossessionListService service;
        private KeysInPossessionListItemAdapter selectedItem;

		public ViewModelFragmentKeysInPossessionList() : base(ColumnsSection.KeysInPossessionList)
		{
            // The returned task is not awaited, so construction completes before DataItems is
            // filled.
            Task taskKeysInPossessionList = this.LoadListDataAsync();
            this.SetServices();

        }

        public override void DeferredConstructor()
		{
		}
        
		public override void Dispose()
		{
			this.UnSetServices ();
		}

		public IKeysInPossessionListService KeysInPossessionListService
		{
			get
			{
				if (service == null)
				{
					service = ServiceLocator.Current.GetService<IKeysInPossessionListService>();
				}
				return service;
			}
		}

		public ObservableCollection<KeysInPossessionListItemAdapter> DataItems
		{
			get
			{
				return this.dataItems;
			}
			set
			{
				this.dataItems = value;
				// Bindings are told only when the whole collection is replaced; item-level changes
				// come from ObservableCollection itself.
				this.Changed(() => this.DataItems);
			}
		}

		public KeysInPossessionListItemAdapter SelectedItem
		{
			get { return this.selectedItem; }
			set
			{
				this.selectedItem = value;
        
            }
		}

		#endregion

		#region METHODS

		public override void Refresh()
		{
			// Evitar recargar los datos del listado si ya se cargaron
			if (this.KeysInPossessionListService.DataLoaded) 
				return;
			Task taskKeysInPossessionList = this.LoadListDataAsync();
			// This message is sent as soon as the load task is started, not when it finishes.
			MessageManager.Send(new ListDataLoadedMessage(ListEntityType.KeysInPossessionList, true));
		}

		private Task LoadListDataAsync()
		{
			return Task.Run(delegate() {
				try
				{                    
                    // Without a card parameter nothing is fetched and DataItems keeps its previous
                    // value.
                    if (ParameterManager.ExistsParameter<ShowCardParameter>())
					{
						var param = ParameterManager.GetParameter<ShowCardParameter>();
                                                
						// For a User the arguments are its IDEmployee then its ID; for any other
						// element, cast as Person, they are its ID then IDUser.
						if (param.Element is User)
						{
                            if(!ParameterManager.ExistsParameter<SetupSelectKeyToMarkAsLostParameter>())
                            {
                                var items = this.KeysInPossessionListService.GetKeysInPossessionListBySystem(Context.ProgramContext.Current.System.CurrentSystem.ID, (param.Element as User).IDEmployee, (param.Element as User).ID);
                                this.DataItems = items;
                            }
                            else
                            {
                                var items = this.KeysInPossessionListService.GetKeysInPossessionToMarkAsLostBySystem(Context.ProgramContext.Current.System.CurrentSystem.ID, (param.Element as User).IDEmployee, (param.Element as User).ID);
                                this.DataItems = items;
                            }                            
						}
						else
						{
                            if (!ParameterManager.ExistsParameter<SetupSelectKeyToMarkAsLostParameter>())
                            {
                                var items = this.KeysInPossessionListService.GetKeysInPossessionListBySystem(Context.ProgramContext.Current.System.CurrentSystem.ID, (param.Element as Person).ID, (param.Element as Person).IDUser);
                                this.DataItems = items;
                            }
                            else
                            {
                                var items = this.KeysInPossessionListService.GetKeysInPossessionToMarkAsLostBySystem(Context.ProgramContext.Current.System.CurrentSystem.ID, (param.Element as Person).ID, (param.Element as Person).IDUser);
                                this.DataItems = items;
                            }                            
						}
					}
				}
				catch
				{
                    // Any exception from the service or the casts ends up here; because DataItems
                    // is assigned last, it stays unchanged and a localized error is shown instead.
                    MessageDialogManager.ShowError(this.LanguageManager["ERROR_KEYS_INPOSSESSION_LIST"]);
				}
			});
        }

		private void SetServices() { }

		private void UnSetServices() { }

		#endregion
	}
}
