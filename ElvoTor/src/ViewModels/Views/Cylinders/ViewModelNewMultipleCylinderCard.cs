/*
 * A form model for creating several cylinders in one step: the user gives a count, a type, a name,
 * an initial point, an interval and an optional group. DeferredConstructor wires the commands,
 * shows the close button, fills the type and group lists and raises change notifications for every
 * field. Validation stays silent until the first create attempt sets the validate flag. After
 * that, the IDataErrorInfo indexer and the create command's CanExecute run the same chain of
 * CylinderValidator checks. Creation parses the text fields as integers, hands them to the
 * cylinder actions while notifications are stopped, and then closes the view.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Limits;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    public class ViewModelNewMultipleCylinderCard : ViewModelBase, IDataErrorInfo
    {
        private ICylindersService mCylindersService;
        /// <summary>
        /// Stays false until the first create attempt. While false, Validate returns an empty
        /// result and ValidateEnabled returns true, so no field errors show and the create button
        /// stays enabled.
        /// </summary>
        private bool validate = false;
        private CylinderType mCylinderType;
        private ObservableCollection<CylinderType> mCylinderTypeList;
        private ObservableCollection<CylinderGroup> mCylinderGroupList;
        private CylinderGroup mSelectedCylinderGroup;
        private ICommand mCreateMultipleCylinderCommand;
        private String name = "";
        private String qtyCylinders = Constants.EMPTY_TEXT;
        private String initialPoint = Constants.EMPTY_TEXT;
        private String interval = Constants.EMPTY_TEXT;
        /// <summary>
        /// -1 means the limit has not been computed yet. GETMAXQTY computes it once and keeps it
        /// for the life of this instance, since nothing resets it.
        /// </summary>
        private int mMaxQty = -1;

        public ViewModelNewMultipleCylinderCard()
        {

        }

        /// <summary>
        /// InitLocalVariables runs last because it raises change notifications, and these should
        /// come only after both lists and the default selections exist.
        /// </summary>
        public override void DeferredConstructor()
        {
            InitCommands();
            InitParts();
            InitLocalVariables();

        }

        public override void Dispose()
        {

        }

        /// <summary>
        /// Resolved from the service locator on first access and reused afterwards.
        /// </summary>
        private ICylindersService CylindersService
        {
            get
            {
                if (mCylindersService == null)
                {
                    mCylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                }
                return mCylindersService;
            }
        }

        public ObservableCollection<CylinderType> CylinderTypeList
        {
            get { return mCylinderTypeList; }
        }

        public CylinderType CylinderType
        {
            get { return mCylinderType; }
            set
            {
                mCylinderType = value;
                Changed("CylinderType");
            }
        }

        public String QtyCylinders
        {
            get { return qtyCylinders; }
            set
            {
                qtyCylinders = value;
                Changed("QtyCylinders");
            }
        }

        public String Name
        {
            get { return name; }
            set
            {
                name = value;
                Changed("Name");
            }
        }

        public int MaxQty
        {
            get
            {
                return GETMAXQTY();
            }
        }

        /// <summary>
        /// The number of digits in the per-system cylinder limit; for example, a limit of 1000
        /// gives 4.
        /// </summary>
        public int MaxQtyLength
        {
            get
            {
                return ApplicationLimits.Current.MaxNumberOfCylindersPerSystem.ToString().Length;
            }
        }

        public string InitialPoint
        {
            get
            {
                return initialPoint;
            }
            set
            {
                initialPoint = value;
                Changed("InitialPoint");
            }
        }

        public string Interval
        {
            get
            {
                return interval;
            }
            set
            {
                interval = value;
                Changed("Interval");
            }
        }

        public ObservableCollection<CylinderGroup> CylinderGroupList
        {
            get
            {
                return mCylinderGroupList;
            }
        }

        public CylinderGroup SelectedCylinderGroup
        {
            get
            {
                return mSelectedCylinderGroup;
            }
            set
            {
                mSelectedCylinderGroup = value;
                Changed("SelectedCylinderGroup");
            }
        }


        private void InitLocalVariables()
        {
            mCylinderTypeList = new ObservableCollection<CylinderType>();
            mCylinderTypeList.Add(CylinderType.M_);
            mCylinderTypeList.Add(CylinderType.MM);
            // The first type is the default. OnCloseView compares the current type against index 0
            // to tell whether the user changed it.
            mCylinderType = mCylinderTypeList[0];
            LoadCylinderGroupList();
            ForceToSaveValues();
        }

        private void InitParts()
        {
            this.CloseVisible = true;
        }

        /// <summary>
        /// Raises PropertyChanged for each editable property, so bound views read every value again
        /// and re-query the error indexer for it.
        /// </summary>
        private void ForceToSaveValues()
        {
            Changed("InitialPoint");
            Changed("Interval");
            Changed("Name");
            Changed("CylinderType");
            Changed("QtyCylinders");
            Changed("SelectedCylinderGroup");
        }

        private int GETMAXQTY()
        {
            if (mMaxQty == -1)
            {
                mMaxQty = ApplicationLimits.Current.HowManyCylindersCanBeCreated(ProgramContext.Current.System.CurrentSystem.ID);
            }
            return mMaxQty;
        }

        private void LoadCylinderGroupList()
        {
            mCylinderGroupList = new ObservableCollection<CylinderGroup>();

            // A placeholder group that has only a localized name is inserted at index 0 and
            // selected by default. OnCloseView treats that selection as unchanged.
            CylinderGroup cylinderGroupEmpty = new CylinderGroup();
            cylinderGroupEmpty.Name = this.LanguageManager[Constants.CYLINDERGROUP_PLACEHOLDER];
            mCylinderGroupList.Add(cylinderGroupEmpty);
            foreach (CylinderGroup groupCylinder in ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(ProgramContext.Current.System.CurrentSystem.ID))
            {
                mCylinderGroupList.Add(groupCylinder);
            }
            mSelectedCylinderGroup = mCylinderGroupList[0];
        }

        public ICommand CreateMultipleCylinderCommand
        {
            get { return mCreateMultipleCylinderCommand; }
            set { mCreateMultipleCylinderCommand = value; }
        }
        private void InitCommands()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
            // CanExecute is tied to ValidateEnabled, so once validation is on, the create button
            // is disabled while any field fails.
            CreateMultipleCylinderCommand = new RelayCommand(oParam => CreateMultipleCylinderCommandMethod(oParam), oParam => ValidateEnabled(oParam));
            CloseViewCommand = new RelayCommand(oParam => OnCloseView(oParam), null);
        }

        /// <summary>
        /// Sets the flag if any field differs from its initial value. Name is compared with "" and
        /// the other text fields with Constants.EMPTY_TEXT, matching how they start. For example,
        /// typing only "5" into Interval sets the flag. The view is closed in both branches; only
        /// the flag passed in CloseViewCommandParams differs.
        /// </summary>
        public void OnCloseView(object data)
        {
            ForceToSaveValues();
            Boolean validated = false;
            if (this.QtyCylinders != Constants.EMPTY_TEXT)
            {
                validated = true;
            }
            if (this.Name != "")
            {
                validated = true;
            }
            if (this.InitialPoint != Constants.EMPTY_TEXT)
            {
                validated = true;
            }
            if (this.Interval != Constants.EMPTY_TEXT)
            {
                validated = true;
            }
            if (this.SelectedCylinderGroup != mCylinderGroupList[0])
            {
                validated = true;
            }
            if (this.CylinderType != mCylinderTypeList[0])
            {
                validated = true;
            }

            if (validated)
            {
                this.CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
            else
            {
                this.CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
                new CloseViewCommand().Execute(CloseViewCommandParams);
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order (quantity, initial point, interval, name), and each
        /// check runs only if the previous one passed. If the quantity fails, the remaining checks
        /// are skipped and false is returned.
        /// </summary>
        private bool ValidateEnabled(object parameter)
        {
            if (this.validate == false)
            {
                return true;
            }
            ForceToSaveValues();
            // GETMAXQTY supplies the cached number of cylinders the current system can still take.
            CustomValidationResult result = new CylinderValidator().ValidateQtyCylinders(QtyCylinders, GETMAXQTY());
            if (result.Validated)
            {
                result = new CylinderValidator().ValidateInitialPoint(InitialPoint);
            }
            if (result.Validated)
            {
                result = new CylinderValidator().ValidateInterval(Interval);
            }
            if (result.Validated)
            {
                // The name check also receives the quantity, limit, initial point and interval, so
                // its result depends on those fields as well as on Name.
                result = new CylinderValidator().ValidateDefaultName(Name, QtyCylinders, GETMAXQTY(), InitialPoint, Interval);
            }
            return result.Validated;
        }

        private void CreateMultipleCylinderCommandMethod(object parameter)
        {
            // Turning validation on here makes the indexer start reporting errors and CanExecute
            // start checking, even if this attempt fails.
            validate = true;
            // Called before validating, presumably so that text still being edited in the focused
            // control is included in the values checked.
            ForceToSaveFocusedElement();
            CustomValidationResult result = new CylinderValidator().ValidateQtyCylinders(QtyCylinders, GETMAXQTY());
            if (result.Validated)
            {
                result = new CylinderValidator().ValidateInitialPoint(InitialPoint);
            }
            if (result.Validated)
            {
                result = new CylinderValidator().ValidateInterval(Interval);
            }
            if (result.Validated)
            {
                result = new CylinderValidator().ValidateDefaultName(Name, QtyCylinders, GETMAXQTY(), InitialPoint, Interval);
            }

            if (!result.Validated)
            {
                // Only the message of the first failing check is shown, and the view stays open so
                // the user can correct it.
                this.MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }

            // Notifications are stopped before the batch creation and started again only after it
            // returns.
            ServiceLocator.Current.GetService<INotificationsManager>().Stop();
            // int.Parse relies on the validators above having accepted QtyCylinders, InitialPoint
            // and Interval as numbers. The placeholder group may be passed as
            // SelectedCylinderGroup.
            ServiceLocator.Current.GetService<ICylinderActions>().CreateMultipleCylinders(int.Parse(QtyCylinders), this.CylinderType, Name, int.Parse(InitialPoint), int.Parse(Interval), SelectedCylinderGroup);
            ServiceLocator.Current.GetService<INotificationsManager>().Start();

            // Closes through the ViewManager directly, without going through OnCloseView and its
            // change flag.
            this.ViewManager.CloseView(ViewID);
        }

        /// <summary>
        /// Returns a passing result for every column while validation is off. Columns without a
        /// case, such as CylinderType and SelectedCylinderGroup, always pass.
        /// </summary>
        public CustomValidationResult Validate(string columnName)
        {
            if (!validate)
            {
                return new CustomValidationResult();
            }
            switch (columnName)
            {
                case "InitialPoint":
                    return new CylinderValidator().ValidateInitialPoint(InitialPoint);
                case "Interval":
                    return new CylinderValidator().ValidateInterval(Interval);
                case "Name":
                    return new CylinderValidator().ValidateDefaultName(Name, QtyCylinders, GETMAXQTY(), InitialPoint, Interval);
                case "QtyCylinders":
                    return new CylinderValidator().ValidateQtyCylinders(QtyCylinders, GETMAXQTY());
                default:
                    return new CustomValidationResult();
            }
        }

        #region Data validation


        /// <summary>
        /// IDataErrorInfo per-property check: null means no error for the column, otherwise the
        /// validator's message is shown.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                CustomValidationResult result = this.Validate(columnName);
                if (!result.Validated)
                {
                    return result.ValidationErrorMessage;
                }
                return null;
            }
        }

        /// <summary>
        /// Always null, so no object-level error is reported and all messages come per property
        /// through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        #endregion
    }
}
