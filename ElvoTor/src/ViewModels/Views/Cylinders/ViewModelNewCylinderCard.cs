using ElvoTor.Context;
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Managers.Views.Commands;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Languages;
using ElvoTor.Utils.Commands;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace ElvoTor.ViewModels.Views.Cylinders
{
    /// <summary>
    /// Enthält die Logik für das ViewModel für das NewCylinderCard-View.
    /// </summary>
    public class ViewModelNewCylinderCard : ViewModelBase, IDataErrorInfo
    {
        private ICylindersService _cylindersService;
        private CylinderType _cylinderType;
        private ObservableCollection<CylinderType> _cylinderTypeList;
        private ObservableCollection<CylinderGroup> _cylinderGroupList;
        private CylinderGroup _selectedCylinderGroup;
        private Cylinder _currentCylinder;
        private Cylinder _cylinder;
        private bool _lengthBVisible;
        private string _name = "";
        private string _marking = "";
        private string _altMarking = "";
        private string _notes = "";
        private string _color = "";
        private string _secondName = "";
        private string _lenghtA = "";
        private string _lenghtB = "";
        private string _articleNumber = "";

        private ICylindersService CylindersService
        {
            get
            {
                if (_cylindersService == null)
                {
                    // Resolved on first use instead of in the constructor, so the service locator
                    // is only asked once the view model actually needs the service.
                    _cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                }

                return _cylindersService;
            }
        }


        /// <summary>
        /// Hilfsattribut für Validierung
        /// </summary>
        private bool _validateForced = false;

        #region Properties

        /// <summary>
        /// Der neu anzulegende Cylinder.
        /// </summary>
        public Cylinder Cylinder
        {
            get
            {
                return _cylinder;
            }

            set
            {
                _cylinder = value;
            }
        }

        /// <summary>
        /// Liste der <see cref="CylinderType"/>
        /// </summary>
        public ObservableCollection<CylinderType> CylinderTypeList
        {
            get
            {
                return _cylinderTypeList;
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _CylinderTypePropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.CylinderType);

        /// <summary>
        /// Gewählter Typ des neuen Zylinders.
        /// </summary>
        public CylinderType CylinderType
        {
            get
            {
                return _cylinderType;
            }

            set
            {
                _cylinderType = value;

                // Length B only applies to the MM type, so its field is shown only for that type.
                // LengthBVisible raises no change notification itself; NotifyPropertiesChanged
                // below raises it.
                LengthBVisible = _cylinderType == CylinderType.MM;

                // Every field is re-raised on a type change, so WPF re-queries IDataErrorInfo and
                // the Length B error appears or disappears with the visibility.
                NotifyPropertiesChanged();
                Changed(_CylinderTypePropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _NamePropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.Name);

        /// <summary>
        /// Name des neuen Zylinders.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
                Changed(_NamePropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _MarkingPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.Marking);

        /// <summary>
        /// Kennzeichnung des neuen Zylinders.
        /// </summary>
        public string Marking
        {
            get
            {
                return _marking;
            }

            set
            {
                _marking = value;
                Changed(_MarkingPropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _AltMarkingPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.AltMarking);

        /// <summary>
        /// Alternative Kennzeichnung des neuen Zylinders.
        /// </summary>
        public string AltMarking
        {
            get
            {
                return _altMarking;
            }

            set
            {
                _altMarking = value;
                Changed(_AltMarkingPropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _NotesPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.Notes);

        /// <summary>
        /// Notizen zum neuen Zylinder.
        /// </summary>
        public string Notes
        {
            get
            {
                return _notes;
            }

            set
            {
                _notes = value;
                Changed(_NotesPropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _ColorPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.Color);

        /// <summary>
        /// Farbe des neuen Zylinders.
        /// </summary>
        public string Color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
                Changed(_ColorPropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _SecondNamePropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.SecondName);

        /// <summary>
        /// Zweiter Name des neuen Zylinders.
        /// </summary>
        public string SecondName
        {
            get
            {
                return _secondName;
            }

            set
            {
                _secondName = value;
                Changed(_SecondNamePropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _LengthAPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.LengthA);

        /// <summary>
        /// Länge A des neuen Zylinders.
        /// </summary>
        public string LengthA
        {
            get
            {
                return _lenghtA;
            }

            set
            {
                _lenghtA = value;
                Changed(_LengthAPropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _LengthBPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.LengthB);

        /// <summary>
        /// Länge B des neuen Zylinders.
        /// </summary>
        public string LengthB
        {
            get
            {
                return _lenghtB;
            }

            set
            {
                _lenghtB = value;
                Changed(_LengthBPropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _ArticleNumberPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.ArticleNumber);

        /// <summary>
        /// Artikelnummer des neuen Zylinders.
        /// </summary>
        public string ArticleNumber
        {
            get
            {
                return _articleNumber;
            }

            set
            {
                _articleNumber = value;
                Changed(_ArticleNumberPropName);
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Benachrichtigung auf
        /// </summary>
        private static string _LengthBVisiblePropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.LengthBVisible);

        /// <summary>
        /// Gibt an, ob die Länge B angezeigt wird.
        /// </summary>
        public bool LengthBVisible
        {
            get
            {
                return _lengthBVisible;
            }

            set
            {
                // The setter raises no notification. Callers must follow it with
                // NotifyPropertiesChanged, as the CylinderType setter does.
                _lengthBVisible = value;
            }
        }

        /// <summary>
        /// Baut den Stringparameter für die Validierungsmethode auf
        /// </summary>
        private static string _CylinderGrouPropName = Reflection.GetPropertyName<ViewModelNewCylinderCard>(p => p.SelectedCylinderGroup);

        /// <summary>
        /// Liste der <see cref="CylinderGroup"/>
        /// </summary>
        public ObservableCollection<CylinderGroup> CylinderGroupList
        {
            get
            {
                return _cylinderGroupList;
            }
        }

        /// <summary>
        /// Aktuell gewählte <see cref="CylinderGroup"/>
        /// </summary>
        public CylinderGroup SelectedCylinderGroup
        {
            get
            {
                return _selectedCylinderGroup;
            }

            set
            {
                _selectedCylinderGroup = value;
                Changed(_CylinderGrouPropName);
            }
        }

        #endregion

        /// <summary>
        /// Konstruktor für das ViewModel ViewModelNewCylinderCard
        /// </summary>
        public ViewModelNewCylinderCard()
        {
        }

        /// <summary>
        /// Dient zur Anmeldung von endgültigen ViewModel-Methoden,
        /// wenn die Instanz des ViewModels feststeht und alle statischen Abhängigkeiten
        /// wie Context etc. erstellt wurden.
        /// </summary>
        public override void DeferredConstructor()
        {
            // The close parameters must exist before the commands that use them, and the commands
            // must exist before the view binds to them.
            Create_CloseViewCommandParams();
            Create_SaveCylinderCommand();
            Create_CloseViewCommand();

            // Builds the Cylinder and its snapshot before the lists are filled. InitializeLists
            // sets the group selection without notification, so the bound list reads its first
            // state afterwards.
            CreateCylinderCardViewComponents();
            InitializeLists();
            InitializeCloseButton();
        }

        /// <summary>
        /// Gibt die Ressourcen des ViewModels frei
        /// </summary>
        public override void Dispose()
        {
        }

        /// <summary>
        /// Command zum Speicher des neuen neuen <see cref="Cylinder"/>
        /// </summary>
        public ICommand CreateCylinderCommand { get; set; }


        /// <summary>
        /// Erstellt die CommandParams zum Schließen des Views
        /// </summary>
        private void Create_CloseViewCommandParams()
        {
            CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
        }

        /// <summary>
        /// Erstellt das Command zum Speichern des neuen Zylinders durch den SaveCylinder-Button
        /// </summary>
        private void Create_SaveCylinderCommand()
        {
            CreateCylinderCommand = new RelayCommand(OnSaveCylinder, OnCanSaveView);
        }

        /// <summary>
        /// Erstellt das Command zum Schließen des CylinderCard-Views
        /// </summary>
        private void Create_CloseViewCommand()
        {
            CloseViewCommand = new RelayCommand(OnCloseView);
        }

        /// <summary>
        /// Schließt das CylinderCard-View und übergibt, ob Änderungen vorliegen
        /// </summary>
        public void OnCloseView(object data)
        {
            // The form fields are copied into Cylinder first, so the comparison with the snapshot
            // sees what the user typed.
            SetDataToCylinder();
            NotifyPropertiesChanged();

            var isChanged = false;

            // The snapshot was taken with LengthA and LengthB at "0" and the first type. Any edit,
            // including changing a length back from "0", counts as a change.
            isChanged = !Cylinder.Compare(_currentCylinder, Cylinder);

            // Index 0 is always the "no group" placeholder, so choosing any real group counts as a
            // change even though it is not stored on Cylinder.
            if (_selectedCylinderGroup != _cylinderGroupList[0])
            {
                isChanged = true;
            }

            // The flag passed to CloseViewCommandParams tells the closing logic whether unsaved
            // changes exist.
            if (isChanged)
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, true);
                (new CloseViewCommand()).Execute(CloseViewCommandParams);
            }
            else
            {
                CloseViewCommandParams = new CloseViewCommandParams(ViewID, false);
                (new CloseViewCommand()).Execute(CloseViewCommandParams);
            }
        }

        /// <summary>
        /// Fragt ob die validierung Bestanden wurde und demnach auf enabled gestellt werden kann
        /// </summary>
        /// <param name="parameter">dient zur Validierung</param>
        /// <returns>Boolean</returns>
        private bool OnCanSaveView(object parameter)
        {
            // Before the first save attempt the button stays enabled, so an empty form does not
            // start out disabled and show errors.
            if (!_validateForced)
            {
                return true;
            }

            // Runs on every CanExecute query once validation is forced, so the validator must stay
            // cheap and free of side effects.
            SetDataToCylinder();
            NotifyPropertiesChanged();
            var result = new CylinderValidator().ValidateCard(Cylinder);

            return result.Validated;
        }

        /// <summary>
        /// Erstellt ein neues <see cref="Cylinder"/>
        /// </summary>
        /// <param name="parameter">dient zur Validierung</param>
        private void OnSaveCylinder(object parameter)
        {

            // Validation is switched on first, so the Changed calls below make the bound fields
            // show their errors.
            _validateForced = true;
            // Pushes the value of the focused text box into its binding, so the last edit is not
            // lost when saving by keyboard.
            ForceToSaveFocusedElement();
            SetDataToCylinder();
            NotifyPropertiesChanged();
            CustomValidationResult result = new CylinderValidator().ValidateCard(Cylinder);
            if (!result.Validated)
            {
                // The dialog stays open with validation still forced, so CanExecute keeps the
                // button disabled until the input is valid.
                MessageDialogManager.ShowError(result.ValidationErrorMessage);
                return;
            }


            // A selected group equal to the "no group" placeholder is passed along unchanged; only
            // ICylinderActions decides how it is handled.
            ServiceLocator.Current.GetService<ICylinderActions>().CreateCylinder(Cylinder, this.SelectedCylinderGroup);
            // Reset before closing, so a reused instance does not start with errors shown.
            _validateForced = false;
            ViewManager.CloseView(ViewID);
        }


        #region Helper Methods

        /// <summary>
        /// Initalisiert die Auswahllisten der View
        /// </summary>
        private void InitializeLists()
        {
            InitializeCylindeGroupList();
        }

        /// <summary>
        /// Setzt die gewünschten Komponenten am CylinderCard-View
        /// </summary>
        private void CreateCylinderCardViewComponents()
        {
            Cylinder = new Cylinder();
            _cylinderTypeList = new ObservableCollection<CylinderType>();
            _cylinderTypeList.Add(CylinderType.M_);
            _cylinderTypeList.Add(CylinderType.MM);
            // Fields are set directly, without the property setters, so no notification or
            // validation runs during construction. The single NotifyPropertiesChanged below covers
            // all of them.
            _cylinderType = _cylinderTypeList[0];
            // Lengths start at "0", not empty, and this value is part of the snapshot used for
            // change detection.
            _lenghtA = "0";
            _lenghtB = "0";
            SetDataToCylinder();
            NotifyPropertiesChanged();
            // Must run after SetDataToCylinder, so the snapshot holds the default values and
            // OnCloseView reports no change for an untouched form.
            IninitializeCurrentCylinder();
        }



        /// <summary>
        /// Initalisiert den Close-Button
        /// </summary>
        private void InitializeCloseButton()
        {
            CloseVisible = true;
        }

        /// <summary>
        /// Notifies the UI that the properties have been changed
        /// </summary>
        private void NotifyPropertiesChanged()
        {
            Changed(_NamePropName);
            Changed(_AltMarkingPropName);
            Changed(_MarkingPropName);
            Changed(_ColorPropName);
            Changed(_SecondNamePropName);
            Changed(_NotesPropName);
            Changed(_CylinderTypePropName);
            Changed(_LengthAPropName);
            Changed(_LengthBPropName);
            // LengthBVisible is notified here because its own setter does not do it.
            Changed(_LengthBVisiblePropName);
            Changed(_ArticleNumberPropName);

        }

        /// <summary>
        /// Setzt die Daten im <see cref="Cylinder"/> des neuen Zylinders
        /// </summary>
        private void SetDataToCylinder()
        {
            Cylinder.AltMarking = AltMarking;
            Cylinder.Marking = Marking;
            Cylinder.Name = Name;
            Cylinder.Color = Color;
            Cylinder.SecondName = SecondName;
            Cylinder.Notes = Notes;
            Cylinder.Type = CylinderType;
            Cylinder.LengthA = LengthA;
            Cylinder.LengthB = LengthB;
            Cylinder.ArticleNumber = ArticleNumber;
        }

        /// <summary>
        ///  Initalisiert die initiale Version des neuen <see cref="Cylinder"/> 
        ///  um beim Schließen Änderungen zu erkennen
        /// </summary>
        private void IninitializeCurrentCylinder()
        {
            // CloneEntity produces a separate copy, so later SetDataToCylinder calls on Cylinder
            // do not alter this baseline.
            _currentCylinder = Cylinder.CloneEntity();
        }

        /// <summary>
        /// Initalisiert die Liste der <see cref="CylinderGroup"/>
        /// </summary>
        private void InitializeCylindeGroupList()
        {
            _cylinderGroupList = new ObservableCollection<CylinderGroup>();
            // A placeholder group with only a localized name sits at index 0. OnCloseView relies
            // on that position.
            var noGroupElement = new CylinderGroup();
            noGroupElement.Name = LanguageManager[LanguageResources.NV];
            _cylinderGroupList.Add(noGroupElement);
            // Only groups of the currently selected system are offered.
            foreach (CylinderGroup cylinderGroup in ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupsBySystem(ProgramContext.Current.System.CurrentSystem.ID))
            {
                _cylinderGroupList.Add(cylinderGroup);
            }

            _selectedCylinderGroup = _cylinderGroupList[0];
        }

        #endregion

        #region IDataErrorIfo

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        /// <param name="columnName">Name of the Property</param>
        public string this[string columnName]
        {
            get
            {
                var result = Validate(columnName);
                if (!result.Validated)
                {
                    return result.ValidationErrorMessage;
                }

                return null;
            }
        }

        /// <summary>
        /// Validiert <see cref="Cylinder"/>
        /// </summary>
        /// <param name="columnName">Name des zu Validierenden Eigenschaft</param>
        /// <returns>Validierungsobjekt.</returns>
        public CustomValidationResult Validate(string columnName)
        {
            // Before the first save attempt every property reports valid, so a fresh form shows no
            // errors.
            if (!_validateForced)
            {
                return new CustomValidationResult();
            }
            
            // The indexer runs per property on each notification, so the entity is synced from the
            // fields before it is checked.
            SetDataToCylinder();
            if (_LengthBPropName.Equals(columnName))
            {
                // Length B is not checked for types where its field is hidden, so a stale value
                // there cannot block saving.
                if (!LengthBVisible)
                {
                    return new CustomValidationResult();
                }
            }

            return Cylinder.ValidateCylinder(columnName);
        }

        #endregion
    }
}
