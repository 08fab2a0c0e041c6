/*
 * SystemData holds a system's number, project, customer contact details and configuration flags.
 * Each tracked setter raises Changed only when the new value differs from the stored one.
 * CloneEntity and AssignEntity copy those properties into a new or an existing instance, and
 * Compare checks two instances field by field. Validate sends the project and customer fields to
 * SystemValidator. HasSecureInfo asks the ICLIQAPI service once per instance and caches the
 * answer.
 */
using System;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.DataModel.Base;
using ElvoTor.DataModel.Validators;
using ElvoTor.DataModel.Validators.DataModel;
using ElvoTor.Types.Systems;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.DataModel;

/// <summary>
/// ID, Changed and GetPropertyName come from the IndexedEntity&lt;int&gt; base, and Validate
/// overrides its per-column hook.
/// </summary>
public class SystemData : IndexedEntity<int>
{
    /// <summary>
    /// These strings must equal the property names that reach Validate. A renamed property whose
    /// constant is not updated falls to the default case and goes unvalidated. CustomerName, Notes
    /// and SystemNumber have no constant, so they are never validated here.
    /// </summary>
    private const string FIELD_PROJECT = "Project";
    private const string FIELD_CUSTOMER_ADDRESS = "CustomerAddress";
    private const string FIELD_CUSTOMER_CITY = "CustomerCity";
    private const string FIELD_CUSTOMER_COUNTRY = "CustomerCountry";
    private const string FIELD_CUSTOMER_EMAIL = "CustomerEmail";
    private const string FIELD_CUSTOMER_PHONE = "CustomerPhone";
    private const string FIELD_CUSTOMER_ZIP_CODE = "CustomerZipCode";

    /// <summary>
    /// Backs EnableApproverCKey.
    /// </summary>
    private bool _enableApproverProgramKey;
    private SystemEncryptionMode _encryptionMode;
    /// <summary>
    /// Together with _secureInfoFailed, this caches the result of the HasSecureInfo lookup for the
    /// lifetime of the instance.
    /// </summary>
    private bool _hasSecureInfoChecked;
    /// <summary>
    /// String fields start as empty strings, so their getters return "" rather than null until
    /// something is assigned.
    /// </summary>
    private string _notes = "";
    private string _project = "";
    private bool _secureInfoFailed;
    private SystemType _type;
    private string _customerAddress = "";
    private string _customerCity = "";
    private string _customerCountry = "";
    private string _customerEmail = "";
    private string _customerName = "";
    private string _customerPhone = "";
    private string _customerZipCode = "";
    private long _version;
    private string _systemNumber = "";
    /// <summary>
    /// DST is on by default, so new instances, including clones before their initializer runs,
    /// start with DSTEnabled true.
    /// </summary>
    private bool _isDSTEnabled = true;
    private int _brandingCode;

    public string SystemNumber
    {
        get => _systemNumber;
        // The equality check suppresses redundant notifications. Assigning the same SystemNumber
        // twice raises Changed once. Every tracked property below follows this pattern.
        set
        {
            if (_systemNumber == value)
            {
                return;
            }

            _systemNumber = value;
            Changed(GetPropertyName(() => SystemNumber));
        }
    }

    public string Project
    {
        get => _project;
        set
        {
            if (_project == value)
            {
                return;
            }

            _project = value;
            Changed(GetPropertyName(() => Project));
        }
    }

    public long Version
    {
        get => _version;
        set
        {
            if (_version == value)
            {
                return;
            }

            _version = value;
            Changed(GetPropertyName(() => Version));
        }
    }

    public string Notes
    {
        get => _notes;
        set
        {
            if (_notes == value)
            {
                return;
            }

            _notes = value;
            Changed(GetPropertyName(() => Notes));
        }
    }

    public string CustomerName
    {
        get => _customerName;
        set
        {
            if (_customerName == value)
            {
                return;
            }

            _customerName = value;
            Changed(GetPropertyName(() => CustomerName));
        }
    }

    public string CustomerAddress
    {
        get => _customerAddress;
        set
        {
            if (_customerAddress == value)
            {
                return;
            }

            _customerAddress = value;
            Changed(GetPropertyName(() => CustomerAddress));
        }
    }

    public string CustomerCity
    {
        get => _customerCity;
        set
        {
            if (_customerCity == value)
            {
                return;
            }

            _customerCity = value;
            Changed(GetPropertyName(() => CustomerCity));
        }
    }

    public string CustomerZipCode
    {
        get => _customerZipCode;
        set
        {
            if (_customerZipCode == value)
            {
                return;
            }

            _customerZipCode = value;
            Changed(GetPropertyName(() => CustomerZipCode));
        }
    }

    public string CustomerCountry
    {
        get => _customerCountry;
        set
        {
            if (_customerCountry == value)
            {
                return;
            }

            _customerCountry = value;
            Changed(GetPropertyName(() => CustomerCountry));
        }
    }

    public string CustomerPhone
    {
        get => _customerPhone;
        set
        {
            if (_customerPhone == value)
            {
                return;
            }

            _customerPhone = value;
            Changed(GetPropertyName(() => CustomerPhone));
        }
    }

    public string CustomerEmail
    {
        get => _customerEmail;
        set
        {
            if (_customerEmail == value)
            {
                return;
            }

            _customerEmail = value;
            Changed(GetPropertyName(() => CustomerEmail));
        }
    }

    public SystemEncryptionMode EncryptionMode
    {
        get => _encryptionMode;
        set
        {
            if (_encryptionMode == value)
            {
                return;
            }

            _encryptionMode = value;
            Changed(GetPropertyName(() => EncryptionMode));
        }
    }

    public SystemType Type
    {
        get => _type;
        set
        {
            if (_type == value)
            {
                return;
            }

            _type = value;
            Changed(GetPropertyName(() => Type));
        }
    }

    /// <summary>
    /// Exposes _isDSTEnabled, which defaults to true.
    /// </summary>
    public bool DSTEnabled
    {
        get => _isDSTEnabled;
        set
        {
            if (_isDSTEnabled == value)
            {
                return;
            }

            _isDSTEnabled = value;
            Changed(GetPropertyName(() => DSTEnabled));
        }
    }

    public int BrandingCode
    {
        get => _brandingCode;
        set
        {
            if (_brandingCode == value)
            {
                return;
            }

            _brandingCode = value;
            Changed(GetPropertyName(() => BrandingCode));
        }
    }

    /// <summary>
    /// Exposes _enableApproverProgramKey under a different name.
    /// </summary>
    public bool EnableApproverCKey
    {
        get => _enableApproverProgramKey;
        set
        {
            if (_enableApproverProgramKey == value)
            {
                return;
            }

            _enableApproverProgramKey = value;
            Changed(GetPropertyName(() => EnableApproverCKey));
        }
    }

    /// <summary>
    ///     Whether the system programs replacement keys through LOTs.
    /// </summary>
    public bool UseLOTs { get; set; }

    /// <summary>
    ///     Indicates if the described system has secure software information or not.
    /// </summary>
    public bool HasSecureInfo
    {
        // Both flags are written only after the service call returns. If GetSoftwareInformation
        // throws, _hasSecureInfoChecked stays false and the next read tries again.
        get
        {
            // This value is slow to retrieve, so it is only checked once throughout the life of this instance of the object
            if (!_hasSecureInfoChecked)
            {
                // A null result from the software lookup counts as no secure info. The lookup uses
                // whatever ID holds at the first read. Nothing clears the cache, so a later change
                // to ID, for example through AssignEntity, keeps the earlier answer.
                _secureInfoFailed = ServiceLocator.Current.GetService<ICLIQAPI>().Software.GetSoftwareInformation(ID) == null;
                _hasSecureInfoChecked = true;
            }

            return !_secureInfoFailed;
        }
    }

    /// <summary>
    /// The object initializer goes through each setter, so the clone raises Changed for every value
    /// that differs from a fresh instance's defaults. UseLOTs is not copied and the secure-info
    /// cache is not shared, so the clone runs its own lookup on first read.
    /// </summary>
    public SystemData CloneEntity()
    {
        return new SystemData()
        {
            ID = ID,
            Type = Type,
            CustomerAddress = CustomerAddress,
            CustomerCity = CustomerCity,
            CustomerCountry = CustomerCountry,
            CustomerEmail = CustomerEmail,
            CustomerName = CustomerName,
            CustomerPhone = CustomerPhone,
            CustomerZipCode = CustomerZipCode,
            EncryptionMode = EncryptionMode,
            Notes = Notes,
            Project = Project,
            SystemNumber = SystemNumber,
            Version = Version,
            DSTEnabled = DSTEnabled,
            BrandingCode = BrandingCode,
            EnableApproverCKey = EnableApproverCKey
        };
    }

    /// <summary>
    /// Overwrites this instance in place. Only properties whose value actually differs raise
    /// Changed. UseLOTs is left as it was, and the cached HasSecureInfo answer is kept even if ID
    /// changes. A null argument throws on the first assignment.
    /// </summary>
    public void AssignEntity(SystemData system)
    {
        this.ID = system.ID;
        this.Type = system.Type;
        this.CustomerAddress = system.CustomerAddress;
        this.CustomerCity = system.CustomerCity;
        this.CustomerCountry = system.CustomerCountry;
        this.CustomerEmail = system.CustomerEmail;
        this.CustomerName = system.CustomerName;
        this.CustomerPhone = system.CustomerPhone;
        this.CustomerZipCode = system.CustomerZipCode;
        this.EncryptionMode = system.EncryptionMode;
        this.Notes = system.Notes;
        this.Project = system.Project;
        this.SystemNumber = system.SystemNumber;
        this.Version = system.Version;
        this.DSTEnabled = system.DSTEnabled;
        this.BrandingCode = system.BrandingCode;
        this.EnableApproverCKey = system.EnableApproverCKey;
    }

    /// <summary>
    /// Returns false at the first field that differs and true only if all checked fields match.
    /// DSTEnabled, BrandingCode, EnableApproverCKey and UseLOTs are not compared, so two systems
    /// that differ only in those compare equal. String fields use ordinal, case-sensitive ==, so
    /// "Main" and "main" differ. A null argument throws.
    /// </summary>
    public static bool Compare(SystemData system1, SystemData system2)
    {
        // ID is checked first, so records for different systems are rejected without reading any
        // other field.
        if (system1.ID != system2.ID)
        {
            return false;
        }

        if (system1.Type != system2.Type)
        {
            return false;
        }

        if (system1.CustomerAddress != system2.CustomerAddress)
        {
            return false;
        }

        if (system1.CustomerCity != system2.CustomerCity)
        {
            return false;
        }

        if (system1.CustomerCountry != system2.CustomerCountry)
        {
            return false;
        }

        if (system1.CustomerEmail != system2.CustomerEmail)
        {
            return false;
        }

        if (system1.CustomerName != system2.CustomerName)
        {
            return false;
        }

        if (system1.CustomerPhone != system2.CustomerPhone)
        {
            return false;
        }

        if (system1.CustomerZipCode != system2.CustomerZipCode)
        {
            return false;
        }

        if (system1.EncryptionMode != system2.EncryptionMode)
        {
            return false;
        }

        if (system1.Notes != system2.Notes)
        {
            return false;
        }

        if (system1.Project != system2.Project)
        {
            return false;
        }

        if (system1.SystemNumber != system2.SystemNumber)
        {
            return false;
        }

        if (system1.Version != system2.Version)
        {
            return false;
        }

        // Checked last, so the slow service lookup runs only when every cheaper field already
        // matches. Reading it may trigger the first lookup on either instance.
        if (system1.HasSecureInfo != system2.HasSecureInfo)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads the property's current value when called and creates a new SystemValidator for each
    /// request. The column name must match one of the FIELD_ constants exactly, including case.
    /// </summary>
    protected override CustomValidationResult Validate(string columnName)
    {
        switch (columnName)
        {
            case FIELD_PROJECT:
                return new SystemValidator().ValidateProject(this.Project);
            case FIELD_CUSTOMER_ADDRESS:
                return new SystemValidator().ValidateCustomerAddress(this.CustomerAddress);
            case FIELD_CUSTOMER_CITY:
                return new SystemValidator().ValidateCustomerCity(this.CustomerCity);
            case FIELD_CUSTOMER_ZIP_CODE:
                return new SystemValidator().ValidateCustomerZipCode(this.CustomerZipCode);
            case FIELD_CUSTOMER_COUNTRY:
                return new SystemValidator().ValidateCustomerCountry(this.CustomerCountry);
            case FIELD_CUSTOMER_PHONE:
                return new SystemValidator().ValidateCustomerPhone(this.CustomerPhone);
            case FIELD_CUSTOMER_EMAIL:
                return new SystemValidator().ValidateCustomerEmail(this.CustomerEmail);
            // Names without a matching constant get a default-constructed CustomValidationResult
            // and are not checked.
            default:
                return new CustomValidationResult();
        }
    }
}
