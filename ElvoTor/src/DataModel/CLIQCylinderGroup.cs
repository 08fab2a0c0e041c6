/*
 * Holds one cylinder group record keyed within a system. Each setter stores a new value and then
 * calls the base Changed with the running accessor's method name. A setter given a value equal to
 * the current one returns first, so no notification follows. CloneEntity builds a separate copy.
 * AssignEntity pulls another instance's values into this one through the same setters, so only
 * fields that actually differ report a change.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.CylinderGroups;
using System.Reflection;

namespace ElvoTor.DataModel
{
    public class CLIQCylinderGroup : SystemIndexedEntity<int>
    {
        CLIQCylinderGroupDeviceType deviceType;

        bool futurePlanned;

        string idExternal = "2000000";

        string name = "";

        int gr;

        int accessesIndex;


        public string IDExternal
        {
            get => idExternal;
            set
            {
                if (idExternal == value) return;
                idExternal = value;
                // MethodInfo.GetCurrentMethod() is the property's set accessor here, so its Name
                // tells Changed which property moved; every other setter in this class uses the
                // same pattern.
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

        public CLIQCylinderGroupDeviceType DeviceType
        {
            get => deviceType;
            set
            {
                if (deviceType == value) return;
                deviceType = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        public bool FuturePlanned
        {
            get => futurePlanned;
            set
            {
                if (futurePlanned == value) return;
                futurePlanned = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        public int GR
        {
            get => gr;
            set
            {
                if (gr == value) return;
                gr = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        public int AccessesIndex
        {
            get => accessesIndex;
            set
            {
                if (accessesIndex == value) return;
                accessesIndex = value;
                Changed(MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The properties declared in this class are set through their setters, so the new instance
        /// reports a change for each copied value that differs from the field's starting value, for
        /// example a Name other than the empty string.
        /// </summary>
        public CLIQCylinderGroup CloneEntity()
        {
            return new CLIQCylinderGroup()
            {
                IDSystem = this.IDSystem,
                ID = this.ID,
                IDExternal = this.IDExternal,
                Name = this.Name,
                DeviceType = this.DeviceType,
                GR = this.GR,
                FuturePlanned = this.FuturePlanned,
            };
        }

        /// <summary>
        /// Copies IDSystem, ID, IDExternal, Name, DeviceType, GR and FuturePlanned in that order; a
        /// null argument throws NullReferenceException on its first read.
        /// </summary>
        public void AssignEntity(CLIQCylinderGroup cliqCylinderGroup)
        {
            this.IDSystem = cliqCylinderGroup.IDSystem;
            this.ID = cliqCylinderGroup.ID;
            this.IDExternal = cliqCylinderGroup.IDExternal;
            this.Name = cliqCylinderGroup.Name;
            this.DeviceType = cliqCylinderGroup.DeviceType;
            this.GR = cliqCylinderGroup.GR;
            this.FuturePlanned = cliqCylinderGroup.FuturePlanned;
        }
    }
}
