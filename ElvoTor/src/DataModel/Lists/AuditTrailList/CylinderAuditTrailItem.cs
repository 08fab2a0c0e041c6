/*
 * Holds one audit trail entry read from a cylinder: when it happened, which cylinder, CKey,
 * electronic key and key holder were involved, the command and result bytes, and the cylinder
 * side. Each related object has an ID property and a lazily fetched object. Setting the ID clears
 * the cached object and calls Changed for both names, and the getter looks the object up by
 * IDSystem and that ID on first read. Command, CommandResult and CylinderSide store their values
 * without calling Changed.
 */
using System;
using ElvoTor.DataModel.Base;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.Lists.AuditTrailList
{
    public class CylinderAuditTrailItem : SystemIndexedEntity<int>
    {
        private int _IDCylinder;
        private Cylinder _Cylinder;

        private int _IDCKey;
        private CKey _CKey;

        private int _IDElectronicKey;
        private ElectronicKey _ElectronicKey;

        private int _IDKeyHolder;
        private Person _KeyHolder;

        private DateTime _DateTime = DateTime.MinValue;
        private byte    _Command;
        private byte    _CommandResult;
        /// <summary>
        /// Defaults to 1 for entries that never set CylinderSide.
        /// </summary>
        private byte _CylinderSide = 1; 
        public CylinderAuditTrailItem()
        {
        }

        public int IDElectronicKey
        {
            get { return _IDElectronicKey; }
            set
            {
                if (_IDElectronicKey != value)
                {
                    _IDElectronicKey = value;
                    // Clearing the cached key forces ElectronicKey to fetch the key for the new ID
                    // on its next read.
                    _ElectronicKey = null;
                    Changed("IDElectronicKey");
                    Changed("ElectronicKey");
                }
            }
        }

        public ElectronicKey ElectronicKey
        {
            get
            {
                // Fetched once by IDSystem and IDElectronicKey, then reused; a null result is not
                // cached, so each read retries the lookup.
                if (_ElectronicKey == null)
                {
                    _ElectronicKey = new ElectronicKeyLazyFinder().Get(IDSystem, IDElectronicKey);
                }
                return _ElectronicKey;
            }
        }

        public int IDCKey
        {
            get { return _IDCKey; }
            set
            {
                if (_IDCKey != value)
                {
                    _IDCKey = value;
                    _CKey = null;
                    Changed("IDCKey");
                    Changed("CKey");
                }
            }
        }

        public CKey CKey
        {
            get
            {
                if (_CKey == null)
                {
                    _CKey = new CKeyLazyFinder().Get(IDSystem, IDCKey);
                }
                return _CKey;
            }
        }

        public int IDCylinder
        {
            get { return _IDCylinder; }
            set
            {
                if (_IDCylinder != value)
                {
                    _IDCylinder = value;
                    _Cylinder = null;
                    Changed("IDCylinder");
                    Changed("Cylinder");
                }
            }
        }

        public Cylinder Cylinder
        {
            get
            {
                if (_Cylinder == null)
                {
                    _Cylinder = new CylinderLazyFinder().Get(IDSystem, IDCylinder);
                }
                return _Cylinder;
            }
        }

        public int IDKeyHolder
        {
            get { return _IDKeyHolder; }
            set
            {
                if (_IDKeyHolder != value)
                {
                    _IDKeyHolder = value;
                    // Resets the cached Person so KeyHolder reads the holder for the new ID, and
                    // calls Changed for both properties.
                    _KeyHolder = null;
                    Changed("IDKeyHolder");
                    Changed("KeyHolder");
                }
            }
        }

        public Person KeyHolder
        {
            get
            {
                if (_KeyHolder == null)
                {
                    _KeyHolder = new PersonLazyFinder().Get(IDSystem, IDKeyHolder);
                }
                return _KeyHolder;
            }
        }

        public DateTime DateTime
        {
            get { return _DateTime; }
            set
            {
                // The equality check skips Changed when the same timestamp is assigned again.
                if (_DateTime != value)
                {
                    _DateTime = value;
                    Changed("DateTime");
                }
            }
        }

        public byte Command
        {
            get { return _Command; }
            set
            {
                // Stores the byte without calling Changed, unlike the ID and DateTime setters, so
                // no change notification follows a new command.
                if (_Command != value)
                {
                    _Command = value;
                }
            }
        }

        public byte CommandResult
        {
            get { return _CommandResult; }
            set
            {
                if (_CommandResult != value)
                {
                    _CommandResult = value;
                }
            }
        }

        public byte CylinderSide
        {
            get { return _CylinderSide; }
            set
            {
                // Same as Command: only the field is updated and Changed is not called.
                if (_CylinderSide != value)
                {
                    _CylinderSide = value;
                }
            }
        }
    }
}
