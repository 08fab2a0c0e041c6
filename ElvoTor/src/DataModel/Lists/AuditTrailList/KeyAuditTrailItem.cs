/*
 * Holds one audit trail entry read from a key: its time, the CKey and electronic key involved, the
 * cylinder it was used on, the RemotePD involved, and the command and result bytes. Related
 * objects follow one pattern. An ID setter clears the cached object and calls Changed for the ID
 * and the object. A getter looks the object up by IDSystem and the ID on first read and keeps it.
 * Command and CommandResult store their bytes without calling Changed.
 */
using System;
using ElvoTor.DataModel.Base;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.Lists.AuditTrailList
{
    public class KeyAuditTrailItem : SystemIndexedEntity<int>
    {
        private int _IDCKey;
        private CKey _CKey;

        private int _IDElectronicKey;
        private ElectronicKey _ElectronicKey;

        private int _IDCylinder;
        private Cylinder _Cylinder;

        /// <summary>
        /// Starts at DateTime.MinValue because DateTime cannot be null.
        /// </summary>
        private DateTime _DateTime = DateTime.MinValue;
        private byte    _Command;
        private byte    _CommandResult;

        /// <summary>
        /// ID of the RemotePD tied to this entry; RemotePD is resolved from it and IDSystem.
        /// </summary>
        private int _IDRemotePD;
        private RemotePD _RemotePD;

        public KeyAuditTrailItem()
        {
        }

        public int IDCKey
        {
            get { return _IDCKey; }
            set
            {
                if (_IDCKey != value)
                {
                    _IDCKey = value;
                    // Clears the cached CKey so it cannot stay out of step with IDCKey; the next
                    // CKey read fetches the new one.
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
                // The lookup happens only while the cache is null, so a lookup that returns null
                // is repeated on every read.
                if (_CKey == null)
                {
                    _CKey = new CKeyLazyFinder().Get(IDSystem, IDCKey);
                }
                return _CKey;
            }
        }

        public int IDElectronicKey
        {
            get { return _IDElectronicKey; }
            set
            {
                if (_IDElectronicKey != value)
                {
                    _IDElectronicKey = value;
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
                if (_ElectronicKey == null)
                {
                    _ElectronicKey = new ElectronicKeyLazyFinder().Get(IDSystem, IDElectronicKey);
                }
                return _ElectronicKey;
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

        public int IDRemotePD
        {
            get { return _IDRemotePD; }
            set
            {
                if (_IDRemotePD != value)
                {
                    _IDRemotePD = value;
                    // Same reset as the other IDs: the RemotePD getter resolves the new ID through
                    // RemotePDLazyFinder on its next read.
                    _RemotePD = null;
                    Changed("IDRemotePD");
                    Changed("RemotePD");
                }
            }
        }

        public RemotePD RemotePD
        {
            get
            {
                if (_RemotePD == null)
                {
                    _RemotePD = new RemotePDLazyFinder().Get(IDSystem, IDRemotePD);
                }
                return _RemotePD;
            }
        }

        public DateTime DateTime
        {
            get { return _DateTime; }
            set
            {
                // Assigning the same time again does nothing, so Changed runs only for a real
                // change.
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
                // Only the field changes here; Changed is not called for Command or CommandResult.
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

    }
}
