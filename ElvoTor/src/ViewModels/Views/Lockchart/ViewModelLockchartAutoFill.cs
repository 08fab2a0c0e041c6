/*
 * Backs a dialog where the user picks access changes for a rectangular selection of lockchart
 * cells and then hands that selection to the lockchart actions to apply. DeferredConstructor runs
 * CreateCommands, Init and InitState in that order. Init reads a
 * LockchartAutoFillAccessesParameter, orders the selection corners, and scans the selected
 * cylinders to decide which controls are shown and which texts and title to use. Three toggle
 * commands cycle the single-side, side A and side B access choices through None, Plus and Minus,
 * updating the brush and text shown for each. The fill command packs the corners, item lists and
 * choices into a LockchartAutoFillAccessesResultParameter, calls AutofillAccesses, and closes the
 * view.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Accesses;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.Lockchart;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    public class ViewModelLockchartAutoFill : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Selection corners. Init stores them so that Initial is never greater than Final on each
        /// axis, and CheckVisibleAccesses uses them as inclusive indexes into the item collections.
        /// </summary>
        private int _InitialXPoint;
        private int _FinalXPoint;
        private int _InitialYPoint;
        private int _FinalYPoint;
        /// <summary>
        /// Only set, to zero, in Init within this class.
        /// </summary>
        private int _NumAccessesModified;
        /// <summary>
        /// Chooses the scan axis: when true, cylinders are read from _VerticalItems over the Y
        /// range, otherwise from _HorizontalItems over the X range.
        /// </summary>
        private bool _LockchartFlipped;
        /// <summary>
        /// Taken from the incoming parameter in Init and passed unchanged into the result parameter
        /// when filling.
        /// </summary>
        public ObservableCollection<object> _HorizontalItems;
        public ObservableCollection<object> _VerticalItems;
        private bool _IsEditModeDynamicKeys;
        /// <summary>
        /// Static, so one resolved service is shared by every instance; each is filled on first use
        /// by its property below.
        /// </summary>
        private static IAccessesService _AccessesService;
        private static ICylindersService _CylindersService;
        private static IElectronicKeysService _ElectronicKeysService;
        private static IProgressViewActions _ProgressViewActions;
        /// <summary>
        /// Set to true only while OnFillAccessesCommand is calling AutofillAccesses.
        /// </summary>
        private bool _RunningProcedure;
        private bool _SimpleSideVisible;
        private bool _DoubleSideVisible;
        private bool _MechanicalCylinderVisible;
        /// <summary>
        /// These three choices are what the change commands cycle and what CanFillAccesses and the
        /// result parameter read.
        /// </summary>
        private AccessType _SimpleAccess;
        private AccessType _DoubleSideAAccess;
        private AccessType _DoubleSideBAccess;
        /// <summary>
        /// Brushes paired with the access states: _SimpleSideColor (black) for Plus, _WhiteColor
        /// for Minus, _GreenColor for None.
        /// </summary>
        private SolidColorBrush _SimpleSideColor;
        private SolidColorBrush _GreenColor;
        private SolidColorBrush _WhiteColor;
        private SolidColorBrush _SimpleColor;
        private SolidColorBrush _DoubleSideAColor;
        private SolidColorBrush _DoubleSideBColor;
        private string _SimpleText;
        private string _DoubleSideAText;
        private string _DoubleSideBText;
        private string _SingleElectronicText;
        private string _Title;
        /// <summary>
        /// Assigned once in CreateCommands through the private setters of the command properties.
        /// </summary>
        private ICommand fillAccessesCommand;
        private ICommand changeSimpleSideCommand;
        private ICommand changeDoubleSideACommand;
        private ICommand _ChangeDoubleSideBCommand;
        #endregion

        public ViewModelLockchartAutoFill() : base()
        {

        }

        /// <summary>
        /// CreateCommands runs before Init so that the close parameters and commands exist before
        /// any state is loaded; InitState then makes the close button visible.
        /// </summary>
        public override void DeferredConstructor()
        {
            CreateCommands();

            Init();

            InitState();
        }

        /// <summary>
        /// Releases nothing; the static services stay cached for later instances.
        /// </summary>
        public override void Dispose()
        {

            return;
        }

        /// <summary>
        /// Resolved from ServiceLocator on the first read and cached in the static field, so later
        /// reads, from any instance, reuse the same service.
        /// </summary>
        protected static ICylindersService CylindersService
        {
            get
            {
                if (_CylindersService == null)
                {
                    _CylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                }

                return _CylindersService;
            }
        }

        protected static IElectronicKeysService ElectronicKeysService
        {
          get
          {
             if (_ElectronicKeysService == null)
             {
                _ElectronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
             }

             return _ElectronicKeysService;
          }
        }

        protected static IAccessesService AccessesService
        {
          get
          {
             if (_AccessesService == null)
             {
                _AccessesService = ServiceLocator.Current.GetService<IAccessesService>();
             }

             return _AccessesService;
          }
        }

        protected static IProgressViewActions ProgressViewActions
        {
            get
            {
                if (_ProgressViewActions == null)
                {
                    _ProgressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }

                return _ProgressViewActions;
            }
        }

        /// <summary>
        /// Set only in Init, which also raises its change notification.
        /// </summary>
        public string Title { get => _Title; }

        

        /// <summary>
        /// Each setter stores the value and raises a change notification, even when the value is
        /// unchanged.
        /// </summary>
        public int InitialXPoint 
        {
            get => _InitialXPoint; 
            set
            {
                _InitialXPoint = value;
                Changed(() => InitialXPoint);
            }
        }

        public int InitialYPoint
        {
            get => _InitialYPoint;
            set
            {
                _InitialYPoint = value;
                Changed(() => InitialYPoint);
            }
        }

        public int FinalXPoint
        {
            get => _FinalXPoint;
            set
            {
                _FinalXPoint = value;
                Changed(() => FinalXPoint);
            }
        }

        public int FinalYPoint
        {
            get => _FinalYPoint;
            set
            {
                _FinalYPoint = value;
                Changed(() => FinalYPoint);
            }
        }

        public bool LockchartFlipped
        {
            get => _LockchartFlipped;
            set
            {
                _LockchartFlipped = value;
                Changed(() => LockchartFlipped);
            }
        }

        public bool IsEditModeDynamicKeys
        {
            get => _IsEditModeDynamicKeys;
            set
            {
                _IsEditModeDynamicKeys = value;
                Changed(() => IsEditModeDynamicKeys);
            }
        }

        public int NumAccessesModified
        {
            get => _NumAccessesModified; 
            set
            {
                _NumAccessesModified = value;
                Changed(() => NumAccessesModified);
            }
        }

        /// <summary>
        /// Loads the dialog state from the parameter left in ParameterManager. Corners are
        /// reordered with Min/Max, so a parameter with InitialXPoint 7 and FinalXPoint 3 gives
        /// InitialXPoint 3 and FinalXPoint 7, and the scan covers indexes 3 to 7.
        /// </summary>
        private void Init()
        {
            NumAccessesModified = 0;

            var _Parameter = ParameterManager.GetParameter<LockchartAutoFillAccessesParameter>();

            _HorizontalItems = _Parameter.HorizontalItems;
            _VerticalItems = _Parameter.VerticalItems;

            InitialXPoint = Math.Min(_Parameter.InitialXPoint, _Parameter.FinalXPoint);
            FinalXPoint = Math.Max(_Parameter.InitialXPoint, _Parameter.FinalXPoint);

            InitialYPoint = Math.Min(_Parameter.InitialYPoint, _Parameter.FinalYPoint);
            FinalYPoint = Math.Max(_Parameter.InitialYPoint, _Parameter.FinalYPoint);

            IsEditModeDynamicKeys = _Parameter.IsEditModeDynamicKeys;

            LockchartFlipped = _Parameter.Flipped;

            _SimpleSideColor = Brushes.Black;
            // FindResource throws if no resource with the key "Lock" is found in the application's
            // resources.
            _GreenColor = (SolidColorBrush)Application.Current.FindResource("Lock");
            _WhiteColor = Brushes.White;

            // All three controls start green with the default text, matching the None branch of
            // the toggle commands.
            _DoubleSideAColor = _GreenColor;
            _SimpleColor = _GreenColor;
            _DoubleSideBColor = _GreenColor;

            _SimpleText = LanguageManager[NameResource.AccessDefault];
            _DoubleSideAText = LanguageManager[NameResource.AccessDefault];
            _DoubleSideBText = LanguageManager[NameResource.AccessDefault];
            _SingleElectronicText = LanguageManager[NameResource.GiveAccessTo_SimpleText];

            // Must run after the corners, item lists and LockchartFlipped are set, since it reads
            // them, and before the mechanical check below, since it is what sets
            // _MechanicalCylinderVisible.
            CheckVisibleAccesses();

            // When any mechanical cylinder is in range, the single-side control gets a different
            // label.
            if (_MechanicalCylinderVisible)
            {
                _SingleElectronicText = LanguageManager[NameResource.GiveAccessTo_SimpleTextWhenMechanicalCylinders];
            }

            // The title format gets the simple wording, which is replaced by the double-sided
            // wording when IsEditModeDynamicKeys is set.
            _Title = String.Format(LanguageManager[NameResource.AccessesAutoFill_Title], LanguageManager[NameResource.AccessesAutoFill_Title_Simple]);

            if (IsEditModeDynamicKeys)
            {
                _Title = String.Format(LanguageManager[NameResource.AccessesAutoFill_Title], LanguageManager[NameResource.AccessesAutoFill_Title_DoubleSided]);
            }

            // These properties have no setters, so their notifications are raised here after their
            // backing fields are filled.
            Changed(() => CanFillAccesses);
            Changed(() => DoubleSideMargin);
            Changed(() => SingleElectronicText);
            Changed(() => Title);
        }

        private void InitState()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Walks the selected range on one axis and sets the visibility flags from the cylinder
        /// kinds found. Flags are only ever set to true here, never cleared, so one matching
        /// cylinder in the range is enough. Items of types other than the two adapters are skipped.
        /// An index outside the collection makes the indexer throw.
        /// </summary>
        private void CheckVisibleAccesses()
        {
            if (LockchartFlipped)
            {
                for (int i = InitialYPoint; i <= FinalYPoint; i++)
                {
                    // Each of the three checks uses a new CylinderUtils on the adapter's
                    // UnderlyingCylinder, and a cylinder may set more than one flag.
                    if (_VerticalItems[i] is CylinderListItemCylinderAdapter)
                    {
                        if (new CylinderUtils().IsSingleElectronic((_VerticalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder))
                        {
                            SimpleSideVisible = true;
                        }

                        if (new CylinderUtils().IsDoubleElectronic((_VerticalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder))
                        {
                            DoubleSideVisible = true;
                        }

                        if (new CylinderUtils().IsMechanical((_VerticalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder))
                        {
                            _MechanicalCylinderVisible = true;
                        }
                    }

                    // Grouped entries go through the same three checks on their
                    // UnderlyingCylinder.
                    if (_VerticalItems[i] is CylinderListItemCylinderGroupedAdapter)
                    {
                        if (new CylinderUtils().IsSingleElectronic((_VerticalItems[i] as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder))
                        {
                            SimpleSideVisible = true;
                        }

                        if (new CylinderUtils().IsDoubleElectronic((_VerticalItems[i] as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder))
                        {
                            DoubleSideVisible = true;
                        }

                        if (new CylinderUtils().IsMechanical((_VerticalItems[i] as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder))
                        {
                            _MechanicalCylinderVisible = true;
                        }
                    }
                }

            }
            else
            {
                // Unflipped layout: cylinders lie along the horizontal items, indexed by the X
                // range.
                for (int i = InitialXPoint; i <= FinalXPoint; i++)
                {
                    if (_HorizontalItems[i] is CylinderListItemCylinderAdapter)
                    {
                        if (new CylinderUtils().IsSingleElectronic((_HorizontalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder))
                        {
                            SimpleSideVisible = true;
                        }

                        if (new CylinderUtils().IsDoubleElectronic((_HorizontalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder))
                        {
                            DoubleSideVisible = true;
                        }

                        if (new CylinderUtils().IsMechanical((_HorizontalItems[i] as CylinderListItemCylinderAdapter).UnderlyingCylinder))
                        {
                            _MechanicalCylinderVisible = true;
                        }
                    }

                    if (_HorizontalItems[i] is CylinderListItemCylinderGroupedAdapter)
                    {
                        if (new CylinderUtils().IsSingleElectronic((_HorizontalItems[i] as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder))
                        {
                            SimpleSideVisible = true;
                        }

                        if (new CylinderUtils().IsDoubleElectronic((_HorizontalItems[i] as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder))
                        {
                            DoubleSideVisible = true;
                        }

                        if (new CylinderUtils().IsMechanical((_HorizontalItems[i] as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder))
                        {
                            _MechanicalCylinderVisible = true;
                        }
                    }
                }
            }

            // BothSideVisible is derived and has no setter, so it is notified here;
            // DoubleSideVisible is already notified by its own setter.
            Changed(() => SimpleSideVisible);
            Changed(() => BothSideVisible);
        }

        #region Commands
        public ICommand FillAccessesCommand
        {
            get => fillAccessesCommand;
            private set => fillAccessesCommand = value;
        }

        public ICommand ChangeSimpleSideCommand
        {
            get => changeSimpleSideCommand;
            private set => changeSimpleSideCommand = value;
        }

        public ICommand ChangeDoubleSideACommand
        {
            get => changeDoubleSideACommand;
            private set => changeDoubleSideACommand = value;
        }

        public ICommand ChangeDoubleSideBCommand
        {
            get => _ChangeDoubleSideBCommand;
            private set => _ChangeDoubleSideBCommand = value;
        }

        /// <summary>
        /// Called when an command has to be created
        /// </summary>
        private void CreateCommands()
        {
            // Built with this view's ViewID; OnFillAccessesCommand passes it to CloseViewCommand
            // once the fill finishes.
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);

            // No can-execute delegate is passed, so OnFillAccessesCommand checks CanFillAccesses
            // itself.
            FillAccessesCommand = new RelayCommand(new Action<object>(OnFillAccessesCommand), null);
            ChangeSimpleSideCommand = new RelayCommand(new Action<object>(OnChangeSimpleSideCommand), null);
            ChangeDoubleSideACommand = new RelayCommand(new Action<object>(OnChangeDoubleSideACommand), null);
            ChangeDoubleSideBCommand = new RelayCommand(new Action<object>(OnChangeDoubleSideBCommand), null);
        }

        /// <summary>
        /// Cycles the single-side choice None to Plus (black brush, plus text), Plus to Minus
        /// (white brush, minus text), and Minus back to None (green brush, default text). Any other
        /// value is left as it is, but the notifications are still raised.
        /// </summary>
        private void OnChangeSimpleSideCommand(object obj)
        {
            switch (_SimpleAccess)
            {
                case AccessType.None:
                    _SimpleAccess = AccessType.Plus;
                    _SimpleColor = _SimpleSideColor;
                    _SimpleText = LanguageManager[NameResource.AccessPlus];
                    break;
                case AccessType.Plus:
                    _SimpleAccess = AccessType.Minus;
                    _SimpleColor = _WhiteColor;
                    _SimpleText = LanguageManager[NameResource.AccessMinus];
                    break;
                case AccessType.Minus:
                    _SimpleAccess = AccessType.None;
                    _SimpleColor = _GreenColor;
                    _SimpleText = LanguageManager[NameResource.AccessDefault];
                    break;
            }

            // CanFillAccesses depends on this choice, so it is re-notified on every toggle.
            Changed(() => CanFillAccesses);
            Changed(() => SimpleColor);
            Changed(() => SimpleText);
        }

        /// <summary>
        /// Same three-step cycle as the single side, applied to side A of double-sided cylinders.
        /// </summary>
        private void OnChangeDoubleSideACommand(object obj)
        {

            switch (_DoubleSideAAccess)
            {
                case AccessType.None:
                    _DoubleSideAAccess = AccessType.Plus;
                    _DoubleSideAColor = _SimpleSideColor;
                    _DoubleSideAText = LanguageManager[NameResource.AccessPlus];
                    break;
                case AccessType.Plus:
                    _DoubleSideAAccess = AccessType.Minus;
                    _DoubleSideAColor = _WhiteColor;
                    _DoubleSideAText = LanguageManager[NameResource.AccessMinus];
                    break;
                case AccessType.Minus:
                    _DoubleSideAAccess = AccessType.None;
                    _DoubleSideAColor = _GreenColor;
                    _DoubleSideAText = LanguageManager[NameResource.AccessDefault];
                    break;
            }

            Changed(() => CanFillAccesses);
            Changed(() => DoubleSideAColor);
            Changed(() => DoubleSideAText);
        }

        /// <summary>
        /// Same three-step cycle, applied to side B of double-sided cylinders.
        /// </summary>
        private void OnChangeDoubleSideBCommand(object obj)
        {

            switch (_DoubleSideBAccess)
            {
                case AccessType.None:
                    _DoubleSideBAccess = AccessType.Plus;
                    _DoubleSideBColor = _SimpleSideColor;
                    _DoubleSideBText = LanguageManager[NameResource.AccessPlus];
                    break;
                case AccessType.Plus:
                    _DoubleSideBAccess = AccessType.Minus;
                    _DoubleSideBColor = _WhiteColor;
                    _DoubleSideBText = LanguageManager[NameResource.AccessMinus];
                    break;
                case AccessType.Minus:
                    _DoubleSideBAccess = AccessType.None;
                    _DoubleSideBColor = _GreenColor;
                    _DoubleSideBText = LanguageManager[NameResource.AccessDefault];
                    break;
            }

            Changed(() => CanFillAccesses);
            Changed(() => DoubleSideBColor);
            Changed(() => DoubleSideBText);
        }

        /// <summary>
        /// Also reads true when a mechanical cylinder is in range, so the single-side control shows
        /// in that case too. The setter notifies only this property; BothSideVisible is notified by
        /// CheckVisibleAccesses.
        /// </summary>
        public bool SimpleSideVisible
        {
            get => _SimpleSideVisible || _MechanicalCylinderVisible;
            set
            {
                _SimpleSideVisible = value;
                Changed(() => SimpleSideVisible);
            }
        }

        public bool DoubleSideVisible
        {
            get => _DoubleSideVisible; 
            set
            {
                _DoubleSideVisible = value;
                Changed(() => DoubleSideVisible);
            }
        }

        /// <summary>
        /// Read-only and derived, so it depends on its callers raising its change notification
        /// after either side changes.
        /// </summary>
        public bool BothSideVisible
        {
            get => SimpleSideVisible && DoubleSideVisible;
        }

        public SolidColorBrush SimpleColor { get => _SimpleColor; }

        public SolidColorBrush DoubleSideAColor { get => _DoubleSideAColor; }

        public SolidColorBrush DoubleSideBColor { get => _DoubleSideBColor; }

        public string SingleElectronicText { get => _SingleElectronicText;  }

        public string SimpleText { get => _SimpleText;  }

        public string DoubleSideAText { get => _DoubleSideAText;  }

        public string DoubleSideBText { get => _DoubleSideBText; }

        /// <summary>
        /// Can execute command
        /// </summary>
        public bool CanFillAccesses
        {
            // False only when all three choices are None; for example, setting only side B to
            // Minus makes it true.
            get
            {
                if (_SimpleAccess == AccessType.None && _DoubleSideAAccess == AccessType.None && _DoubleSideBAccess == AccessType.None)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Computed on each read: a left margin of 80 when both the single and double controls
        /// show, 100 otherwise. Init notifies it after CheckVisibleAccesses has set the flags.
        /// </summary>
        public Thickness DoubleSideMargin { get =>  BothSideVisible ? new Thickness(80, 10, 0, 0) : new Thickness(100, 10, 0, 0); }

        /// <summary>
        /// Returns without doing anything while all three choices are None. Otherwise it adds the
        /// result parameter to ParameterManager before calling AutofillAccesses, then closes the
        /// view.
        /// </summary>
        private void OnFillAccessesCommand(object obj)
        {
            if (!CanFillAccesses)
            {
                return;
            }

            _RunningProcedure = true;

            // The constructor takes the corners in the order InitialX, InitialY, FinalX, FinalY,
            // which differs from the field declaration order; keep this order if the call is
            // edited.
            ParameterManager.AddParameter(new LockchartAutoFillAccessesResultParameter(_InitialXPoint, _InitialYPoint, _FinalXPoint,
                                                                                       _FinalYPoint, _HorizontalItems, _VerticalItems, 
                                                                                       _IsEditModeDynamicKeys, _SimpleAccess, 
                                                                                       _DoubleSideAAccess, _DoubleSideBAccess, LockchartFlipped));
            // The lockchart actions service is resolved from ServiceLocator on each fill rather
            // than being cached like the other services.
            ServiceLocator.Current.GetService<ILockchartActions>().AutofillAccesses();

            _RunningProcedure = false;

            // Runs only after AutofillAccesses has returned, using the close parameters built in
            // CreateCommands.
            CloseViewCommand.Execute(CloseViewCommandParams);
        }
        #endregion
    }
}
