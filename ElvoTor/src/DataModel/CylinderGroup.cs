using System;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// A lock group entry belonging to one system. Every stored property is listed in CloneEntity,
    /// AssignEntity and Compare. A new property must be added to all three, or copies and
    /// comparisons will ignore it.
    /// </summary>
    public class CylinderGroup : SystemIndexedEntity<int>
    {
        public CylinderGroup()
        {
        }

        private int _Position;

        /// <summary>
        /// New groups start with an empty external ID. Clone, assign and compare treat it like
        /// any other field.
        /// </summary>
        private string _IDExternal = string.Empty;

        public string IDExternal
        {
            get { return _IDExternal; }
            set
            {
                // Equal values return early, so Changed is raised only on a real change. Strings
                // are compared by content. The other setters follow the same pattern.
                if (_IDExternal == value) return;
                _IDExternal = value;
                Changed("IDExternal");
            }
        }

        private string _Name = string.Empty;

        /// <summary>
        /// Der Name der Schließung
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name == value) return;
                _Name = value;
                Changed("Name");
            }
        }

        private int _CylinderQty;

        /// <summary>
        /// Aktuelle Anzahl an Cliq Medien in der Schliessung.
        /// </summary>
        public int CylinderQty
        {
            get { return _CylinderQty; }
            set
            {
                if (_CylinderQty == value) return;
                _CylinderQty = value;
                Changed("CylinderQty");
            }
        }

        /// <summary>
        /// Die interne Position des Gruppeneintrags
        /// </summary>
        public int Position
        {
            get { return _Position; }
            set
            {
                if (_Position == value) return;
                _Position = value;
                Changed("Position");
            }
        }

        private string _Notes = string.Empty;

        /// <summary>
        /// Anmerkung der Schliessung
        /// </summary>
        public string Notes
        {
            get { return _Notes; }
            set
            {
                if (_Notes == value) return;
                _Notes = value;
                Changed("Notes");
            }
        }

        private int _AccessesIndex;

        /// <summary>
        /// Zahlen Wert, wie oft alle Zugangberechtigungen in einer Schliessung geprüft wurden. 
        /// </summary>
        public int AccessesIndex
        {
            get { return _AccessesIndex; }
            set
            {
                if (_AccessesIndex == value) return;
                _AccessesIndex = value;
                Changed("AccessesIndex");
            }
        }

        /// <summary>
        /// Erstellt eine Kopie des aktuellen SchliessEntity Objekts
        /// </summary>
        /// <returns>Die Kopie des SchliessEntity Objekts</returns>
        public CylinderGroup CloneEntity()
        {
            // The initializer goes through the setters, so the copy is built the same way as a
            // user edit. All members are ints or immutable strings, so the copy shares nothing
            // that could change through the original.
            return new CylinderGroup()
            {
                IDSystem = this.IDSystem,
                ID = this.ID,
                IDExternal = this.IDExternal,
                Name = this.Name,
                Position = this.Position,
                Notes = this.Notes,
                CylinderQty = this.CylinderQty,
                AccessesIndex = this.AccessesIndex
            };
        }

        /// <summary>
        /// Übertragt alle Eigenschaften eines SchliessEntity Objekts in dieses SchliessEntity Objekt
        /// </summary>
        /// <param name="cylinderGroup">Das SchliessEntity Objekt von welchen alle Eigenschaften ausgelesen werden und in dieses SchliessEntity Objekt übertragen werden</param>
        public void AssignEntity(CylinderGroup cylinderGroup)
        {
            // A null argument throws NullReferenceException. Every setter skips equal values, so
            // only properties that actually differ raise Changed.
            this.IDSystem = cylinderGroup.IDSystem;
            this.ID = cylinderGroup.ID;
            this.IDExternal = cylinderGroup.IDExternal;
            this.Name = cylinderGroup.Name;
            this.Position = cylinderGroup.Position;
            this.Notes = cylinderGroup.Notes;
            this.CylinderQty = cylinderGroup.CylinderQty;
            this.AccessesIndex = cylinderGroup.AccessesIndex;
        }

        /// <summary>
        /// Validiert SchliessEntity
        /// </summary>
        /// <param name="columnName">Spalte welche geprüft werden soll</param>
        /// <returns>Null wenn SystemEntity gültig ist, ansonsten wird der Eintrag zurückgegeben welcher nicht valide ist</returns>
        public CustomValidationResult ValidateCylinderGroup(string columnName) => Validate(columnName);

        /// <summary>
        /// Vergleicht ob zwei SchliessEntity Objekte identisch sind
        /// </summary>
        /// <param name="cylGroup1">Das SchliessEntity Objekt welches mit dem anderen SchliessEntity Objekt verglichen werden soll</param>
        /// <param name="cylGroup2">Das SchliessEntity Objekt mit welchem das andere SchliessEntity Objekt verglichen werden soll</param>
        /// <returns>True wenn die SchliessEntity Objekte identisch sind, ansonsten false</returns>
        public static bool Compare(CylinderGroup cylGroup1, CylinderGroup cylGroup2)
        {
            // Fields are checked in declaration order, and the first difference returns false. A
            // null argument throws instead of returning false. Strings are compared by content, so
            // null and empty count as different.
            if (cylGroup1.IDSystem != cylGroup2.IDSystem)
            {
                return false;
            }

            if (cylGroup1.ID != cylGroup2.ID)
            {
                return false;
            }

            if (cylGroup1.IDExternal != cylGroup2.IDExternal)
            {
                return false;
            }

            if (cylGroup1.Name != cylGroup2.Name)
            {
                return false;
            }

            if (cylGroup1.Position != cylGroup2.Position)
            {
                return false;
            }

            if (cylGroup1.Notes != cylGroup2.Notes)
            {
                return false;
            }

            if (cylGroup1.CylinderQty != cylGroup2.CylinderQty)
            {
                return false;
            }

            if (cylGroup1.AccessesIndex != cylGroup2.AccessesIndex)
            {
                return false;
            }

            return true;
        }

        protected override CustomValidationResult Validate(String columnName)
        {
            // Column names must match the property names exactly. Columns without a rule,
            // including IDExternal, Position and CylinderQty, yield an empty
            // CustomValidationResult. Each call creates a new CylinderGroupValidator.
            switch (columnName)
            {
                case "Name": return new CylinderGroupValidator().ValidateName(Name);
                case "Notes": return new CylinderGroupValidator().ValidateNotes(Notes);
                default: return new CustomValidationResult();
            }
        }
    }

}
