/*
 * Holds one row of a cylinder firmware upgrade session: which session and cylinder it belongs to,
 * which cylinder side, the command byte sent and its result byte, the active firmware and a
 * firmware version. Each setter stores the new value and calls Changed with the property name. The
 * cylinder itself is fetched lazily from IDSystem and IDCylinder, then cached until IDCylinder
 * changes.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils.LazyFinders;

namespace ElvoTor.DataModel.CylinderFirmwareUpgrade
{
    public class CylinderFirmwareUpgradeSessionItem : SystemIndexedEntity<int>
    {
        private int _IDSession;
        private int _IDCylinder;
        private Cylinder _Cylinder;

        private byte _Command;
        private byte _CommandResult;
        private CylinderFirmwareUpgradeActiveFirmware _ActiveFirmware;
        private CylinderSide _Side;
        private FirmwareVersion _FirmwareVersion = new FirmwareVersion();

        public CylinderFirmwareUpgradeSessionItem()
        {
        }

        public int IDSession
        {
            get { return _IDSession; }
            set
            {
                if (_IDSession != value)
                {
                    _IDSession = value;
                    Changed("IDSession");
                }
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
                    // Drops the cached Cylinder so the next read fetches the one matching the new
                    // ID; Changed is also called for Cylinder because its value depends on this
                    // ID.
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
                // Looks up the cylinder by IDSystem and IDCylinder on first read and reuses it
                // afterwards; if the lookup gives null, every later read looks it up again.
                if (_Cylinder == null)
                {
                    _Cylinder = new CylinderLazyFinder().Get(IDSystem, IDCylinder);
                }
                return _Cylinder;
            }
        }

        public CylinderSide Side
        {
            get { return _Side; }
            set
            {
                if (_Side != value)
                {
                    _Side = value;
                    Changed("Side");
                }
            }
        }

        public byte Command
        {
            get { return _Command; }
            set
            {
                if (_Command != value)
                {
                    _Command = value;
                    Changed("Command");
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
                    Changed("CommandResult");
                }
            }
        }

        public CylinderFirmwareUpgradeActiveFirmware ActiveFirmware
        {
            get { return _ActiveFirmware; }
            set
            {
                if (_ActiveFirmware != value)
                {
                    _ActiveFirmware = value;
                    Changed("ActiveFirmware");
                }
            }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return _FirmwareVersion; }
            set
            {
                // Unlike the other setters there is no equality check, so
                // Changed("FirmwareVersion") runs on every assignment, even when the same instance
                // is assigned again.
                _FirmwareVersion = value;
                Changed("FirmwareVersion");
            }
        }
    }
}
