/*
 * Two-list picker for items of any type: DataItems1 is the left list and DataItems2 the right
 * list, each with its own selected item. SetupData must run before any move or execute command,
 * because those commands use both collections directly. The move commands append items to the end
 * of the other list and remove them from their source, selecting a first item when the target had
 * been empty. Execute acts according to the item type: for persons it runs a key-list report of
 * the right list after asking for report options, and for electronic keys it marks right-list keys
 * revalidable and left-list keys not, saving each key whose flag changed. It then closes the view.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Reports;
using ElvoTor.Services.Interfaces;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Pickers
{
    public class ViewModelGenericPicker<TItem> : ViewModelBase
    {
        #region Class members

        #region Data

        private ColumnsDataModel _Columns;

        /// <summary>
        /// Left list; its items are marked not revalidable when TItem is ElectronicKey.
        /// </summary>
        private ObservableCollection<TItem> _DataItems1;

        private TItem _SelectedItem;

        /// <summary>
        /// Right list; holds the items that Execute reports on or marks revalidable.
        /// </summary>
        private ObservableCollection<TItem> _DataItems2;

        private TItem _SelectedItem2;

        #endregion //Data

        #region Commands
        private ICommand _ExecuteCommand;

        private ICommand _MoveLeftCommand;

        private ICommand _MoveRightCommand;

        private ICommand _MoveAllLeftCommand;

        private ICommand _MoveAllRightCommand;
        #endregion //Commands

        #endregion //Class members

        #region Constructor

        public ViewModelGenericPicker() : base()
        {

        }

        public override void DeferredConstructor()
        {
            EventsConstructor();
            ViewModelIDConstructor();
            CommandsConstructor();
        }

        #endregion //Consrtructor

        #region Dispose

        public override void Dispose()
        {
            EventsDispose();
        }

        #endregion //Dispose

        #region Class properties

        public ColumnsDataModel Columns
        {
            get { return _Columns; }
            set
            {
                _Columns = value;
                Changed(() => Columns);
            }

        }

        public ObservableCollection<TItem> DataItems1
        {
            get { return _DataItems1; }
            set
            {
                _DataItems1 = value;
                Changed(() => DataItems1);
            }
        }

        public ObservableCollection<TItem> DataItems2
        {
            get { return _DataItems2; }
            set
            {
                _DataItems2 = value;
                Changed(() => DataItems2);
            }
        }

        public TItem SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                Changed(() => SelectedItem);
            }
        }

        public TItem SelectedItem2
        {
            get { return _SelectedItem2; }
            set
            {
                _SelectedItem2 = value;
                Changed(() => SelectedItem2);
            }
        }
        #endregion //Class properties

        #region ViewModelID members
        private void ViewModelIDConstructor()
        {
            this.CloseVisible = true;
        }
        #endregion //ViewModelID members

        #region Methods

        /// <summary>
        /// Supplies the columns and both collections; the picker works on the given collections
        /// themselves, so moves change the caller's collections too.
        /// </summary>
        public void SetupData(ColumnsDataModel columns, ObservableCollection<TItem> items1, ObservableCollection<TItem> items2)
        {
            Columns = columns;
            DataItems1 = items1;
            DataItems2 = items2;
            Changed(() => DataItems1);
            Changed(() => DataItems2);
        }

        #endregion

        #region Commands members

        public ICommand ExecuteCommand
        {
            get { return _ExecuteCommand; }
            private set
            {
                _ExecuteCommand = value;
            }
        }

        public ICommand MoveLeftCommand
        {

            get { return _MoveLeftCommand; }
            private set
            {
                _MoveLeftCommand = value;
            }
        }

        public ICommand MoveRightCommand
        {

            get { return _MoveRightCommand; }
            private set
            {
                _MoveRightCommand = value;
            }
        }

        public ICommand MoveAllLeftCommand
        {

            get { return _MoveAllLeftCommand; }
            private set
            {
                _MoveAllLeftCommand = value;
            }
        }

        public ICommand MoveAllRightCommand
        {

            get { return _MoveAllRightCommand; }
            private set
            {
                _MoveAllRightCommand = value;
            }
        }

        private void CommandsConstructor()
        {
            this.CloseViewCommandParams = new CloseViewCommandParams(this.ViewID, false);
            this.ExecuteCommand = new RelayCommand(Execute);
            this.MoveLeftCommand = new RelayCommand(MoveLeft);
            this.MoveRightCommand = new RelayCommand(MoveRight);
            this.MoveAllLeftCommand = new RelayCommand(MoveAllLeft);
            this.MoveAllRightCommand = new RelayCommand(MoveAllRight);
        }

        private void MoveLeft(object obj)
        {
            // Nothing happens without a selection in the right list.
            if ((DataItems2.Count == 0) || (SelectedItem2 == null)) return;

            // Inserting at Count appends, so moved items keep arriving at the end of the left
            // list.
            DataItems1.Insert(DataItems1.Count, SelectedItem2);

            this.DataItems2.Remove(SelectedItem2);

            // A count of 1 means the left list was empty before this move, so the moved item
            // becomes its selection; for example, moving A into an empty left list selects A.
            if (DataItems1.Count == 1)
            {
                SelectedItem = DataItems1[0];
            }
            Changed(() => DataItems1);
            Changed(() => DataItems2);
        }

        private void MoveRight(object obj)
        {
            // Mirrors MoveLeft: nothing happens unless the left list has a selected item.
            if ((DataItems1.Count == 0) || (SelectedItem == null)) return;

            DataItems2.Insert(DataItems2.Count, SelectedItem);

            this.DataItems1.Remove(SelectedItem);

            // A count of 1 means the right list was empty before, so the moved item becomes
            // selected there.
            if (DataItems2.Count == 1)
            {
                SelectedItem2 = DataItems2[0];
            }
            Changed(() => DataItems1);
            Changed(() => DataItems2);
        }

        private void MoveAllLeft(object obj)
        {
            if (DataItems2.Count == 0) return;

            // ToList takes a snapshot, because removing from DataItems2 while enumerating it
            // directly would throw.
            foreach (TItem item in DataItems2.ToList())
            {
                DataItems1.Insert(DataItems1.Count, item);
                DataItems2.Remove(item);
            }

            // This always holds after a non-empty move and selects the left list's first item,
            // which can be an item that was already there: left [A] and right [B, C] become [A, B,
            // C] with A selected.
            if (DataItems1.Count > 0)
            {
                SelectedItem = DataItems1[0];
            }
            Changed(() => DataItems1);
            Changed(() => DataItems2);
        }

        private void MoveAllRight(object obj)
        {
            if (DataItems1.Count == 0) return;

            // Same snapshot pattern as MoveAllLeft, so DataItems1 can be emptied while looping.
            foreach (TItem item in DataItems1.ToList())
            {
                DataItems2.Insert(DataItems2.Count, item);
                DataItems1.Remove(item);
            }

            if (DataItems2.Count > 0)
            {
                // Selects the right list's first item, which may be one that was already there
                // before the move.
                SelectedItem2 = DataItems2[0];
            }
            Changed(() => DataItems1);
            Changed(() => DataItems2);
        }

        private void Execute(object obj)
        {
            if (typeof(TItem) == typeof(Person))
            {
                ViewManager.ShowViewDialog<ViewSelectReportOptions>("keyTitleOrderByAndColumnsReportOptions");

                // If the options dialog leaves no ReportOptionsParameter, Execute returns here and
                // the picker stays open.
                if (!ParameterManager.ExistsParameter<ReportOptionsParameter>()) return;

                ObservableCollection<Person> persons = new ObservableCollection<Person>(DataItems2.Cast<Person>());

                // An empty right list produces no report, but the view still closes below.
                if (persons.Count > 0)
                {
                    ServiceLocator.Current.GetService<IReportManager>().GeneratePersonKeyListReport(new List<Person>(persons));
                }
            }

            if (typeof(TItem) == typeof(ElectronicKey))
            {
                // Turns true once any key is saved, so revalidation and the notice happen only
                // when at least one flag actually changed.
                bool bResult = false;
                foreach (ElectronicKey electronicKey in DataItems1.Cast<ElectronicKey>())
                {
                    // Only keys whose flag differs from their list's target are saved; keys
                    // already in the right state are left untouched.
                    if (electronicKey.Revalidable)
                    {
                        electronicKey.Revalidable = false;
                        ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);
                        if (!bResult)
                        {
                            bResult = true;
                        }
                    }
                }

                foreach (ElectronicKey electronicKey in DataItems2.Cast<ElectronicKey>())
                {
                    if (!electronicKey.Revalidable)
                    {
                        electronicKey.Revalidable = true;
                        ServiceLocator.Current.GetService<IElectronicKeysService>().UpdateElectronicKey(electronicKey);
                        if (!bResult)
                        {
                            bResult = true;
                        }
                    }
                }

                if (bResult)
                {
                    ServiceLocator.Current.GetService<IControllerActions>().SetElectronicKeysForRevalidationAsync(true);
                    MessageDialogManager.ShowInformation(LanguageManager["keyRevalidationListWarning"]);
                }
            }

            // Reached for every item type, so types other than Person or ElectronicKey simply
            // close the picker.
            CloseViewCommand.Execute(CloseViewCommandParams);
        }

        #endregion //Commands members

        #region Events

        private void EventsConstructor()
        {
        }

        private void EventsDispose()
        {
        }

        #endregion //Events
    }
}
