/*
 * Offers the autofill options for a lockchart selection and opens the accesses dialog for the
 * chosen one. On deferred construction it reads LockchartAutoFillAccessesParameter from
 * ParameterManager, copies its edit mode, flip flag and item collections, and puts it back. It
 * then works out 1-based horizontal and vertical ranges from the selected points. AutoFillCommand
 * takes Horizontal, Vertical, Left or Right. For some option and flip combinations it first checks
 * for a dynamic key at the range start, then pushes a LockchartAutoFillSelectedOptionParameter and
 * shows the dialog.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using ElvoTor.Context;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.Lockchart;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    public class ViewModelLockchartAutoFillTypeSelect : ViewModelBase
    {
        #region Private Variables
        /// <summary>
        /// Toggled by ChangeAutoFillModeCommand and exposed through IsDeleting.
        /// </summary>
        private bool _isDeleting;
        private bool _isEditModeDynamicKeys;
        /// <summary>
        /// Copied from the parameter. It decides which pair of options OnAutoFillCommand checks for
        /// a dynamic key. It is separate from the user configuration flag read by the Enabled
        /// properties.
        /// </summary>
        private bool _flipped;

        /// <summary>
        /// 1-based positions set by InitializeParameters, which leaves each start no greater than
        /// its end.
        /// </summary>
        private int _horizontalStart;
        private int _horizontalEnd;
        private int _verticalStart;
        private int _verticalEnd;
        private int _horizontalItemsCount;
        private int _verticalItemsCount;
        #endregion

        #region Construction and Finalization

        public ViewModelLockchartAutoFillTypeSelect() : base()
        {


        }

        /// <summary>
        /// InitializeParameters runs first, so the item collections and ranges exist before the
        /// commands can be used.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitializeParameters();
            InitializeConstructors();
            InitializeProperties();
            
        }

        public override void Dispose()
        {

        }

        #endregion

        #region Properties
        
        public bool IsDeleting
        {
            get { return _isDeleting; }
            set
            {
                _isDeleting = value;
                Changed(nameof(IsDeleting));
            }
        }

        public bool IsEditModeDynamicKeys
        {
            get { return _isEditModeDynamicKeys; }
            set
            {
                _isEditModeDynamicKeys = value;
                Changed(nameof(IsEditModeDynamicKeys));
            }
        }

        /// <summary>
        /// Outside dynamic key edit mode this is always true. In that mode it is true only when the
        /// stored lockchart configuration is not flipped. Each read fetches the configuration for
        /// the current system and authenticated user, so both must be set.
        /// </summary>
        public bool HorizontalAutofillEnabled
        {
            get
            {
                if(IsEditModeDynamicKeys == false)
                {
                    return true;
                }
                else
                {
                    return !ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID).Lockchart.Flipped;
                }
            }
        }
        
        /// <summary>
        /// The mirror of HorizontalAutofillEnabled: in dynamic key edit mode it is true only when
        /// the configuration is flipped.
        /// </summary>
        public bool VerticalAutofillEnabled
        {
            get
            {
                if(IsEditModeDynamicKeys == false)
                {
                    return true;
                }
                else
                {
                    return ServiceLocator.Current.GetService<IUserConfigurationService>().GetUserConfiguration(ProgramContext.Current.System.CurrentSystem.ID, ProgramContext.Current.Authentication.AuthenticatedUser.ID).Lockchart.Flipped;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Copies the parameter's values and derives the autofill ranges. A single selected cell
        /// runs to the end of the lists, while a selection uses both corners.
        /// </summary>
        private void InitializeParameters()
        {
            var p = ParameterManager.GetParameter<LockchartAutoFillAccessesParameter>();


            IsEditModeDynamicKeys = p.IsEditModeDynamicKeys;
            _flipped = p.Flipped;

            HorizontalItems = p.HorizontalItems;
            VerticalItems = p.VerticalItems;

            // Puts p back once its values are copied, so it is held in ParameterManager again when
            // OnAutoFillCommand opens the accesses dialog.
            ParameterManager.AddParameter(p);
            //determining starting and ending points for autofill.

            if(p.InitialXPoint == p.FinalXPoint && p.InitialYPoint == p.FinalYPoint)
            {
                // Single cell: the horizontal end comes from VerticalItems and the vertical end
                // from HorizontalItems. For example, cell (2, 5) with 10 VerticalItems and 8
                // HorizontalItems gives horizontal 3..10 and vertical 6..8.
                _horizontalStart = p.InitialXPoint + 1; //initial point for autofill is selected code point
                _verticalStart = p.InitialYPoint + 1; //initial point for autofill is selected code point
                _horizontalEnd = VerticalItems.Count; 
                _verticalEnd = HorizontalItems.Count;                
            }
            else
            {
                // Both corners shift to 1-based, so InitialXPoint 7 and FinalXPoint 2 give start 8
                // and end 3 before the swap below.
                _horizontalStart = p.InitialXPoint + 1; //initial point for autofill is selected code point
                _verticalStart = p.InitialYPoint + 1; //initial point for autofill is selected code point
                _horizontalEnd = p.FinalXPoint + 1;
                _verticalEnd = p.FinalYPoint + 1;


            }
            // The swaps keep start no greater than end, so the example above becomes 3..8. Later
            // lookups at start - 1 then use the smaller corner, not necessarily the initial point.
            if(_horizontalEnd < _horizontalStart)
            {
                var swap = _horizontalEnd;
                _horizontalEnd = _horizontalStart;
                _horizontalStart = swap;
            }
            if(_verticalEnd < _verticalStart)
            {
                var swap = _verticalEnd;
                _verticalEnd = _verticalStart;
                _verticalStart = swap;
            }

        }

        private void InitializeProperties()
        {
            CloseVisible = true;
        }
        #endregion

        #region Commands
        private void InitializeConstructors()
        {
            
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
            ChangeAutoFillModeCommand = new RelayCommand(OnChangeAutoFillModeCommand);
            AutoFillCommand = new RelayCommand(OnAutoFillCommand);
        }
        #endregion


        #region Commands
        private ICommand _changeAutoFillModeCommand;
        public ICommand ChangeAutoFillModeCommand
        {
            get { return _changeAutoFillModeCommand; }
            private set { _changeAutoFillModeCommand = value; }
        }

        /// <summary>
        /// Each call flips IsDeleting, whose setter raises Changed.
        /// </summary>
        private void OnChangeAutoFillModeCommand(object parameter)
        {

            IsDeleting = !IsDeleting;

        }


        private ICommand _autoFillCommand;
        public ICommand AutoFillCommand
        {
            get { return _autoFillCommand; }
            private set { _autoFillCommand = value; }
        }

        /// <summary>
        /// Any option that passes the dynamic key check leads to the view closing, whether or not a
        /// dialog was shown.
        /// </summary>
        private void OnAutoFillCommand(object parameter)
        {
            var param = parameter as string;
            var subtitle = "";

            //check if autofill mode is dynamic, if not, disable autofill
            if ((param == "Horizontal" || param == "Vertical") && _flipped == true)
            {
                // On a flipped chart, Horizontal and Vertical check the item at the vertical
                // start: _verticalStart 5 reads HorizontalItems[4]. Anything other than a
                // KeyListItemElectronicKeyAdapter with a DynamicKey fails the check. Failing stops
                // the autofill only in dynamic key edit mode, where the message is shown and the
                // view closes with no dialog.
                if((!(HorizontalItems[_verticalStart - 1] is KeyListItemElectronicKeyAdapter) || (HorizontalItems[_verticalStart - 1] as KeyListItemElectronicKeyAdapter).UnderlyingElectronicKey.DeviceType != KeyDeviceType.DynamicKey))
                {
                    if (_isEditModeDynamicKeys == true)
                    {

                        MessageDialogManager.ShowInformation(LanguageManager["Message.AutoFillAvailableFor"]);

                        ViewManager.CloseView(ViewID);

                        return;
                    }
                }

            }
            if ((param == "Left" || param == "Right") && _flipped == false)
	        {
                // The unflipped counterpart: Left and Right check VerticalItems at
                // _horizontalStart - 1 the same way. Flipped Left/Right and unflipped
                // Horizontal/Vertical skip this check.
                if((!(VerticalItems[_horizontalStart - 1 ] is KeyListItemElectronicKeyAdapter) || (VerticalItems[_horizontalStart - 1] as KeyListItemElectronicKeyAdapter).UnderlyingElectronicKey.DeviceType != KeyDeviceType.DynamicKey))
                {
                    if(_isEditModeDynamicKeys == true)
                    {
                        MessageDialogManager.ShowInformation(LanguageManager["Message.AutoFillAvailableFor"]);

                        ViewManager.CloseView(ViewID);

                        return;
                    }
                }



	        }
            //Horizontal Cylinder Accesses
            if (param == "Horizontal")
            {
                //show which accesses can be altered
                if (_isEditModeDynamicKeys)
                {
                    subtitle = LanguageManager["Dynamic"];
                }
                else
                {
                    subtitle = LanguageManager["SingleCode"];
                }

                // Horizontal and Left both use the Accesses mode with subtitle Dynamic or
                // SingleCode. The third argument is "Horozonal" here and "Left" for the Left
                // option.
                ParameterManager.AddParameter(new LockchartAutoFillSelectedOptionParameter(subtitle, LanguageManager["Horizontal"], "Horozonal", "Accesses"));

                var result = ViewManager.ShowViewDialog<ViewLockchartAutoFillAccesses>(ViewNames.ViewLockchartAutoFillAccesses);


            }
            else if (param == "Left")
            {
                    //show which accesses can be altered
                if (_isEditModeDynamicKeys)
                {
                    subtitle = LanguageManager["Dynamic"];
                }
                else
                {
                    subtitle = LanguageManager["SingleCode"];
                }

                ParameterManager.AddParameter(new LockchartAutoFillSelectedOptionParameter(subtitle, LanguageManager["LeftSide"], "Left", "Accesses"));

                var result = ViewManager.ShowViewDialog<ViewLockchartAutoFillAccesses>(ViewNames.ViewLockchartAutoFillAccesses);            
            
            }
            //Vertical Cylinder Accesses
            else if (param == "Vertical")
            {
                // Vertical and Right use the CylinderSide mode, with subtitle BasicKey in dynamic
                // key edit mode and Side otherwise. Vertical passes "Horozonal" and Right passes
                // "Left".
                if (_isEditModeDynamicKeys)
                {
                    subtitle = LanguageManager["BasicKey"];
                }
                else
                {
                    subtitle = LanguageManager["Side"];
                }

                //show which cylinder side can be autofilled

                ParameterManager.AddParameter(new LockchartAutoFillSelectedOptionParameter(subtitle, LanguageManager["Vertical"], "Horozonal", "CylinderSide"));

                var result = ViewManager.ShowViewDialog<ViewLockchartAutoFillAccesses>(ViewNames.ViewLockchartAutoFillAccesses);

            }
            else if (param == "Right")
            {
                if (_isEditModeDynamicKeys)
                {
                    subtitle = LanguageManager["BasicKey"];
                }
                else
                {
                    subtitle = LanguageManager["Side"];
                }

                //show which cylinder side can be autofilled

                ParameterManager.AddParameter(new LockchartAutoFillSelectedOptionParameter(subtitle, LanguageManager["RightSide"], "Left", "CylinderSide"));

                var result = ViewManager.ShowViewDialog<ViewLockchartAutoFillAccesses>(ViewNames.ViewLockchartAutoFillAccesses);
            
            }
            // Also reached for null or unrecognised arguments, which open no dialog.
            ViewManager.CloseView(ViewID);
        }


        /// <summary>
        /// Filled from the parameter in InitializeParameters. HorizontalItems is indexed by the
        /// vertical range and VerticalItems by the horizontal range.
        /// </summary>
        public ObservableCollection<object> HorizontalItems;
        public ObservableCollection<object> VerticalItems;
        #endregion

    }
}
