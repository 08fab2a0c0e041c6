/*
 * Holds one controller's settings and status as an entity keyed by the base class's IDSystem and
 * ID. It stores a name, a marking, a network address and port, heartbeat and check times, and
 * certificate data. Most setters store a new value only when it differs and then call Changed with
 * the property name. CloneEntity, AssignEntity and Compare all walk the same set of properties in
 * the same order. Validate sends Name, Marking and IPAddress to a fresh ControllerValidator and
 * returns a default result for any other column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.DataModel.Base;
using Newtonsoft.Json;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// The identity fields IDSystem and ID come from the base class, and the copy and compare
    /// methods below include them alongside the properties declared here.
    /// </summary>
    public class Controller : SystemIndexedEntity<int>
    {
        public Controller()
        {

        }
        /// <summary>
        /// String fields start as empty rather than null, so a new instance compares equal to
        /// another new instance on these fields.
        /// </summary>
        private string _Name = "";
        public string Name
        {
            get { return _Name; }
            set
            {
                // The inequality guard means assigning the same value again does not call Changed.
                // For strings this is an ordinal value comparison.
                if (_Name != value)
                {
                    _Name = value;
                    Changed(nameof(Name));
                }
            }
        }
        private string _Marking = "";
        public string Marking
        {
            get { return _Marking; }
            set
            {
                if (_Marking != value)
                {
                    _Marking = value;
                    Changed(nameof(Marking));
                }
            }
        }
        private string _IPAddress = "";
        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                if (_IPAddress != value)
                {
                    _IPAddress = value;
                    Changed(nameof(IPAddress));
                }
            }
        }
        /// <summary>
        /// Port is kept as text and is not checked by Validate, so any string, including an empty
        /// one, is accepted here.
        /// </summary>
        private string _Port = "";
        public string Port
        {
            get { return _Port; }
            set
            {
                if (_Port != value)
                {
                    _Port = value;
                    Changed(nameof(Port));
                }
            }
        }
        /// <summary>
        /// The nullable date starts at DateTime.MinValue, not null. A fresh instance therefore has
        /// HasValue true, and a null assigned later compares unequal to that default.
        /// </summary>
        private DateTime? _LastHeartbeat = DateTime.MinValue;
        public DateTime? LastHeartbeat
        {
            get { return _LastHeartbeat; }
            set
            {
                if (_LastHeartbeat != value)
                {
                    _LastHeartbeat = value;
                    Changed(nameof(LastHeartbeat));
                }
            }
        }
        private bool _UseCustomIP;
        public bool UseCustomIP
        {
            get { return _UseCustomIP; }
            set
            {
                if (_UseCustomIP != value)
                {
                    _UseCustomIP = value;
                    Changed(nameof(UseCustomIP));
                }
            }
        }
        private string _ServerGenericCertificateThumbprint = "";
        public string ServerGenericCertificateThumbprint
        {
            get { return _ServerGenericCertificateThumbprint; }
            set
            {
                if (_ServerGenericCertificateThumbprint != value)
                {
                    _ServerGenericCertificateThumbprint = value;
                    
                }
            }
        }
        private string _ServerCertificateThumbprint = "";
        public string ServerCertificateThumbprint
        {
            get { return _ServerCertificateThumbprint; }
            set
            {
                if (_ServerCertificateThumbprint != value)
                {
                    _ServerCertificateThumbprint = value;
                }
            }
        }
        private DateTime? _LastControllerCheck = DateTime.MinValue;
        public DateTime? LastControllerCheck
        {
            get { return _LastControllerCheck; }
            set
            {
                if (_LastControllerCheck != value)
                {
                    _LastControllerCheck = value;
                    Changed(nameof(LastControllerCheck));
                }
            }
        }
        /// <summary>
        /// The array field starts as null and holds whatever reference is assigned. Callers that
        /// change the array's contents change the data seen by this instance.
        /// </summary>
        private byte[] _CertificateCA;
        public byte[] CertificateCA
        {
            get { return _CertificateCA; }
            set
            {
                if (_CertificateCA != value)
                {
                    _CertificateCA = value;
                    
                }
            }
        }
        private DateTime? _ServerCertificateExpirationDate = DateTime.MinValue;
        public DateTime? ServerCertificateExpirationDate
        {
            get { return _ServerCertificateExpirationDate; }
            set
            {
                if (_ServerCertificateExpirationDate != value)
                {
                    _ServerCertificateExpirationDate = value;
                    
                }
            }
        }
        /// <summary>
        /// Builds a new instance through the setters in an object initializer. Each value that
        /// differs from the new instance's defaults triggers that setter's Changed call on the
        /// copy. The CertificateCA array reference is shared with the source, not duplicated.
        /// </summary>
        public Controller CloneEntity()
        {
            return new Controller
            {
                IDSystem = IDSystem,
                ID=ID,                
                Name = Name,
                Marking = Marking,
                IPAddress = IPAddress,
                Port = Port,
                LastHeartbeat = LastHeartbeat,
                UseCustomIP = UseCustomIP,
                ServerGenericCertificateThumbprint = ServerGenericCertificateThumbprint,
                ServerCertificateThumbprint = ServerCertificateThumbprint,
                LastControllerCheck = LastControllerCheck,
                CertificateCA = CertificateCA,
                ServerCertificateExpirationDate = ServerCertificateExpirationDate,
            };
        }
        /// <summary>
        /// Overwrites this instance from another one through the setters, so Changed fires only for
        /// properties whose values actually differ. Passing null throws a NullReferenceException on
        /// the first read.
        /// </summary>
        public void AssignEntity(Controller controller)
        {
            IDSystem = controller.IDSystem;
            ID = controller.ID;            
            Name = controller.Name;
            Marking = controller.Marking;
            IPAddress = controller.IPAddress;
            Port = controller.Port;
            LastHeartbeat = controller.LastHeartbeat;
            UseCustomIP = controller.UseCustomIP;
            ServerGenericCertificateThumbprint = controller.ServerGenericCertificateThumbprint;
            ServerCertificateThumbprint = controller.ServerCertificateThumbprint;
            LastControllerCheck = controller.LastControllerCheck;
            CertificateCA = controller.CertificateCA;
            ServerCertificateExpirationDate = controller.ServerCertificateExpirationDate;
        }
        /// <summary>
        /// Returns false at the first differing field and true only when all thirteen values match.
        /// Both arguments must be non-null.
        /// </summary>
        public static bool Compare(Controller controller1, Controller controller2)
        {
            if (controller1.IDSystem != controller2.IDSystem) return false;
            if (controller1.ID != controller2.ID) return false;            
            if (controller1.Name != controller2.Name) return false;
            if (controller1.Marking != controller2.Marking) return false;
            if (controller1.IPAddress != controller2.IPAddress) return false;
            if (controller1.Port != controller2.Port) return false;
            // The nullable dates compare on HasValue and then on value, so null versus
            // DateTime.MinValue counts as a difference.
            if (controller1.LastHeartbeat != controller2.LastHeartbeat) return false;
            if (controller1.UseCustomIP != controller2.UseCustomIP) return false;
            if (controller1.ServerGenericCertificateThumbprint != controller2.ServerGenericCertificateThumbprint) return false;
            if (controller1.ServerCertificateThumbprint != controller2.ServerCertificateThumbprint) return false;
            if (controller1.LastControllerCheck != controller2.LastControllerCheck) return false;
            // The != operator on arrays tests reference identity. A clone sharing the same array
            // compares equal, while two separate arrays with identical bytes compare unequal.
            if (controller1.CertificateCA != controller2.CertificateCA) return false;
            if (controller1.ServerCertificateExpirationDate != controller2.ServerCertificateExpirationDate) return false;
            return true;
        }
        /// <summary>
        /// Public entry point for validating a single column, forwarding to the protected override.
        /// </summary>
        public CustomValidationResult ValidateController(string columnName)
        {
            return Validate(columnName);
        }        
        /// <summary>
        /// Matches the column name exactly and case-sensitively. For example, "name" falls through
        /// to the default result.
        /// </summary>
        protected override CustomValidationResult Validate(string columnName)
        {
            if(columnName == "Name")
            {
                // A new ControllerValidator is created for each call, so no validator state
                // carries over between checks.
                return new ControllerValidator().ValidateName(Name);
            }
            if(columnName == "Marking")
            {
                return new ControllerValidator().ValidateMarking(Marking);
            }
            if(columnName == "IPAddress")
            {
                return new ControllerValidator().ValidateIPAddress(IPAddress);
            }
            // Every column other than the three names above, including Port and the certificate
            // fields, gets a default-constructed result.
            return new CustomValidationResult();
        }
    }
}
