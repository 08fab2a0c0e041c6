/*
 * Lets the user pick one hand-out or hand-in text template and reports the choice through a
 * message. DeferredConstructor first reads the template type from a
 * ShowSelectHandOutInTextTemplateParameter, when one exists, and then starts loading the matching
 * templates on a worker thread without waiting for it. While that load runs, it shows the close
 * button and builds the commands. The select command runs only once the service reports its data
 * loaded, the list has items and one is selected. It then sends a message whose type follows the
 * template type and closes the view.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Messages.HandOuts;
using ElvoTor.Parameters.HandOutInTextTemplates;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Configuration;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using Telerik.Windows.Documents.Model;

namespace ElvoTor.ViewModels.Views.HandOuts
{
    public class ViewModelSelectHandOutInTextTemplateList : ViewModelBase
    {
        private ObservableCollection<HandOutInTextTemplate>           _dataItems;
        private IHandOutInTextTemplatesService _handOutInTextTemplatesService;
        private HandOutInTextTemplate          _selectedItem;
        /// <summary>
        /// Stays at the enum's default value when no ShowSelectHandOutInTextTemplateParameter was
        /// registered, and it decides the title, which list is loaded and which message is sent.
        /// </summary>
        private HandOutInTextTemplateType      _templateType;

        public ViewModelSelectHandOutInTextTemplateList()
        {
        }

        public override void DeferredConstructor()
        {
            // Must run before the load starts, because GetDataItems branches on the template type
            // that SetParameters assigns.
            SetParameters();

            // The task is not awaited, so the remaining setup runs while templates may still be
            // loading and DataItems can still be null; CanSelectHandOutInTextTemplateCommand
            // guards against that.
            var loadTask = GetDataItemsAsync();

            SetInitialProperties();
            SetCommands();
        }

        public override void Dispose()
        {
        }

        #region Public Properties

        public ObservableCollection<HandOutInTextTemplate> DataItems
        {
            get => _dataItems;
            set
            {
                _dataItems = value;
                Changed(nameof(DataItems));
            }
        }

        public HandOutInTextTemplate SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                Changed(nameof(SelectedItem));
            }
        }
        

        public IHandOutInTextTemplatesService HandOutInTextTemplatesService
        {
            get
            {
                // Resolved from the service locator on first access and cached in the field, so
                // later reads reuse the same instance.
                if (_handOutInTextTemplatesService == null)
                {
                    _handOutInTextTemplatesService = ServiceLocator.Current.GetService<IHandOutInTextTemplatesService>();
                }

                return _handOutInTextTemplatesService;
            }
        }

        public string Title
        {
            get
            {
                // Only HandOut gets the hand-out title; every other value, including HandIn, falls
                // through to the hand-in title.
                if (_templateType == HandOutInTextTemplateType.HandOut)
                {
                    return LanguageManager["Select_HandOut_TextTemplate"];
                }

                return LanguageManager["Select_HandIn_TextTemplate"];
            }
        }

        #endregion

        #region Initialization

        private void SetParameters()
        {
            if (ParameterManager.ExistsParameter<ShowSelectHandOutInTextTemplateParameter>())
            {
                var parameter = ParameterManager.GetParameter<ShowSelectHandOutInTextTemplateParameter>();

                _templateType = parameter.TemplateType;

                // Title has no backing field and is computed from _templateType, so its change is
                // signalled by hand after the type is assigned.
                Changed(nameof(Title));
            }
        }


        private void SetInitialProperties()
        {
            CloseVisible = true;
        }

        private Task GetDataItemsAsync()
        {
            return Task.Run(GetDataItems);
        }

        #endregion

        #region Commands

        public ICommand SelectHandOutInTextTemplateCommand { get; private set; }

        private void SetCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);

            SelectHandOutInTextTemplateCommand =
                new RelayCommand(OnSelectHandOutInTextTemplateCommand, CanSelectHandOutInTextTemplateCommand);
        }

        private void OnSelectHandOutInTextTemplateCommand(object o)
        {
            // Repeats the guard so a direct Execute call with nothing selected or nothing loaded
            // does nothing.
            if (!CanSelectHandOutInTextTemplateCommand(o))
            {
                return;
            }


            // The two checks are separate ifs, so a type that is neither HandOut nor HandIn sends
            // no message but still closes the view.
            if (_templateType == HandOutInTextTemplateType.HandOut)
            {
                MessageManager.Send(new HandOutTextTemplateSelectedMessage(SelectedItem));
            }


            if (_templateType == HandOutInTextTemplateType.HandIn)
            {
                MessageManager.Send(new Messages.HandIns.HandInTextTemplateSelectedMessage(SelectedItem));
            }

            // Closes with the parameters built in SetCommands, which carry this view's ID and
            // false.
            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        private bool CanSelectHandOutInTextTemplateCommand(object arg)
        {
            // The checks run in order and the first failing one decides; for example, a selected
            // item in an empty list still returns false at the count check.
            if (!HandOutInTextTemplatesService.DataLoaded)
            {
                return false;
            }

            if (DataItems == null)
            {
                return false;
            }

            if (DataItems.Count <= 0)
            {
                return false;
            }

            if (SelectedItem == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Loaded Methods

        private void GetDataItems()
        {
            try
            {
                // Any type other than HandOut loads hand-in templates, matching the fallback in
                // Title.
                if (_templateType == HandOutInTextTemplateType.HandOut)
                {
                    var buffer =
                        HandOutInTextTemplatesService.GetHandOutTextTemplates();
                    DataItems = buffer;
                }
                else
                {
                    var buffer =
                        HandOutInTextTemplatesService.GetHandInTextTemplates();
                    DataItems = buffer;
                }
            }
            catch
            {
                // Any exception from the service ends up here; DataItems keeps its previous value,
                // which is null on the first load.
                MessageDialogManager.ShowError(LanguageManager["XML's_field_'Ucp_Conf.xml'_came_out_to_Null"]);
            }
        }

        #endregion
    }
}
