/*
 * Holds one remote PD record: the system and record IDs from the base entity, name and marking,
 * CLIQ group and UID, firmware version, network settings, heartbeat and status, and a certificate
 * with its private key and expiry. Most setters return early on an equal value and otherwise call
 * Changed with the property name. CloneEntity, AssignEntity and Compare each walk the same field
 * list in the same order, so a new field is only copied and compared once it is added to all
 * three. Validate maps a column name to one RemotePDValidator check.
 */
using System;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.RemotePDs;

namespace ElvoTor.DataModel
{
    public class RemotePD : SystemIndexedEntity<int>
    {
        private string _IDExternal = string.Empty;
        private RemotePDType _Type;
        private string _Name = string.Empty;
        private string _Marking = string.Empty;
        private int _CLIQGroup;
        private int _CLIQUID;
        private SubModel.FirmwareVersion _FirmwareVersion = new SubModel.FirmwareVersion();
        private string _MACAddress = string.Empty;
        private string _Hostname = string.Empty;

        /// <summary>
        /// Starts as DateTime.MinValue rather than null. A record whose heartbeat was later set to
        /// null therefore differs from a new one under Compare, while two nulls compare equal.
        /// </summary>
        private DateTime? _LastHeartbeat = DateTime.MinValue;
        /// <summary>
        /// A new record reports Inactive until Status is assigned.
        /// </summary>
        private SubModel.RemotePDs.RemotePDStatus _Status = SubModel.RemotePDs.RemotePDStatus.Inactive;
        /// <summary>
        /// Starts at 1 rather than the int default of 0.
        /// </summary>
        private int _Version = 1;
        /// <summary>
        /// Both certificate arrays stay null until set.
        /// </summary>
        private byte[] _WallPDCertificate;
        private byte[] _WallPDCertificatePrivate;
        /// <summary>
        /// Defaults to DateTime.MinValue, like LastHeartbeat, so it is not null on a new record.
        /// </summary>
        private DateTime? _WallPDCertificateExpirationDate = DateTime.MinValue;
        private bool _UseStaticIP;
        private string _IPAddress = string.Empty;
        private string _SubnetMask = string.Empty;
        private string _Gateway = string.Empty;
        private string _DNS = string.Empty;

        public RemotePD()
        {
        }

        public string IDExternal
        {
            get
            {
                return _IDExternal;
            }
            // This setter writes the field with no equality check and no Changed call, so changing
            // IDExternal on its own raises no notification.
            set
            {
                _IDExternal = value;
            }
        }

        /// <summary>
        /// Der interne System Name der CLIQ WallPD
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                // Strings compare by value here, so assigning an equal string returns before
                // Changed is called.
                if (_Name == value) return;

                _Name = value;
                Changed("Name");
            }
        }

        /// <summary>
        /// Die eigene Beschriftung der CLIQ WallPD
        /// </summary>
        public string Marking
        {
            get { return _Marking; }
            set
            {
                if (_Marking == value) return;
                _Marking = value;
                Changed("Marking");
            }
        }

        /// <summary>
        /// Gibt an wie die Medienstation im System heißt PD200 oder UHF
        /// </summary>
        public RemotePDType Type
        {
            get { return _Type; }
            set
            {
                // Enum values compare by value; assigning the current type returns without calling
                // Changed.
                if (_Type == value) return;

                _Type = value;
                Changed("Type");
            }
        }

        /// <summary>
        /// Hier wird gespeichert welche PDPerson im System die dazugehörige CLIQGroup hat
        /// </summary>
        public int CLIQGroup
        {
            get { return _CLIQGroup; }
            set
            {
                if (_CLIQGroup == value) return;

                _CLIQGroup = value;
                Changed("CLIQGroup");
            }
        }

        /// <summary>
        /// Hier wird gespeichert welche PDPerson im System die dazugehörige CLIQUID hat
        /// </summary>
        public int CLIQUID
        {
            get { return _CLIQUID; }
            set
            {
                if (_CLIQUID == value) return;

                _CLIQUID = value;
                Changed("CLIQUID");
            }
        }

        /// <summary>
        /// Die aktuelle Software Version der CLIQ WallPD
        /// </summary>
        public SubModel.FirmwareVersion FirmwareVersion
        {
            get { return _FirmwareVersion; }
            set
            {
                // There is no equality check, so every assignment, even of the same reference,
                // calls Changed("FirmwareVersion"). AssignEntity does not use this setter.
                _FirmwareVersion = value;
                Changed("FirmwareVersion");
            }
        }

        public string MACAddress
        {
            get { return _MACAddress; }
            set
            {
                if (_MACAddress == value) return;

                _MACAddress = value;
                Changed("MACAddress");
            }
        }

        public string Hostname
        {
            get { return _Hostname; }
            set
            {
                if (_Hostname == value) return;

                _Hostname = value;
                Changed("Hostname");
            }
        }

        /// <summary>
        /// Das Datum des letzten Heartbeats
        /// </summary>
        public DateTime? LastHeartbeat
        {
            get { return _LastHeartbeat; }
            set
            {
                // This is a nullable comparison. For example, setting null while the field holds
                // DateTime.MinValue counts as a change and calls Changed, but setting null twice
                // does not.
                if (_LastHeartbeat == value) return;

                _LastHeartbeat = value;
                Changed("LastHeartbeat");
            }
        }

        /// <summary>
        /// Gibt an ob die PD in einer aktiven Verbindung sich befindet
        /// </summary>
        public SubModel.RemotePDs.RemotePDStatus Status
        {
            get { return _Status; }
            set
            {
                if (_Status == value) return;

                _Status = value;
                Changed("Status");
            }
        }

        /// <summary>
        /// Für die Zukunft -> RemotePD Versionen
        /// </summary>
        public int Version
        {
            get { return _Version; }
            set
            {
                if (_Version == value) return;

                _Version = value;
                Changed("Version");
            }
        }

        /// <summary>
        /// Das verschlüsselte Zertifikat der WallPD
        /// </summary>
        public byte[] WallPDCertificate
        {
            get { return _WallPDCertificate; }
            set
            {
                // == on byte[] compares references. A new array with identical bytes therefore
                // replaces the field. No Changed call follows in either case.
                if (_WallPDCertificate == value) return;

                _WallPDCertificate = value;
            }
        }

        /// <summary>
        /// Der verschlüsselte private Key des Zertifikats der WallPD
        /// </summary>
        public byte[] WallPDCertificatePrivate
        {
            get { return _WallPDCertificatePrivate; }
            set
            {
                // Same reference-only check as WallPDCertificate, with no Changed call.
                if (_WallPDCertificatePrivate == value) return;

                _WallPDCertificatePrivate = value;
            }
        }

        /// <summary>
        /// Das Verfallsdatum des Zertifikats
        /// </summary>
        public DateTime? WallPDCertificateExpirationDate
        {
            get { return _WallPDCertificateExpirationDate; }
            set
            {
                // Nullable comparison as with LastHeartbeat: null and DateTime.MinValue are
                // different values here.
                if (_WallPDCertificateExpirationDate == value) return;

                _WallPDCertificateExpirationDate = value;
                Changed("WallPDCertificateExpirationDate");
            }
        }

        public bool UseStaticIP
        {
            get { return _UseStaticIP; }
            set
            {
                if (_UseStaticIP == value) return;

                _UseStaticIP = value;
                Changed("UseStaticIP");
            }
        }

        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                if (_IPAddress == value) return;

                _IPAddress = value;
                Changed("IPAddress");
            }
        }

        public string SubnetMask
        {
            get { return _SubnetMask; }
            set
            {
                if (_SubnetMask == value) return;

                _SubnetMask = value;
                Changed("SubnetMask");
            }
        }

        public string Gateway
        {
            get { return _Gateway; }
            set
            {
                if (_Gateway == value) return;

                _Gateway = value;
                Changed("Gateway");
            }
        }

        public string DNS
        {
            get { return _DNS; }
            set
            {
                if (_DNS == value) return;

                _DNS = value;
                Changed("DNS");
            }
        }

        /// <summary>
        /// Erstellt eine Kopie des aktuellen WallPDEntity Objekts
        /// </summary>
        /// <returns>Die Kopie des WallPDEntity Objekts</returns>
        public RemotePD CloneEntity()
        {
            // FirmwareVersion goes through its own CloneEntity instead of copying this reference.
            // The two certificate arrays are copied by reference and are shared with the clone.
            return new RemotePD()
            {
                IDSystem = this.IDSystem,
                ID = this.ID,
                IDExternal = this.IDExternal,
                Name = this.Name,
                Marking = this.Marking,
                Type = this.Type,
                CLIQGroup = this.CLIQGroup,
                CLIQUID = this.CLIQUID,
                MACAddress = this.MACAddress,
                FirmwareVersion = this.FirmwareVersion.CloneEntity(),
                Hostname = this.Hostname,
                LastHeartbeat = this.LastHeartbeat,
                Status = this.Status,
                Version = this.Version,
                WallPDCertificate = this.WallPDCertificate,
                WallPDCertificatePrivate = this.WallPDCertificatePrivate,
                WallPDCertificateExpirationDate = this.WallPDCertificateExpirationDate,
                UseStaticIP = this.UseStaticIP,
                IPAddress = this.IPAddress,
                SubnetMask = this.SubnetMask,
                Gateway = this.Gateway,
                DNS = this.DNS
            };
        }

        /// <summary>
        /// Übertragt alle Eigenschaften eines WallPDEntity Objekts in dieses WallPDEntity Objekt
        /// </summary>
        /// <param name="remotePD">Das WallPDEntity Objekt von welchen alle Eigenschaften ausgelesen werden und in dieses WallPDEntity Objekt übertragen werden</param>
        public void AssignEntity(RemotePD remotePD)
        {
            // Assigns through the setters. Each property whose value differs calls Changed in the
            // order listed, and properties that are already equal stay silent.
            IDSystem = remotePD.IDSystem;
            ID = remotePD.ID;
            IDExternal = remotePD.IDExternal;
            Name = remotePD.Name;
            Marking = remotePD.Marking;
            Type = remotePD.Type;
            CLIQGroup = remotePD.CLIQGroup;
            CLIQUID = remotePD.CLIQUID;
            MACAddress = remotePD.MACAddress;
            // Copies into this record's existing FirmwareVersion object instead of replacing the
            // reference, so this record never takes over the source's version object.
            FirmwareVersion.AssignEntity(remotePD.FirmwareVersion);
            Hostname = remotePD.Hostname;
            LastHeartbeat = remotePD.LastHeartbeat;
            Status = remotePD.Status;
            Version = remotePD.Version;
            // The source's arrays themselves are stored, so both records then share the same
            // certificate and key arrays.
            WallPDCertificate = remotePD.WallPDCertificate;
            WallPDCertificatePrivate = remotePD.WallPDCertificatePrivate;
            WallPDCertificateExpirationDate = remotePD.WallPDCertificateExpirationDate;
            UseStaticIP = remotePD.UseStaticIP;
            IPAddress = remotePD.IPAddress;
            SubnetMask = remotePD.SubnetMask;
            Gateway = remotePD.Gateway;
            DNS = remotePD.DNS;
        }

        /// <summary>
        /// Vergleicht ob zwei WallPDEntity Objekte identisch sind
        /// </summary>
        /// <param name="remotePD1">Das zuerst WallPDEntity Objekt welches mit dem anderen WallPDEntity Objekt verglichen werden soll</param>
        /// <param name="remotePD2">Das zweite WallPDEntity Objekt mit welchem das andere WallPDEntity Objekt verglichen werden soll</param>
        /// <returns>True wenn die WallPDEntity Objekte identisch sind, ansonsten false</returns>
        public static bool Compare(RemotePD remotePD1, RemotePD remotePD2)
        {
            // Fields are checked in the same order as in CloneEntity, and the first mismatch
            // returns false. Passing a null record throws a NullReferenceException on this first
            // property access.
            if (remotePD1.IDSystem != remotePD2.IDSystem)
            {
                return false;
            }

            if (remotePD1.ID != remotePD2.ID)
            {
                return false;
            }

            if (remotePD1.IDExternal != remotePD2.IDExternal)
            {
                return false;
            }

            if (remotePD1.Name != remotePD2.Name)
            {
                return false;
            }

            if (remotePD1.Marking != remotePD2.Marking)
            {
                return false;
            }

            if (remotePD1.Type != remotePD2.Type)
            {
                return false;
            }

            if (remotePD1.CLIQGroup != remotePD2.CLIQGroup)
            {
                return false;
            }

            if (remotePD1.CLIQUID != remotePD2.CLIQUID)
            {
                return false;
            }

            if (remotePD1.MACAddress != remotePD2.MACAddress)
            {
                return false;
            }

            // The version is compared through FirmwareVersion.Compare, not by reference, so a
            // cloned version object can still count as equal.
            if (!SubModel.FirmwareVersion.Compare(remotePD1.FirmwareVersion, remotePD2.FirmwareVersion))
            {
                return false;
            }

            if (remotePD1.Hostname != remotePD2.Hostname)
            {
                return false;
            }

            // This uses nullable equality: for example, null against DateTime.MinValue is unequal,
            // while null against null is equal.
            if (remotePD1.LastHeartbeat != remotePD2.LastHeartbeat)
            {
                return false;
            }

            if (remotePD1.Status != remotePD2.Status)
            {
                return false;
            }

            if (remotePD1.Version != remotePD2.Version)
            {
                return false;
            }

            // Certificates compare by array reference, not by content. A clone shares the arrays
            // and so matches, but two separately created arrays with the same bytes make Compare
            // return false.
            if (remotePD1.WallPDCertificate != remotePD2.WallPDCertificate)
            {
                return false;
            }

            if (remotePD1.WallPDCertificatePrivate != remotePD2.WallPDCertificatePrivate)
            {
                return false;
            }

            if (remotePD1.WallPDCertificateExpirationDate != remotePD2.WallPDCertificateExpirationDate)
            {
                return false;
            }

            if (remotePD1.UseStaticIP != remotePD2.UseStaticIP)
            {
                return false;
            }

            if (remotePD1.IPAddress != remotePD2.IPAddress)
            {
                return false;
            }

            if (remotePD1.SubnetMask != remotePD2.SubnetMask)
            {
                return false;
            }

            if (remotePD1.Gateway != remotePD2.Gateway)
            {
                return false;
            }

            if (remotePD1.DNS != remotePD2.DNS)
            {
                return false;
            }

            // Reached only when every listed field matched.
            return true;
        }

        /// <summary>
        /// Validiert RemotePD
        /// </summary>
        /// <param name="columnName">Spalte welche geprüft werden soll</param>
        /// <returns>Null wenn RemotePD gültig ist, ansonsten wird der Eintrag zurückgegeben welcher nicht valide ist</returns>
        public CustomValidationResult ValidateRemotePD(string columnName) => Validate(columnName);

        /// <summary>
        /// A new RemotePDValidator is created for each call. Column names match exactly and are
        /// case-sensitive, so "name" falls through to the default.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            switch (columnName)
            {
                case "Name": return new RemotePDValidator().ValidateName(Name);
                case "Marking": return new RemotePDValidator().ValidateMarking(Marking);
                case "MACAddress": return new RemotePDValidator().ValidateMACAddress(MACAddress);
                case "IPAddress": return new RemotePDValidator().ValidateIPAddress(IPAddress);
                // Every other column, including Type, Hostname and the network fields other than
                // IPAddress, gets an empty CustomValidationResult.
                default: return new CustomValidationResult();
            }
        }
    }
}
