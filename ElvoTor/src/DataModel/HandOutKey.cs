using ElvoTor.DataModel.Base;
using ElvoTor.Types.HandOutIn;
using System;
using System.Reflection;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Key handed out to a person; setters raise Changed only when the value differs.
    /// </summary>
    public class HandOutKey : SystemIndexedEntity<int>
    {
        HandOutKeyType type;

        /// <summary>
        /// Strings start empty so bindings see no null unless one is assigned.
        /// </summary>
        string name = "";

        string marking = "";

        int id;



        public HandOutKeyType Type
        {
            get => type;
            set
            {
                if (type == value) return;
                type = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        public string Name
        {
            get => name;
            set
            {
                if (name == value) return;
                name = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        public string Marking
        {
            get => marking;
            set
            {
                if (marking == value) return;
                marking = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// This ID hides the one in the base; the setter writes the base member too, so code
        /// holding the object as the base type reads the same value.
        /// </summary>
        public int ID
        {
            get => id;
            set
            {
                if (id == value) return;
                id = value;
                base.ID = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }
    }
}
