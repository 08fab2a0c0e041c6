/*
 * Builds one in-memory XMLExport document for a single system and serializes it to XML.
 * GetXMLContent runs GenerateData, which fills the shared Data object section by section in a
 * fixed order, checking the ExportXML progress task between sections, and then hands Data to
 * XmlSerializer. Most Generate methods fetch their elements from ServiceLocator services filtered
 * by IDSystem and append XML records to Data's collections. Elements that are programmed and in
 * service go to the main sections, and planned or unprogrammed ones go to UnprogrammedElements.
 * Access lists and tags come from lockchart cells read through Accesses rows, and a set of small
 * predicates at the end decides which elements each section skips and how a cell counts as
 * authorised.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;

using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Context;
using ElvoTor.Types.CLIQ;
using ElvoTor.DataModel;
using ElvoTor.Types.Accesses;
using System.Collections.Generic;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Configuration;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Schedules;
using ElvoTor.Types.CKeys;
using ElvoTor.Types.Lockchart;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Utils.LazyFinders;
using System;
using ElvoTor.Actions.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Services.Interfaces;
using System.Linq;
using System.Text;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel.SubModel.Schedules;
using ElvoTor.Types.HandOutIn;
using ElvoTor.Utils.Hexadecimal;


namespace ElvoTor.FileFormats.XML.DataModel
{
    /// <summary>
    /// One instance serves one export. It holds the XMLExport being built and the system ID that
    /// every service lookup filters by. Each Generate method appends to collections inside Data and
    /// nothing clears them, so an instance should be used for a single export and from a single
    /// thread.
    /// </summary>
    public class XMLExportContext
    {
        /// <summary>
        /// The shared result object. The field initializer creates it and the constructor creates
        /// it again, so callers always start from an empty document. Every Generate method writes
        /// into this one instance.
        /// </summary>
        private XMLExport _data = new XMLExport();
        /// <summary>
        /// Cache for the lazily resolved progress service. It stays null until the property below
        /// first runs, so constructing a context does not need the service to be registered.
        /// </summary>
        private IProgressViewActions _progressViewActions;
        private int _idSystem = 0;

        /// <summary>
        /// Resolves IProgressViewActions from the ServiceLocator on first access and reuses it
        /// afterwards. Only GenerateData reads it, so the service must be registered before
        /// GetXMLContent is called, not before construction.
        /// </summary>
        private IProgressViewActions progressViewActions
        {
            get
            {
                if (_progressViewActions == null)
                {
                    _progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return _progressViewActions;
            }
        }

        /// <summary>
        /// The system ID given here filters every service call below. GenerateFileData and
        /// GenerateMKSInfo also read ProgramContext's current system, so values from both sources
        /// end up in the same document.
        /// </summary>
        public XMLExportContext(int idSystem)
        {
            _data = new XMLExport();            
            IDSystem = idSystem;
        }

        /// <summary>
        /// Exposed with a setter, so a caller can swap in another XMLExport before GetXMLContent
        /// runs. The Generate methods then append into that object instead of a fresh one.
        /// </summary>
        public XMLExport Data
        {
            get => _data;
            set => _data = value;
        }

        /// <summary>
        /// Changing this after construction changes which system the next GetXMLContent call reads
        /// from services. The ProgramContext values used for file data and MKS info are not
        /// affected by it.
        /// </summary>
        public int IDSystem
        {
            get => _idSystem;
            set => _idSystem = value;
        }

        /// <summary>
        /// Fills Data and writes it as XML into the stream the caller passes in, then returns that
        /// same stream. XmlSerializer leaves the stream position after the written document, so a
        /// caller that reads the result back must rewind first. Data is appended to rather than
        /// rebuilt, so a second call on the same instance would write every section's entries
        /// twice.
        /// </summary>
        public MemoryStream GetXMLContent(MemoryStream stream)
        {
            // Generation must finish before serializing, because the serializer only sees what is
            // already in Data. Nothing is written to the stream until GenerateData returns.
            GenerateData();
            // The serializer is built for the XMLExport type. Whatever XML attributes that type
            // carries decide the element names and their order in the output.
            XmlSerializer serializer = new XmlSerializer(typeof(XMLExport));
            serializer.Serialize(stream, Data);
            return stream;
        }

        /// <summary>
        /// Fills every section of Data in a fixed order. The order matters in at least one place:
        /// GenerateMKSInfo sets CylinderGroupsEnabled to false and GenerateCylinderGroups turns it
        /// on when groups exist, so swapping those two would always export false. Hand-outs and
        /// accesses only reference IDs, so they do not depend on the element sections having run
        /// first.
        /// </summary>
        private void GenerateData()
        {
            // Each check asks the progress view whether the ExportXML task should stop. It runs
            // only between sections, so a long section such as GenerateCylinders runs to its end
            // before the next check.
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateFileData();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateMKSInfo();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateKeyCuttings();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateEmployees();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateVisitors();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateKeyGroups();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateMechanicalKeys();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateCylinders();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateCylinderGroups();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateElectronicKeys();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateRemotePDs();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateKeyAccesses();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateCylinderAccesses();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            GenerateHandOuts();
            progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.ExportXML);
            // The unprogrammed sections come last. They re-read the same services and use the
            // inverse of the skip rules applied by the main sections.
            GenerateUnprogrammedElements();
        }

        /// <summary>
        /// Writes the header values. SchemaVersion is fixed at 10. ExportVersion copies the system
        /// version, except that 0 is written as 1: version 0 exports 1, and version 3 stays 3.
        /// </summary>
        private void GenerateFileData()
        {
            Data.SchemaVersion = 10;
            if (ProgramContext.Current.System.CurrentSystem.Version == 0)
            {
                Data.ExportVersion = 1;
            }
            else
            {
                Data.ExportVersion = ProgramContext.Current.System.CurrentSystem.Version;
            }
            // These two identification strings are fixed and do not depend on the system being
            // exported.
            Data.Source = "CLIQ Connect PC Software";
            Data.Generator = "CLIQ Connect PC Software Full";
            // Worked example: an AA code whose enum value is 5 and a system number of "X123" give
            // the MKSID "5|X123".
            Data.MKSID = GetMKSID();
        }

        /// <summary>
        /// Fills the MKS header from ProgramContext's current system and from configuration.
        /// RemoteEnabled is assigned twice: first from the system type and then from the security
        /// database bytes. Only the second value reaches the output.
        /// </summary>
        private void GenerateMKSInfo()
        {
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            SystemData system = ProgramContext.Current.System.CurrentSystem;

            // The system number is used as both the display name and the MKS name.
            Data.MKSInfo.DisplayName = system.SystemNumber;
            Data.MKSInfo.MKSName = system.SystemNumber;
            // Maps the configured AA code enum to the XML enum. Codes without a case in
            // ConvertAACode become UNSPECIFIED.
            Data.MKSInfo.AACompany = ConvertAACode(configurationService.Configuration.AACode.Value);
            // Starts as false on purpose. GenerateCylinderGroups, which runs later, sets it to
            // true as soon as it meets one cylinder group.
            Data.MKSInfo.CylinderGroupsEnabled = false;
            // This value is provisional. The assignment at the end of the method overwrites it
            // with the result of IsRemote.
            Data.MKSInfo.RemoteEnabled = system.Type == ElvoTor.Types.Systems.SystemType.Remote;
            Data.MKSInfo.AESEnabled = system.EncryptionMode == ElvoTor.Types.Systems.SystemEncryptionMode.AES;
            // Approval is required only when two things hold: the system enables an approver
            // C-key, and IUserActions actually returns one. The flag alone is not enough.
            bool auditTrailApprovalRequired = false;
            if (ProgramContext.Current.System.CurrentSystem.EnableApproverCKey)
            {
                if (ServiceLocator.Current.GetService<IUserActions>().GetApproverCKey() != null) 
                {
                    auditTrailApprovalRequired = true;
                }
            }
            Data.MKSInfo.AuditTrailApprovalRequired = auditTrailApprovalRequired;

            // The security info comes back as a hexadecimal string for IDSystem. It is stored
            // unchanged as SecurityDatabase and also decoded into bytes below.
            string cliqSecInfo = ServiceLocator.Current.GetService<ICLIQSecInfoTransceiver>().GetCLIQSecInfoBySystem(IDSystem);
            HexadecimalUtils hexadecimalUtils = new HexadecimalUtils();
            Data.MKSInfo.SecurityDatabase = cliqSecInfo;
            // The final RemoteEnabled comes from the decoded security bytes. IsRemote reads the
            // byte at index 1, so the hex string must decode to at least two bytes or the index
            // fails.
            Data.MKSInfo.RemoteEnabled = IsRemote(hexadecimalUtils.HexadecimalToByteArray(cliqSecInfo));
        }

        /// <summary>
        /// Exports one XMLKeyCutting per key line of the system, except key lines created manually.
        /// Cylinders, groups and keys later refer to these entries by the key line's IDExternal.
        /// </summary>
        private void GenerateKeyCuttings()
        {
            IKeyLinesService KeyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();

            // The list is fetched once and walked by index. The reference entries written later
            // use IDExternal, so the order here only affects element order in the XML.
            ObservableCollection<KeyLine> keyLines = KeyLinesService.GetKeyLinesBySystem(IDSystem);
            for (int i=0;i< keyLines.Count; i++)
            {           
                KeyLine kKeyLineItem = keyLines[i];
                // Manually created key lines are left out entirely.
                // GetAuthorisedKeyLines(Cylinder) applies the same filter, so a cylinder never
                // references a cutting that is absent here.
                if (kKeyLineItem.CreationMode != KeyCreationMode.Manually)
                {
                    XMLKeyCutting keyCutting = new XMLKeyCutting();

                    // The ID is the external ID as text. Every KeyCuttingReference and
                    // AuthorisedKeyCutting written elsewhere uses the same ToString of IDExternal,
                    // so they match.
                    keyCutting.ID = kKeyLineItem.IDExternal.ToString();
                    // Name falls back in order: Name, then Marking, then IDExternal. For example,
                    // a blank Name with Marking "K7" gives "K7", and both blank with IDExternal 15
                    // gives "15". Trim is only used for the test, so the stored value keeps its
                    // spaces.
                    if (kKeyLineItem.Name.Trim() != "")
                    {
                        keyCutting.Name = kKeyLineItem.Name;
                    }
                    else
                    {
                        if (kKeyLineItem.Marking.Trim() != "")
                        {
                            keyCutting.Name = kKeyLineItem.Marking;
                        }
                        else
                        {
                            keyCutting.Name = kKeyLineItem.IDExternal.ToString();
                        }
                    }
                    // Marking is copied as it is, even when blank. Unlike the Name, it has no
                    // fallback.
                    keyCutting.Marking = kKeyLineItem.Marking;

                    // Cuttings are added in service order, and each one appears only once per key
                    // line.
                    Data.KeyCuttings.Add(keyCutting);
                }
            }
        }

        /// <summary>
        /// Exports every employee of the system as an XMLEmployee. The ID is the person's internal
        /// ID, not an external one, and the hand-out sections refer to key holders through that
        /// same value (IDPerson). Text fields are Trim-tested before use, so the Person properties
        /// read here must not be null.
        /// </summary>
        private void GenerateEmployees()
        {
            IEmployeesService employeesService = ServiceLocator.Current.GetService<IEmployeesService>();

            // There is no skip rule for employees. Every person returned by the service is
            // exported.
            ObservableCollection<ElvoTor.DataModel.Person> persons = employeesService.GetEmployeesBySystem(IDSystem);
            for (int i=0;i<persons.Count;i++)
            {
                ElvoTor.DataModel.Person kLocalPerson = persons[i];

                XMLEmployee employeeData = new XMLEmployee();

                // This is the internal ID as text. XMLHandOutKeyHolder.Ref is also built from
                // IDPerson.ToString(), which ties hand-outs to this record.
                employeeData.ID = kLocalPerson.ID.ToString();
                employeeData.Identifier = kLocalPerson.Number;
                employeeData.Title = kLocalPerson.Title;
                
                // Both name parts are required in the output. A non-blank name is cut to its first
                // 49 characters by SafeFirstSubString, and a blank one becomes the literal
                // "Missing", so neither field is ever left empty.
                if (kLocalPerson.FirstName.Trim() != "")
                {
                    employeeData.FirstName = SafeFirstSubString(kLocalPerson.FirstName, 49);
                }
                else
                {
                    // The placeholder is used for names made only of whitespace as well as for
                    // empty ones.
                    employeeData.FirstName = "Missing";
                }

                if (kLocalPerson.LastName.Trim() != "")
                {
                    employeeData.Surname = SafeFirstSubString(kLocalPerson.LastName, 49);
                }
                else
                {
                    employeeData.Surname = "Missing";
                }

                // SaftyEmail returns either the original address or an empty string. A rejected
                // address is exported as empty rather than being left out.
                employeeData.Email = SaftyEmail(kLocalPerson.Email);

                // The optional contact and address fields below are set only when they contain
                // non-whitespace, and they are otherwise left at XMLEmployee's default. The stored
                // value is not trimmed, so " Sales " keeps its spaces.
                if (kLocalPerson.Phone.Trim() != "")
                {
                    employeeData.Phone = kLocalPerson.Phone;
                }

                if (kLocalPerson.Organization.Trim() != "")
                {
                    employeeData.Company = kLocalPerson.Organization;
                }

                if (kLocalPerson.Department.Trim() != "")
                {
                    employeeData.Department = kLocalPerson.Department;
                }

                if (kLocalPerson.WorkPlace.Trim() != "")
                {
                    employeeData.Location = kLocalPerson.WorkPlace;
                }

                if (kLocalPerson.AddressStreet.Trim() != "")
                {
                    employeeData.Street = kLocalPerson.AddressStreet;
                }

                if (kLocalPerson.AddressZipCode.Trim() != "")
                {
                    employeeData.ZipCode = kLocalPerson.AddressZipCode;
                }

                if (kLocalPerson.AddressCity.Trim() != "")
                {
                    employeeData.City = kLocalPerson.AddressCity;
                }

                if (kLocalPerson.AddressState.Trim() != "")
                {
                    employeeData.State = kLocalPerson.AddressState;
                }

                if (kLocalPerson.AddressCountry.Trim() != "")
                {
                    employeeData.Country = kLocalPerson.AddressCountry;
                }

                // Notes are limited to the first 100 characters. A note of 150 characters is
                // exported as its first 100.
                if (kLocalPerson.Notes.Trim() != "")
                {
                    employeeData.Notes = SafeSubString(kLocalPerson.Notes, 100);
                }

                // Every employee is appended, including one whose name fields were replaced by
                // "Missing".
                Data.Employees.Add(employeeData);
            }
        }

        /// <summary>
        /// Mirrors GenerateEmployees field for field, but writes XMLVisitor records into
        /// Data.Visitors. The two methods must be changed together to keep employee and visitor
        /// output consistent.
        /// </summary>
        private void GenerateVisitors()
        {
            IVisitorsService visitorsService = ServiceLocator.Current.GetService<IVisitorsService>();

            ObservableCollection<ElvoTor.DataModel.Person> persons = visitorsService.GetVisitorsBySystem(IDSystem);
            for (int i = 0; i < persons.Count; i++)
            {
                ElvoTor.DataModel.Person kLocalPerson = persons[i];

                XMLVisitor visitorData = new XMLVisitor();

                // Visitors share the Person ID space with employees. The hand-out sections tell
                // the two apart through HandOut.PersonType in GetKeyHolderType, not through the
                // ID.
                visitorData.ID = kLocalPerson.ID.ToString();
                visitorData.Identifier = kLocalPerson.Number;
                visitorData.Title = kLocalPerson.Title;

                // The same 49-character limit and "Missing" placeholder as for employees apply to
                // both visitor name parts.
                if (kLocalPerson.FirstName.Trim() != "")
                {
                    visitorData.FirstName = SafeFirstSubString(kLocalPerson.FirstName, 49);
                }
                else
                {
                    visitorData.FirstName = "Missing";
                }

                if (kLocalPerson.LastName.Trim() != "")
                {
                    visitorData.Surname = SafeFirstSubString(kLocalPerson.LastName, 49);
                }
                else
                {
                    visitorData.Surname = "Missing";
                }

                // The same email filter as for employees applies: an address that fails any check
                // in SaftyEmail is exported as an empty string.
                visitorData.Email = SaftyEmail(kLocalPerson.Email);

                if (kLocalPerson.Phone.Trim() != "")
                {
                    visitorData.Phone = kLocalPerson.Phone;
                }

                if (kLocalPerson.Organization.Trim() != "")
                {
                    visitorData.Company = kLocalPerson.Organization;
                }

                if (kLocalPerson.Department.Trim() != "")
                {
                    visitorData.Department = kLocalPerson.Department;
                }

                if (kLocalPerson.WorkPlace.Trim() != "")
                {
                    visitorData.Location = kLocalPerson.WorkPlace;
                }

                if (kLocalPerson.AddressStreet.Trim() != "")
                {
                    visitorData.Street = kLocalPerson.AddressStreet;
                }

                if (kLocalPerson.AddressZipCode.Trim() != "")
                {
                    visitorData.ZipCode = kLocalPerson.AddressZipCode;
                }

                if (kLocalPerson.AddressCity.Trim() != "")
                {
                    visitorData.City = kLocalPerson.AddressCity;
                }

                if (kLocalPerson.AddressState.Trim() != "")
                {
                    visitorData.State = kLocalPerson.AddressState;
                }

                if (kLocalPerson.AddressCountry.Trim() != "")
                {
                    visitorData.Country = kLocalPerson.AddressCountry;
                }

                if (kLocalPerson.Notes.Trim() != "")
                {
                    visitorData.Notes = SafeSubString(kLocalPerson.Notes, 100);
                }

                Data.Visitors.Add(visitorData);
            }
        }

        /// <summary>
        /// Writes two fixed header key groups followed by one record per real key group. The
        /// headers carry a BrokenSID flag taken from the C-keys: the first flag comes from a Master
        /// key and the second from a functional Normal key.
        /// </summary>
        private void GenerateKeyGroups()
        {

            ICKeysService cKeysService = ServiceLocator.Current.GetService<ICKeysService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IKeyLinesService keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();
            bool brokenSIDOldMasterKey = false;
            bool brokenSIDCLoseKey = false;

            // The C-key list is only used here to read the two GroupSIDWrong flags for the header
            // groups.
            ObservableCollection<CKey> cKeys = cKeysService.GetCKeysBySystem(IDSystem);
            //Get da groups sID data
            int totalCKeys = cKeys.Count;
            // cKeyCounter counts matches of either kind. The scan therefore stops at the second
            // match, and each match overwrites the flag for its own kind.
            int cKeyCounter = 0;
            for (int cKeyIndex = 0; cKeyIndex < totalCKeys; cKeyIndex++)
            {
                CKey cKey = cKeys[cKeyIndex];
                // A Master-type key supplies the flag for the "LEVEL 3 MASTER" header group.
                if (cKey.Type == CKeyType.Master)
                {
                    brokenSIDOldMasterKey = cKey.GroupSIDWrong;
                    cKeyCounter++;
                }
                // A Normal key counts only when it is in Functional programming mode, and it
                // supplies the flag for the "LEVEL 3 CLOSE" header group.
                if (cKey.Type == CKeyType.Normal)
                {
                    if (cKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                    {
                        brokenSIDCLoseKey = cKey.GroupSIDWrong;
                        cKeyCounter++;
                    }
                }
                // The loop ends early once two matches are counted. Any later C-keys are not read.
                if (cKeyCounter == 2)
                {
                    break;
                }
            }

            // This header group has the fixed ID "0xffff00". Electronic C-keys reference it unless
            // their group is 1, and cylinder accesses list it as an authorised group. The same
            // literal appears in those places, so all of them must change together.
            XMLKeyGroup headerKeyGroupLevel3MasterData = new XMLKeyGroup();

            headerKeyGroupLevel3MasterData.ID = "0xffff00";
            headerKeyGroupLevel3MasterData.Name = "LEVEL 3 MASTER";
            headerKeyGroupLevel3MasterData.DeviceType = XMLKeyDeviceType.LEVEL3CK;
            // 0xffff is 65535. The unprogrammed sections also use 65535 for GR and UID values.
            headerKeyGroupLevel3MasterData.GR = 0xffff;
            headerKeyGroupLevel3MasterData.BrokenSID = brokenSIDOldMasterKey;
            Data.KeyGroups.Add(headerKeyGroupLevel3MasterData);

            // This header group has the fixed ID "0xffff01" and GR 1. C-keys whose CLIQGroup is 1
            // point to this group instead of "0xffff00".
            XMLKeyGroup headerKeyGroupLevel3CLoseData = new XMLKeyGroup();

            headerKeyGroupLevel3CLoseData.ID = "0xffff01";
            headerKeyGroupLevel3CLoseData.Name = "LEVEL 3 CLOSE";
            headerKeyGroupLevel3CLoseData.DeviceType = XMLKeyDeviceType.LEVEL3CK;
            // This GR is the literal 1, matching the CLIQGroup == 1 test used for C-keys.
            headerKeyGroupLevel3CLoseData.GR = 1;
            headerKeyGroupLevel3CLoseData.BrokenSID = brokenSIDCLoseKey;
            Data.KeyGroups.Add(headerKeyGroupLevel3CLoseData);

            // The real key groups follow the two headers. Groups rejected by IsKeyGroupSkipped are
            // exported later by GenerateUnprogrammedKeyGroups, so each group lands in exactly one
            // of the two sections.
            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsBySystem(IDSystem);

            for (int kgi = 0; kgi < keyGroups.Count; kgi++)
            {
                KeyGroup keyGroup = keyGroups[kgi];
                // A group is skipped when its CLIQGroup is zero or negative, or when its Status is
                // anything other than None.
                if (!IsKeyGroupSkipped(keyGroup))
                {
                    XMLKeyGroup keyGroupData = new XMLKeyGroup();

                    // The group's key line is used without a null check, both for the fallback
                    // name and for KeyCuttingReference, so every exported group must point to an
                    // existing key line.
                    KeyLine keyLine = keyLinesService.GetKeyLineByID(IDSystem, keyGroup.IDKeyLine);

                    keyGroupData.ID = keyGroup.IDExternal.ToString();
                    if (keyGroup.Name.Trim() != "")
                    {
                        keyGroupData.Name = keyGroup.Name;
                    }
                    else
                    {
                        keyGroupData.Name = keyLine.IDExternal.ToString() + "|" + keyGroup.CLIQGroup.ToString();
                    }

                    // The device type defaults to NK. Only the DynamicKey F-code turns it into TK.
                    // The NormalKey test repeats the default, and any other F-code also stays NK.
                    keyGroupData.DeviceType = XMLKeyDeviceType.NK;
                    if (keyGroup.CLIQFCode == CLIQAPIFCode.DynamicKey)
                    {
                        keyGroupData.DeviceType = XMLKeyDeviceType.TK;
                    }
                    if (keyGroup.CLIQFCode == CLIQAPIFCode.NormalKey)
                    {
                        keyGroupData.DeviceType = XMLKeyDeviceType.NK;
                    }
                    // Unlike the header groups and the unprogrammed section, a real group keeps
                    // its own CLIQGroup number as GR.
                    keyGroupData.GR = keyGroup.CLIQGroup;

                    keyGroupData.KeyCuttingReference.Ref = keyLine.IDExternal.ToString();
                    // Each group carries its own GroupSIDWrong flag, independent of the C-key scan
                    // above.
                    keyGroupData.BrokenSID = keyGroup.GroupSIDWrong;
                    Data.KeyGroups.Add(keyGroupData);
                }
            }

        }

        /// <summary>
        /// Exports mechanical keys that are neither manually created nor planned. Each one
        /// references its key cutting through the key line's IDExternal.
        /// </summary>
        private void GenerateMechanicalKeys()
        {
            IMechanicalKeysService mechanicalKeysService = ServiceLocator.Current.GetService<IMechanicalKeysService>();

            // Mechanical keys have no programming state, so IsKeySkipped(MechanicalKey) only looks
            // at creation mode and status.
            ObservableCollection<MechanicalKey> mechanicalKeys = mechanicalKeysService.GetMechanicalKeysBySystem(IDSystem);
            for (int i = 0; i < mechanicalKeys.Count; i++)
            {
                MechanicalKey kKey = mechanicalKeys[i];

                // Planned mechanical keys are not exported anywhere in this class. The
                // unprogrammed section covers only electronic elements.
                if (!IsKeySkipped(kKey))
                {
                    XMLMechanicalKey keyData = new XMLMechanicalKey();

                    keyData.ID = kKey.IDExternal.ToString();
                    // Name falls back in order: Name, then Marking, then IDExternal.
                    if (kKey.Name.Trim() != "")
                    {
                        keyData.Name = kKey.Name;
                    }
                    else
                    {
                        if (kKey.Marking.Trim() != "")
                        {
                            keyData.Name = kKey.Marking;
                        }
                        else
                        {
                            keyData.Name = kKey.IDExternal.ToString();
                        }
                    }

                    // Marking uses the reverse fallback order: Marking, then Name, then
                    // IDExternal. For example, Name "Office" with a blank Marking gives Marking
                    // "Office", and both blank give the external ID for both fields.
                    if (kKey.Marking.Trim() != "")
                    {
                        keyData.Marking = kKey.Marking;
                    }
                    else
                    {
                        if (kKey.Name.Trim() != "")
                        {
                            keyData.Marking = kKey.Name;
                        }
                        else
                        {
                            keyData.Marking = kKey.IDExternal.ToString();
                        }
                    }

                    // Only the Lost and Broken statuses map to flags. Other statuses, such as
                    // HandedOut, appear only in the hand-out section.
                    keyData.Lost = kKey.Status == KeyStatus.Lost;
                    keyData.Broken = kKey.Status == KeyStatus.Broken;

                    // AltMarking is written as SecondMarking only when it is not blank.
                    if (kKey.AltMarking.Trim() != "")
                    {
                        keyData.SecondMarking = kKey.AltMarking;
                    }
                    
                    // The key line is fetched per key and dereferenced without a null check, so
                    // each exported mechanical key needs an existing key line.
                    KeyLine keyLine = ServiceLocator.Current.GetService<IKeyLinesService>().GetKeyLineByID(IDSystem, kKey.IDKeyLine);
                    keyData.KeyCuttingReference.Ref = keyLine.IDExternal.ToString();

                    Data.MechanicalKeys.Add(keyData);
                }
            }
        }

        /// <summary>
        /// Exports every cylinder that passes IsCylinderSkipped, describing side A and side B
        /// separately. The branches read the type name as two positions, side A then side B: E
        /// gives an electronic plug, M a mechanical plug, and _ a keyless side. None is handled
        /// like M_. Electronic plugs take their group, UID, options, cylinder group, firmware and
        /// list sizes from the matching A or B fields of the cylinder.
        /// </summary>
        private void GenerateCylinders()
        {
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            ICLIQCylinderGroupsService cliqCylinderGroupsService = ServiceLocator.Current.GetService<ICLIQCylinderGroupsService>();

            // The full cylinder list is fetched again in each access section, and those sections
            // rely on IDExternal to match the records written here.
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(IDSystem);
            for (int i = 0; i < cylinders.Count; i++)
            {
                Cylinder cylinder = cylinders[i];

                // Manually created cylinders are never exported here. Electronic cylinders are
                // dropped when neither side is Functional, or when both groups or both UIDs are
                // zero.
                if (!IsCylinderSkipped(cylinder))
                {
                    XMLCylinder xmlCylinderData = new XMLCylinder();

                    // Name falls back in order: Name, then Marking, then IDExternal.
                    xmlCylinderData.ID = cylinder.IDExternal.ToString();
                    if (cylinder.Name.Trim() != "")
                    {
                        xmlCylinderData.Name = cylinder.Name;
                    }
                    else
                    {
                        if (cylinder.Marking.Trim() != "")
                        {
                            xmlCylinderData.Name = cylinder.Marking;
                        }
                        else
                        {
                            xmlCylinderData.Name = cylinder.IDExternal.ToString();
                        }
                    }

                    // Marking falls back straight to IDExternal, without trying Name, unlike
                    // mechanical keys.
                    if (cylinder.Marking.Trim() != "")
                    {
                        xmlCylinderData.Marking = cylinder.Marking;
                    }
                    else
                    {
                        xmlCylinderData.Marking = cylinder.IDExternal.ToString();
                    }

                    // ArticleNumber is exported as Model only when it is not blank.
                    if (cylinder.ArticleNumber.Trim() != "")
                    {
                        xmlCylinderData.Model = cylinder.ArticleNumber;
                    }

                    if (cylinder.SecondName.Trim() != "")
                    {
                        xmlCylinderData.SecondName = cylinder.SecondName;
                    }

                    if (cylinder.AltMarking.Trim() != "")
                    {
                        xmlCylinderData.SecondMarking = cylinder.AltMarking;
                    }

                    // Only Installed changes the inventory status. Broken and Planned cylinders
                    // still report InStock and are marked through the Broken and FuturePlanned
                    // flags instead.
                    xmlCylinderData.InventoryStatus = XMLInventoryStatus.InStock;
                    if (cylinder.Status == CylinderStatus.Installed)
                    {
                        xmlCylinderData.InventoryStatus = XMLInventoryStatus.Installed;
                    }

                    // Broken is set only to true. For other statuses the flag keeps XMLCylinder's
                    // default.
                    if (cylinder.Status == CylinderStatus.Broken)
                    {
                        xmlCylinderData.Broken = true;
                    } 

                    // Lists every non-manual key line with a non-empty lockchart cell in this
                    // cylinder's column. The result comes from a full scan of the system's
                    // Accesses rows, repeated for each cylinder.
                    List<KeyLine> authorisedKeyLines = GetAuthorisedKeyLines(cylinder);
                    for (int alKey = 0; alKey < authorisedKeyLines.Count; alKey++)
                    {
                        KeyLine localKeyLine = authorisedKeyLines[alKey];
                        XMLAuthorisedKeyCutting xmlAuthorisedKeyCutting = new XMLAuthorisedKeyCutting();
                        xmlAuthorisedKeyCutting.Ref = localKeyLine.IDExternal.ToString();
                        xmlCylinderData.AuthorisedKeyCuttings.Add(xmlAuthorisedKeyCutting);
                    }

                    // These are all types with a plug on side A. None is listed here, so a None
                    // cylinder gets a mechanical side A.
                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType.M_, ElvoTor.Types.Cylinders.CylinderType.MM, ElvoTor.Types.Cylinders.CylinderType.E_, ElvoTor.Types.Cylinders.CylinderType.EM, ElvoTor.Types.Cylinders.CylinderType.ME, ElvoTor.Types.Cylinders.CylinderType.EE, ElvoTor.Types.Cylinders.CylinderType.None))
                    {
                        if (cylinder.LengthA.Trim() != "")
                        {
                            xmlCylinderData.SideA.Length = cylinder.LengthA;
                        }

                        // Of the types with a side-A plug, the electronic ones are those whose
                        // first letter is E: E_, EM and EE.
                        if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType.E_, ElvoTor.Types.Cylinders.CylinderType.EM, ElvoTor.Types.Cylinders.CylinderType.EE))
                        {
                            xmlCylinderData.SideA.PlugType = XMLCylinderPlugType.Electronic;
                            
                            // The plug's device type is fixed to CONSTRUCTION_LOCK for every
                            // exported side, whatever the cylinder model.
                            xmlCylinderData.SideA.ElectronicPlug.DeviceType = XMLCylinderDeviceType.CONSTRUCTION_LOCK;
                            xmlCylinderData.SideA.ElectronicPlug.GR = cylinder.CLIQGroupA;
                            xmlCylinderData.SideA.ElectronicPlug.UID = cylinder.CLIQUIDA;
                            
                            // When the side has a firmware major version, the ASIC version follows
                            // from it: below 10 gives ASIC_1, 10 to 24 gives ASIC_2, and 25 or
                            // more gives GEN_3. For example, major 12 gives ASIC_2.
                            if (cylinder.FirmwareVersionA.Major != 0)
                            {
                                if (cylinder.FirmwareVersionA.Major < 10)
                                {
                                    xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_1;
                                }
                                else if (cylinder.FirmwareVersionA.Major < 25)
                                {
                                    xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_2;
                                }
                                else
                                {
                                    xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.GEN_3;
                                }
                            }
                            else
                            {
                                // Without firmware (major 0), the cylinder-wide ASICVersion is
                                // used: 2 gives ASIC_2, 1 gives ASIC_1, and any other value,
                                // including 0, gives GEN_3.
                                if (cylinder.ASICVersion == 2)
                                {
                                    xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_2;
                                }
                                else if (cylinder.ASICVersion == 1)
                                {
                                    xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_1;
                                }
                                else
                                {
                                    xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.GEN_3;
                                }
                            } 
                            
                            // GroupSIDWrong is a single flag on the cylinder, so both electronic
                            // sides get the same BrokenSID value.
                            xmlCylinderData.SideA.ElectronicPlug.BrokenSID = cylinder.GroupSIDWrong;
                            
                            xmlCylinderData.SideA.ElectronicPlug.ElectronicPlugConfiguration = new XMLElectronicPlugConfiguration();
                            // The option bytes are written as one uppercase hex string without
                            // separators; see GetCOptionsAsString.
                            xmlCylinderData.SideA.ElectronicPlug.ElectronicPlugConfiguration.COptions = GetCOptionsAsString(cylinder.COptionsA);

                            // A cylinder group ID of 0 means the side has no group. A non-zero ID
                            // must resolve, because the lookup result is dereferenced directly and
                            // its IDExternal becomes the reference.
                            if (cylinder.IDCLIQCylinderGroupSideA != 0)
                            {
                                xmlCylinderData.SideA.ElectronicPlug.CylinderGroupRef = new XMLCylinderGroupRef();
                                xmlCylinderData.SideA.ElectronicPlug.CylinderGroupRef.Ref = cliqCylinderGroupsService.GetCLIQCylinderGroupByID(cylinder.IDSystem, cylinder.IDCLIQCylinderGroupSideA).IDExternal;
                            }

                            // The firmware element is created only when a major version is known.
                            // A side with major 0 has no Firmware block, unlike the unprogrammed
                            // export, which always writes one.
                            if (cylinder.FirmwareVersionA.Major != 0)
                            {
                                xmlCylinderData.SideA.ElectronicPlug.Firmware = new XMLCylinderFirmwareInformation();
                                xmlCylinderData.SideA.ElectronicPlug.Firmware.Version.Major = cylinder.FirmwareVersionA.Major;
                                xmlCylinderData.SideA.ElectronicPlug.Firmware.Version.Minor = cylinder.FirmwareVersionA.Minor;
                                xmlCylinderData.SideA.ElectronicPlug.Firmware.Version.Stamp = cylinder.FirmwareVersionA.Stamp;
                            }

                            // The five list sizes are copied unchanged from ListSizesA.
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes = new XMLListSizes();
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.LOAKMaxSize = cylinder.ListSizesA.LOAKMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.LOUKMaxSize = cylinder.ListSizesA.LOUKMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.NATMaxSize = cylinder.ListSizesA.NATMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.FATMaxSize = cylinder.ListSizesA.FATMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.SysLogMaxSize = cylinder.ListSizesA.SysLogMaxSize;
                        }
                        else
                        {
                            // Types with M on side A (M_, MM, ME) and None get a mechanical plug
                            // on that side.
                            xmlCylinderData.SideA.PlugType = XMLCylinderPlugType.Mechanical;
                        }
                    }

                    // Types starting with _ have no plug on side A. Their length is still exported
                    // and the side is marked KeyLess.
                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType._M, ElvoTor.Types.Cylinders.CylinderType._E))
                    {
                        if (cylinder.LengthA.Trim() != "")
                        {
                            xmlCylinderData.SideA.Length = cylinder.LengthA;
                        }
                        xmlCylinderData.SideA.PlugType = XMLCylinderPlugType.KeyLess;
                    }

                    // Types ending with _ (M_, E_) and None have no plug on side B, which is
                    // marked KeyLess.
                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType.M_, ElvoTor.Types.Cylinders.CylinderType.E_, ElvoTor.Types.Cylinders.CylinderType.None))
                    {
                        if (cylinder.LengthB.Trim() != "")
                        {
                            xmlCylinderData.SideB.Length = cylinder.LengthB;
                        }
                        xmlCylinderData.SideB.PlugType = XMLCylinderPlugType.KeyLess;
                    }

                    // These are all types with a plug on side B. The block mirrors side A using
                    // the B fields, but still reads the shared cylinder-wide ASICVersion and
                    // GroupSIDWrong.
                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType._M, ElvoTor.Types.Cylinders.CylinderType._E, ElvoTor.Types.Cylinders.CylinderType.MM, ElvoTor.Types.Cylinders.CylinderType.EM, ElvoTor.Types.Cylinders.CylinderType.ME, ElvoTor.Types.Cylinders.CylinderType.EE))
                    {
                        if (cylinder.LengthB.Trim() != "")
                        {
                            xmlCylinderData.SideB.Length = cylinder.LengthB;
                        }

                        // Side B is electronic when the type's second letter is E: _E, ME and EE.
                        if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType._E, ElvoTor.Types.Cylinders.CylinderType.ME, ElvoTor.Types.Cylinders.CylinderType.EE))
                        {
                            xmlCylinderData.SideB.PlugType = XMLCylinderPlugType.Electronic;
                            
                            xmlCylinderData.SideB.ElectronicPlug.DeviceType = XMLCylinderDeviceType.CONSTRUCTION_LOCK;
                            // Side B uses its own group and UID, so one cylinder can carry two
                            // different electronic identities.
                            xmlCylinderData.SideB.ElectronicPlug.GR = cylinder.CLIQGroupB;
                            xmlCylinderData.SideB.ElectronicPlug.UID = cylinder.CLIQUIDB;

                            if (cylinder.FirmwareVersionB.Major != 0)
                            {
                                if (cylinder.FirmwareVersionB.Major < 10)
                                {
                                    xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_1;
                                }
                                else if (cylinder.FirmwareVersionB.Major < 25)
                                {
                                    xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_2;
                                }
                                else
                                {
                                    xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.GEN_3;
                                }
                            }
                            else
                            {
                                if (cylinder.ASICVersion == 2)
                                {
                                    xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_2;
                                }
                                else if (cylinder.ASICVersion == 1)
                                {
                                    xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_1;
                                }
                                else
                                {
                                    xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.GEN_3;
                                }
                            } 
                            
                            xmlCylinderData.SideB.ElectronicPlug.BrokenSID = cylinder.GroupSIDWrong;

                            xmlCylinderData.SideB.ElectronicPlug.ElectronicPlugConfiguration = new XMLElectronicPlugConfiguration();
                            xmlCylinderData.SideB.ElectronicPlug.ElectronicPlugConfiguration.COptions = GetCOptionsAsString(cylinder.COptionsB);

                            if (cylinder.IDCLIQCylinderGroupSideB != 0)
                            {
                                xmlCylinderData.SideB.ElectronicPlug.CylinderGroupRef = new XMLCylinderGroupRef();
                                xmlCylinderData.SideB.ElectronicPlug.CylinderGroupRef.Ref = cliqCylinderGroupsService.GetCLIQCylinderGroupByID(cylinder.IDSystem, cylinder.IDCLIQCylinderGroupSideB).IDExternal;
                            }

                            if (cylinder.FirmwareVersionB.Major != 0)
                            {
                                xmlCylinderData.SideB.ElectronicPlug.Firmware = new XMLCylinderFirmwareInformation();
                                xmlCylinderData.SideB.ElectronicPlug.Firmware.Version.Major = cylinder.FirmwareVersionB.Major;
                                xmlCylinderData.SideB.ElectronicPlug.Firmware.Version.Minor = cylinder.FirmwareVersionB.Minor;
                                xmlCylinderData.SideB.ElectronicPlug.Firmware.Version.Stamp = cylinder.FirmwareVersionB.Stamp;
                            }

                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes = new XMLListSizes();
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.LOAKMaxSize = cylinder.ListSizesB.LOAKMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.LOUKMaxSize = cylinder.ListSizesB.LOUKMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.NATMaxSize = cylinder.ListSizesB.NATMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.FATMaxSize = cylinder.ListSizesB.FATMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.SysLogMaxSize = cylinder.ListSizesB.SysLogMaxSize;
                        }
                        else
                        {
                            xmlCylinderData.SideB.PlugType = XMLCylinderPlugType.Mechanical;
                        }
                    }

                    // Planned cylinders that pass the skip rules are exported here with
                    // FuturePlanned, on top of their inventory status.
                    if (cylinder.Status == CylinderStatus.Planned)
                    {
                        xmlCylinderData.FuturePlanned = true;
                    }

                    // Each cylinder produces exactly one record, whatever the number of sides.
                    Data.Cylinders.Add(xmlCylinderData);
                }
            }
        }

        /// <summary>
        /// Exports every cylinder group of the system with the key cuttings it requires. Finding at
        /// least one group switches MKSInfo.CylinderGroupsEnabled on.
        /// </summary>
        private void GenerateCylinderGroups()
        {
            ICLIQCylinderGroupsTransceiver cLIQCylinderGroupsTransceiver = ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>();

            // The groups come from the transceiver, while GenerateCylinders resolves group
            // references through the groups service. The IDExternal values from both sources must
            // match for references to resolve.
            ObservableCollection<CLIQCylinderGroup> cliqCylinderGroups = cLIQCylinderGroupsTransceiver.GetCLIQCylinderGroupsBySystem(IDSystem);

            for (int i = 0; i < cliqCylinderGroups.Count; i++)
            {
                // This is set inside the loop, so it becomes true only when at least one group
                // exists. An empty list leaves the false value set by GenerateMKSInfo.
                Data.MKSInfo.CylinderGroupsEnabled = true;
                CLIQCylinderGroup cliqCylinderGroup = cliqCylinderGroups[i];

                XMLCylinderGroup cylinderGroupData = new XMLCylinderGroup();

                cylinderGroupData.ID = cliqCylinderGroup.IDExternal.ToString();

                // A blank group name is left unset. There is no fallback, unlike most other
                // element types here.
                if (cliqCylinderGroup.Name.Trim() != "")
                {
                    cylinderGroupData.Name = cliqCylinderGroup.Name;
                } 

                cylinderGroupData.FuturePlanned = cliqCylinderGroup.FuturePlanned;
                // The device type is cast numerically, so the two enums must keep matching numeric
                // values.
                cylinderGroupData.DeviceType = (XMLCylinderDeviceType)cliqCylinderGroup.DeviceType;
                cylinderGroupData.GR = cliqCylinderGroup.GR;

                // Unlike the cylinder overload, this lookup does not exclude manually created key
                // lines.
                List<KeyLine> authorisedKeyLines = GetAuthorisedKeyLines(cliqCylinderGroup);
                for (int alKey = 0; alKey < authorisedKeyLines.Count; alKey++)
                {
                    KeyLine localKeyLine = authorisedKeyLines[alKey];

                    XMLAuthorisedKeyCutting xmlAuthorisedKeyCutting = new XMLAuthorisedKeyCutting();
                    xmlAuthorisedKeyCutting.Ref = localKeyLine.IDExternal.ToString();
                    cylinderGroupData.RequiredKeyCutting.Add(xmlAuthorisedKeyCutting);
                }

                Data.CylinderGroups.Add(cylinderGroupData);
            }
        }

        /// <summary>
        /// Exports electronic keys in two passes. First come C-keys that are Functional with a
        /// positive group and UID, attached to one of the two header groups. Then come user keys
        /// that pass IsKeySkipped, with capabilities, validity, DST and schedules derived from
        /// firmware and key settings.
        /// </summary>
        private void GenerateElectronicKeys()
        {
            // The firmware helper is used only by the user-key pass, to decide whether a key
            // supports advanced schedules.
            CLIQFirmwareUtils cLIQFirmwareUtils = new CLIQFirmwareUtils();
            ObservableCollection<CKey> cKeys = ServiceLocator.Current.GetService<ICKeysService>().GetCKeysBySystem(IDSystem);
            int totalCKeys = cKeys.Count;
            for (int cKeyIndex = 0; cKeyIndex < totalCKeys; cKeyIndex++)
            {
                CKey cKey = cKeys[cKeyIndex];
                // A C-key needs Functional mode, CLIQGroup above 0 and CLIQUID above 0. The other
                // C-keys go to GenerateUnprogrammedElectronicKeys, which takes only those not in
                // Functional mode.
                if (cKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
                {
                    if (cKey.CLIQGroup > 0)
                    {
                        if (cKey.CLIQUID > 0)
                        {
                            XMLElectronicKey localKey = new XMLElectronicKey();

                            // The ID is "0x" followed by the group and UID in decimal digits,
                            // because plain ToString is used. Group 1 with UID 7 gives "0x1-7",
                            // and group 20 gives "0x20-7".
                            localKey.ID = CreateIdCKey(cKey);
                            // Name falls back in order: Name, then Marking, then the generated
                            // C-key ID.
                            if (cKey.Name.Trim() != "")
                            {
                                localKey.Name = cKey.Name;
                            }
                            else
                            {
                                if (cKey.Marking.Trim() != "")
                                {
                                    localKey.Name = cKey.Marking;
                                }
                                else
                                {
                                    localKey.Name = CreateIdCKey(cKey);
                                }
                            }

                            // Marking falls back to the generated C-key ID when blank.
                            if (cKey.Marking.Trim() != "")
                            {
                                localKey.Marking = cKey.Marking;
                            }
                            else
                            {
                                localKey.Marking = CreateIdCKey(cKey);
                            }

                            // The Disabled and Locked statuses and the OldMaster type set both
                            // Lost and Broken. Only a status of Lost or Broken sets just one of
                            // the two.
                            localKey.Lost = IsCKeyLost(cKey);
                            localKey.Broken = IsCKeyBroken(cKey);
                            // Group 1 C-keys point to "0xffff01". Every other group points to
                            // "0xffff00", the master header group.
                            localKey.KeyGroupReference.Ref = "0xffff00";
                            if (cKey.CLIQGroup == 1)
                            {
                                localKey.KeyGroupReference.Ref = "0xffff01";
                            }
                            // The UID is copied straight across. The filter above guarantees it is
                            // positive.
                            localKey.UID = cKey.CLIQUID;

                            // C-keys have no zero-major fallback: major 0 falls below 10 and
                            // becomes ASIC_1. For example, major 30 gives GEN_3.
                            if (cKey.FirmwareVersion.Major < 10)
                            {
                                localKey.ASICVersion = XMLASICVersion.ASIC_1;
                            }
                            else if (cKey.FirmwareVersion.Major < 25)
                            {
                                localKey.ASICVersion = XMLASICVersion.ASIC_2;
                            }
                            else
                            {
                                localKey.ASICVersion = XMLASICVersion.GEN_3;
                            }
                            // The firmware version is always written for C-keys, even when the
                            // major version is 0.
                            localKey.Firmware.Version.Major = cKey.FirmwareVersion.Major;
                            localKey.Firmware.Version.Minor = cKey.FirmwareVersion.Minor;
                            localKey.Firmware.Version.Stamp = cKey.FirmwareVersion.Stamp;

                            // Every functional C-key is exported with Quartz set to true.
                            localKey.Quartz = true;

                            // A planned C-key that passed the filters above is still exported
                            // here, with FuturePlanned set.
                            if (cKey.Status == CKeyStatus.Planned)
                            {
                                localKey.FuturePlanned = true;
                            }

                            Data.ElectronicKeys.Add(localKey);
                        }
                    }
                }
            }

            // The second pass covers user electronic keys. The same services are asked for them
            // again later by the access and hand-out sections.
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();

            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);
            for (int i=0;i< electronicKeys.Count; i++)
            {
                ElectronicKey kKey = electronicKeys[i];

                // A user key is skipped unless it is Functional with CLIQGroup and CLIQUID both
                // above 0. The unprogrammed pass takes exactly the ones that are not Functional.
                if (!IsKeySkipped(kKey))
                {
                    XMLElectronicKey keyData = new XMLElectronicKey();

                    // IsUserKey separates these records from the C-key records above in the same
                    // ElectronicKeys collection.
                    keyData.IsUserKey = true;

                    // User keys are identified by IDExternal, so KeyAccesses, CylinderAccesses and
                    // hand-out references to them use the same value.
                    keyData.ID = kKey.IDExternal.ToString();
                    if (kKey.Name.Trim() != "")
                    {
                        keyData.Name = kKey.Name;
                    }
                    else
                    {
                        if (kKey.Marking.Trim() != "")
                        {
                            keyData.Name = kKey.Marking;
                        }
                        else
                        {
                            // The fallback identifier is "<CLIQGroup>|<CLIQUID>": group 4 and UID
                            // 12 give "4|12".
                            keyData.Name = CreateIdEKey(kKey);
                        }
                    }

                    if (kKey.Marking.Trim() != "")
                    {
                        keyData.Marking = kKey.Marking;
                    }
                    else
                    {
                        keyData.Marking = CreateIdEKey(kKey);
                    }

                    // Lost and Broken are set only to true. The other statuses leave both flags at
                    // their default.
                    if (kKey.Status == KeyStatus.Lost)
                    {
                        keyData.Lost = true;
                    }
                    if (kKey.Status == KeyStatus.Broken)
                    {
                        keyData.Broken = true;
                    }

                    if (kKey.AltMarking.Trim() != "")
                    {
                        keyData.SecondMarking = kKey.AltMarking;
                    }

                    // A key whose group cannot be found keeps the default KeyGroupReference. The
                    // key is still exported.
                    KeyGroup keyGroup = keyGroupsService.GetKeyGroupByID(IDSystem, kKey.IDKeyGroup);
                    if (keyGroup != null)
                    {
                        keyData.KeyGroupReference.Ref = keyGroup.IDExternal.ToString();
                    }

                    // The UID is positive here, because IsKeySkipped rejects zero or negative
                    // values.
                    keyData.UID = kKey.CLIQUID;

                    // Firmware major below 10 means ASIC_1, and the capabilities are then derived
                    // from the version. Major 10 to 24 means ASIC_2 and 25 or more means GEN_3,
                    // and both of those get all four capabilities.
                    if (kKey.FirmwareVersion.Major < 10)
                    {
                        keyData.ASICVersion = XMLASICVersion.ASIC_1;

                        // Remote updates need major 3 or higher. Major 2 does not get them.
                        if (kKey.FirmwareVersion.Major >= 3)
                        {
                            keyData.Firmware.Capabilities.RemoteUpdates = true;
                        }
                        // Multi-window schedules follow the parity of the major version: 2, 4, 6
                        // and 8 get it, while 3, 5, 7 and 9 do not.
                        if ((kKey.FirmwareVersion.Major % 2) == 0)
                        {
                            keyData.Firmware.Capabilities.MultiWindowSchedule = true;
                        }
                        // Expiration rights start at 6.2. Version 6.1 lacks them, while 6.2 and
                        // any 7.x or higher have them. For example, version 6.1 ends up with
                        // RemoteUpdates, MultiWindowSchedule and CylinderGroups, but not
                        // ExpirationRights.
                        if ((kKey.FirmwareVersion.Major == 6 && kKey.FirmwareVersion.Minor >= 2) || kKey.FirmwareVersion.Major > 6)
                        {
                            keyData.Firmware.Capabilities.ExpirationRights = true;
                        }
                        // Cylinder group support applies only to majors 5 and 6 within the ASIC_1
                        // range.
                        if (kKey.FirmwareVersion.Major == 6 || kKey.FirmwareVersion.Major == 5)
                        {
                            keyData.Firmware.Capabilities.CylinderGroups = true;
                        }
                    }
                    else
                    {
                        // For majors 10 and up, 25 is the split between ASIC_2 and GEN_3. For
                        // example, major 24 gives ASIC_2 and major 25 gives GEN_3.
                        if (kKey.FirmwareVersion.Major < 25)
                        {
                            keyData.ASICVersion = XMLASICVersion.ASIC_2;
                        }
                        else
                        {
                            keyData.ASICVersion = XMLASICVersion.GEN_3;
                        }

                        // All four capabilities are on for every key in this range, whatever the
                        // minor version.
                        keyData.Firmware.Capabilities.RemoteUpdates = true;
                        keyData.Firmware.Capabilities.MultiWindowSchedule = true;
                        keyData.Firmware.Capabilities.ExpirationRights = true;
                        keyData.Firmware.Capabilities.CylinderGroups = true;

                    }

                    // Quartz is on for every device type except NormalKey. The same value is
                    // copied into UserKeyConfiguration.HasQuartz below.
                    keyData.Quartz = true;
                    if (kKey.DeviceType == KeyDeviceType.NormalKey)
                    {
                        keyData.Quartz = false;
                    }

                    keyData.Firmware.Version.Major = kKey.FirmwareVersion.Major;
                    keyData.Firmware.Version.Minor = kKey.FirmwareVersion.Minor;
                    keyData.Firmware.Version.Stamp = kKey.FirmwareVersion.Stamp;

                    // A LOAL size of 0 means unknown, and the XML default is then left in place.
                    if (kKey.LOALMaxSize != 0)
                    {
                        keyData.ListSizes.LOALMaxSize = kKey.LOALMaxSize;
                    }

                    // The key's own schedule size wins when it is non-zero. Otherwise, only keys
                    // with quartz get the default of 32, and normal keys keep the XML default.
                    if (kKey.ScheduleMaxSize != 0)
                    {
                        keyData.ListSizes.ScheduleMaxSize = kKey.ScheduleMaxSize;
                    } else if (keyData.Quartz)
                    {
                        // The default of 32 applies only when ScheduleMaxSize is 0 and the key has
                        // quartz.
                        keyData.ListSizes.ScheduleMaxSize = 32;
                    }

                    // Never and Always both write DateTime.MinValue as the start and end. The
                    // Never or Always meaning is carried by the schedule flags set further down.
                    if (kKey.ValidityMode == KeyValidityMode.Never || kKey.ValidityMode == KeyValidityMode.Always)
                    {
                        keyData.UserKeyConfiguration.ValidityStartDate = DateTime.MinValue;
                        keyData.UserKeyConfiguration.ValidityEndDate = DateTime.MinValue;
                    }

                    // FromTo copies each bound only when it is present. A missing bound keeps the
                    // XML default.
                    if (kKey.ValidityMode == KeyValidityMode.FromTo)
                    {
                        if (kKey.ValidityFrom != null)
                        {
                            keyData.UserKeyConfiguration.ValidityStartDate = (DateTime)kKey.ValidityFrom;
                        }

                        if (kKey.ValidityTo != null)
                        {
                            keyData.UserKeyConfiguration.ValidityEndDate = (DateTime)kKey.ValidityTo;
                        }
                    }

                    // HasQuartz mirrors the Quartz decision above, so a NormalKey reports false in
                    // both places.
                    keyData.UserKeyConfiguration.HasQuartz = keyData.Quartz;

                    // The DST start and end dates are copied whenever present, whether or not the
                    // key has quartz.
                    if (kKey.DSTSummer != null)
                    {
                        keyData.UserKeyConfiguration.QuartzSettings.DSTStartDate = (DateTime)kKey.DSTSummer;
                    }
                    if (kKey.DSTWinter != null)
                    {
                        keyData.UserKeyConfiguration.QuartzSettings.DSTEndDate = (DateTime)kKey.DSTWinter;
                    }

                    // This is the basic-schedule path. It is taken only for Standard schedule mode
                    // on firmware that SupportsAdvancedSchedule rejects. Advanced mode, or
                    // Standard mode on capable firmware, goes to the multi-window block instead,
                    // so exactly one of the two blocks runs for a Standard key.
                    if (kKey.ScheduleMode == KeyScheduleMode.Standard)
                    {
                        if (!cLIQFirmwareUtils.SupportsAdvancedSchedule(kKey.ASICVersion, kKey.FirmwareVersion))
                        {
                            // This flag tells the reader of the file that BasicSchedule, not
                            // MultiWindowSchedule, holds the key's timing.
                            keyData.UserKeyConfiguration.QuartzSettings.IsBasicSchedule = true;

                            // Time windows apply only when the key is valid (Always or FromTo) and
                            // UseSchedule is on. A Never key always takes the no-schedule branch,
                            // and that branch marks it NeverValid.
                            bool useSchedule = false;
                            if (kKey.ValidityMode == KeyValidityMode.Always || kKey.ValidityMode == KeyValidityMode.FromTo)
                            {
                                if (kKey.UseSchedule)
                                {
                                    useSchedule = true;
                                }
                            }

                            // The cast requires ScheduleData to be a KeyStandardSchedule for
                            // Standard-mode keys, and another type throws InvalidCastException. A
                            // null ScheduleData passes the cast but fails at the first day when
                            // useSchedule is true.
                            KeyStandardSchedule schedule = ((KeyStandardSchedule)kKey.ScheduleData);

                            if (useSchedule)
                            {
                                // An enabled day copies its From and To times as HH:mm:ss. A
                                // missing time becomes 23:00:00 through GetStrTime.
                                if (schedule.Sunday.Enabled)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.StartTime = GetStrTime(schedule.Sunday.FromTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.EndTime = GetStrTime(schedule.Sunday.ToTime);
                                }
                                else
                                {
                                    // A disabled day is written as a zero-length window from
                                    // 23:00:00 to 23:00:00. The basic format gets a value for all
                                    // seven days and has no way to leave a day out.
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.StartTime = GetStrTime2300();
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Sunday.EndTime = GetStrTime2300();
                                }

                                if (schedule.Monday.Enabled)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.StartTime = GetStrTime(schedule.Monday.FromTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.EndTime = GetStrTime(schedule.Monday.ToTime);
                                }
                                else
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.StartTime = GetStrTime2300();
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Monday.EndTime = GetStrTime2300();
                                }

                                if (schedule.Tuesday.Enabled)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.StartTime = GetStrTime(schedule.Tuesday.FromTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.EndTime = GetStrTime(schedule.Tuesday.ToTime);
                                }
                                else
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.StartTime = GetStrTime2300();
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Tuesday.EndTime = GetStrTime2300();
                                }

                                if (schedule.Wednesday.Enabled)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.StartTime = GetStrTime(schedule.Wednesday.FromTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.EndTime = GetStrTime(schedule.Wednesday.ToTime);
                                }
                                else
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.StartTime = GetStrTime2300();
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Wednesday.EndTime = GetStrTime2300();
                                }

                                if (schedule.Thursday.Enabled)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.StartTime = GetStrTime(schedule.Thursday.FromTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.EndTime = GetStrTime(schedule.Thursday.ToTime);
                                }
                                else
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.StartTime = GetStrTime2300();
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Thursday.EndTime = GetStrTime2300();
                                }

                                if (schedule.Friday.Enabled)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.StartTime = GetStrTime(schedule.Friday.FromTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.EndTime = GetStrTime(schedule.Friday.ToTime);
                                }
                                else
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.StartTime = GetStrTime2300();
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Friday.EndTime = GetStrTime2300();
                                }

                                if (schedule.Saturday.Enabled)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.StartTime = GetStrTime(schedule.Saturday.FromTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.EndTime = GetStrTime(schedule.Saturday.ToTime);
                                }
                                else
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.StartTime = GetStrTime2300();
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.Saturday.EndTime = GetStrTime2300();
                                }
                            }
                            else
                            {
                                // Without a schedule, Always and FromTo keys are both marked
                                // AlwaysValid here. For FromTo, the date range written earlier
                                // limits that validity.
                                if (kKey.ValidityMode == KeyValidityMode.Always)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.AlwaysValid.AlwaysValid = true;
                                }
                                // FromTo is treated like Always in the basic schedule. Its limits
                                // come only from ValidityStartDate and ValidityEndDate.
                                if (kKey.ValidityMode == KeyValidityMode.FromTo)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.AlwaysValid.AlwaysValid = true;
                                }
                                if (kKey.ValidityMode == KeyValidityMode.Never)
                                {
                                    keyData.UserKeyConfiguration.QuartzSettings.BasicSchedule.NeverValid.NeverValid = true;
                                }
                            }
                        }                        
                    }

                    // Multi-window output is used for Advanced mode on any firmware, and for
                    // Standard mode when the firmware supports advanced schedules. In that second
                    // case, the standard week is converted into one window per enabled day.
                    if ( (kKey.ScheduleMode == KeyScheduleMode.Advanced) || cLIQFirmwareUtils.SupportsAdvancedSchedule(kKey.ASICVersion, kKey.FirmwareVersion) )
                    {
                        // Clearing the flag tells the reader to use MultiWindowSchedule. The basic
                        // block above did not run for these keys, so the flag is not contradicted.
                        keyData.UserKeyConfiguration.QuartzSettings.IsBasicSchedule = false;

                        // The same validity and UseSchedule rule applies as on the basic path.
                        bool useSchedule = false;
                        if (kKey.ValidityMode == KeyValidityMode.Always || kKey.ValidityMode == KeyValidityMode.FromTo)
                        {
                            if (kKey.UseSchedule)
                            {
                                useSchedule = true;
                            }
                        }

                        if (useSchedule)
                        {
                            // A Standard-mode key on capable firmware is turned into single-day
                            // windows: an enabled Monday from 08:00 to 17:00 becomes one MONDAY to
                            // MONDAY window. Disabled days produce no window at all, unlike the
                            // 23:00 placeholders of the basic format.
                            if (kKey.ScheduleMode == KeyScheduleMode.Standard)
                            {
                                KeyStandardSchedule standardSchedule = ((KeyStandardSchedule)kKey.ScheduleData);

                                if (standardSchedule.Sunday.Enabled)
                                {
                                    // Each enabled day gets a new XMLTimeWindow object. The
                                    // windows are appended in order from Sunday to Saturday.
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    xmlSlot.StartDay = XMLWeekDay.SUNDAY;
                                    xmlSlot.EndDay = XMLWeekDay.SUNDAY;
                                    xmlSlot.StartTime = GetStrTime(standardSchedule.Sunday.FromTime);
                                    xmlSlot.EndTime = GetStrTime(standardSchedule.Sunday.ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }

                                if (standardSchedule.Monday.Enabled)
                                {
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    xmlSlot.StartDay = XMLWeekDay.MONDAY;
                                    xmlSlot.EndDay = XMLWeekDay.MONDAY;
                                    xmlSlot.StartTime = GetStrTime(standardSchedule.Monday.FromTime);
                                    xmlSlot.EndTime = GetStrTime(standardSchedule.Monday.ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }

                                if (standardSchedule.Tuesday.Enabled)
                                {
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    xmlSlot.StartDay = XMLWeekDay.TUESDAY;
                                    xmlSlot.EndDay = XMLWeekDay.TUESDAY;
                                    xmlSlot.StartTime = GetStrTime(standardSchedule.Tuesday.FromTime);
                                    xmlSlot.EndTime = GetStrTime(standardSchedule.Tuesday.ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }

                                if (standardSchedule.Wednesday.Enabled)
                                {
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    xmlSlot.StartDay = XMLWeekDay.WEDNESDAY;
                                    xmlSlot.EndDay = XMLWeekDay.WEDNESDAY;
                                    xmlSlot.StartTime = GetStrTime(standardSchedule.Wednesday.FromTime);
                                    xmlSlot.EndTime = GetStrTime(standardSchedule.Wednesday.ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }

                                if (standardSchedule.Thursday.Enabled)
                                {
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    xmlSlot.StartDay = XMLWeekDay.THURSDAY;
                                    xmlSlot.EndDay = XMLWeekDay.THURSDAY;
                                    xmlSlot.StartTime = GetStrTime(standardSchedule.Thursday.FromTime);
                                    xmlSlot.EndTime = GetStrTime(standardSchedule.Thursday.ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }

                                if (standardSchedule.Friday.Enabled)
                                {
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    xmlSlot.StartDay = XMLWeekDay.FRIDAY;
                                    xmlSlot.EndDay = XMLWeekDay.FRIDAY;
                                    xmlSlot.StartTime = GetStrTime(standardSchedule.Friday.FromTime);
                                    xmlSlot.EndTime = GetStrTime(standardSchedule.Friday.ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }

                                if (standardSchedule.Saturday.Enabled)
                                {
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    xmlSlot.StartDay = XMLWeekDay.SATURDAY;
                                    xmlSlot.EndDay = XMLWeekDay.SATURDAY;
                                    xmlSlot.StartTime = GetStrTime(standardSchedule.Saturday.FromTime);
                                    xmlSlot.EndTime = GetStrTime(standardSchedule.Saturday.ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }
                            }
                            else
                            {
                                // Advanced schedules are copied slot by slot in stored order. The
                                // cast requires ScheduleData to be a KeyAdvancedSchedule whenever
                                // the mode is not Standard.
                                KeyAdvancedSchedule schedule = ((KeyAdvancedSchedule)kKey.ScheduleData);
                                int totalSlots = schedule.Slots.Count;
                                for (int slot = 0; slot < totalSlots; slot++)
                                {
                                    XMLTimeWindow xmlSlot = new XMLTimeWindow();
                                    // GetWeekDay maps any undefined start day to SUNDAY, while an
                                    // undefined end day is handled separately just below.
                                    xmlSlot.StartDay = GetWeekDay(schedule.Slots[slot].FromDayOfWeek);
                                    xmlSlot.StartTime = GetStrTime(schedule.Slots[slot].FromTime);
                                    xmlSlot.EndDay = GetWeekDay(schedule.Slots[slot].ToDayOfWeek);
                                    // An end day outside the ScheduleDayOfWeek enum would
                                    // otherwise become SUNDAY. Instead the window ends on its
                                    // start day: a Monday slot with an undefined end day becomes
                                    // MONDAY to MONDAY.
                                    if (!Enum.IsDefined(typeof(ElvoTor.Types.Schedules.ScheduleDayOfWeek), schedule.Slots[slot].ToDayOfWeek))
                                    {
                                        xmlSlot.EndDay = xmlSlot.StartDay;
                                    }
                                    xmlSlot.EndTime = GetStrTime(schedule.Slots[slot].ToTime);
                                    keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.TimeWindows.Add(xmlSlot);
                                }
                            }
                        }
                        else if (kKey.ValidityMode == KeyValidityMode.Always || kKey.ValidityMode == KeyValidityMode.FromTo)
                        {
                            // With no schedule in use, Always and FromTo keys are marked
                            // AlwaysValid. Never keys get no validity flag in the multi-window
                            // form, and none of the windows above are written for them.
                            keyData.UserKeyConfiguration.QuartzSettings.MultiWindowSchedule.AlwaysValid.AlwaysValid = true;
                        }
                    }           

                    // Planned user keys are filtered out by IsKeySkipped only when they are not
                    // Functional. A planned Functional key with group and UID reaches this line
                    // and is flagged FuturePlanned.
                    if (kKey.Status == KeyStatus.Planned)
                    {
                        keyData.FuturePlanned = true;
                    }
                    // UserKeyConfiguration
                    keyData.UserKeyConfiguration.COptionFlags.CylinderGroupsEnabled = false;
                    // Every key that passed the filter is exported, including Lost and Broken
                    // ones, which carry flags instead of being left out.
                    Data.ElectronicKeys.Add(keyData);
                }
            }
        }

        /// <summary>
        /// Exports remote programming devices that have a positive group and UID. Each one gets an
        /// ID built from its type code, group and UID, and a MAC address split into dash-separated
        /// pairs.
        /// </summary>
        private void GenerateRemotePDs()
        {
            IRemotePDsService remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();

            ObservableCollection<RemotePD> remotePDs = remotePDsService.GetRemotePDsBySystem(IDSystem);
            for (int i=0;i<remotePDs.Count;i++)
            {
                RemotePD kRemotePD = remotePDs[i];

                // Devices with a zero group or UID are not exported, and no unprogrammed
                // counterpart exists for them.
                if (kRemotePD.CLIQGroup > 0)
                {
                    if (kRemotePD.CLIQUID > 0)
                    {
                        XMLRemotePD remotePDData = new XMLRemotePD();

                        // The ID is "<type code>-<group>-<UID>" with type code 38 or 39, for
                        // example "38-2-15"; see CreateIDRemotePD.
                        remotePDData.ID = CreateIDRemotePD(kRemotePD);
                        if (kRemotePD.Name.Trim() != "")
                        {
                            remotePDData.Name = kRemotePD.Name;
                        }
                        else
                        {
                            // A device with a blank name is named after its generated ID.
                            remotePDData.Name = remotePDData.ID;
                        }

                        // WALL_PD is the default. Types other than WallPD and MobilePD stay
                        // WALL_PD, just as CreateIDRemotePD gives them code 38.
                        remotePDData.DeviceType = XMLRemotePDType.WALL_PD;
                        if (kRemotePD.Type == ElvoTor.Types.RemotePDs.RemotePDType.WallPD)
                        {
                            remotePDData.DeviceType = XMLRemotePDType.WALL_PD;
                        }                        
                        // MobilePD is the only type that maps to MOBILE_PD, matching type code 39
                        // in the ID.
                        if (kRemotePD.Type == ElvoTor.Types.RemotePDs.RemotePDType.MobilePD)
                        {
                            remotePDData.DeviceType = XMLRemotePDType.MOBILE_PD;
                        }                        

                        remotePDData.GR = kRemotePD.CLIQGroup;
                        remotePDData.UID = kRemotePD.CLIQUID;

                        if (kRemotePD.Marking.Trim() != "")
                        {
                            remotePDData.Marking = kRemotePD.Marking;
                        }
                        else
                        {
                            remotePDData.Marking = remotePDData.ID;
                        }                        

                        remotePDData.Firmware.Major = kRemotePD.FirmwareVersion.Major;
                        remotePDData.Firmware.Minor = kRemotePD.FirmwareVersion.Minor;
                        remotePDData.Firmware.Stamp = kRemotePD.FirmwareVersion.Stamp;
                        // A non-blank MAC is reformatted into two-character groups with dashes. A
                        // blank MAC leaves MacAddress unset.
                        if (kRemotePD.MACAddress.Trim() != "")
                        {
                            remotePDData.MacAddress = AddressSewingMachine(kRemotePD.MACAddress);
                        }
                        // The host name is copied as it is, even when empty, unlike the MAC
                        // address.
                        remotePDData.Hostname = kRemotePD.Hostname;

                        // The device's Version field is exported as its Generation.
                        remotePDData.Generation = kRemotePD.Version;

                        Data.RemotePDs.Add(remotePDData);
                    }
                }
            }

        }

        /// <summary>
        /// Builds each dynamic user key's list of cylinders it may open. A key is written only when
        /// at least one cylinder side authorises it. Both the key and the cylinder must pass their
        /// skip rules, and the matrix is walked key by key over every cylinder.
        /// </summary>
        private void GenerateKeyAccesses()
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            // Both lists are fetched once. The inner loop then reuses the cylinder list for every
            // key, giving keys × cylinders checks.
            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(IDSystem);

            int totalKeys = electronicKeys.Count;
            int totalCylinders = cylinders.Count;
            for (int keyIndex=0;keyIndex<totalKeys;keyIndex++)
            {
                ElectronicKey kKey = electronicKeys[keyIndex];

                if (!IsKeySkipped(kKey))
                {
                    // Only DynamicKey devices get key-side access lists. Normal keys appear only
                    // through the cylinder access section.
                    if (kKey.DeviceType == KeyDeviceType.DynamicKey)
                    {
                        // The key's Accesses row is not checked for null here.
                        // IsAuthorisedForKeyToCylinder reads from it directly, so every exported
                        // dynamic key needs an Accesses row.
                        Accesses kKeyAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, kKey.ID);

                        XMLKeyAccess keyAccess = new XMLKeyAccess();
                        keyAccess.Ref = kKey.IDExternal.ToString();

                        // The cylinder list is shared by all keys, so the number of cylinders is
                        // the same for every key.
                        for (int cyIndex=0;cyIndex<totalCylinders; cyIndex++)
                        {
                            Cylinder cylinder = cylinders[cyIndex];
                            // The same cylinder filter as GenerateCylinders is applied, so every
                            // Ref written here matches an exported cylinder.
                            if (!IsCylinderSkipped(cylinder))
                            {
                                // Each side with an electronic plug is checked on its own side of
                                // the lockchart: side A for E_, EM and EE, side B for _E, ME and EE.
                                if (IsElectricCylinder(cylinder))
                                {
                                    if (IsAccessLOAL(cylinder, LockchartAccessSide.A))
                                    {
                                        // Six cell values count as authorised: ON, OFF_ON,
                                        // OFF_Minus, ON_ON, ON_Minus and Minus. Any other value
                                        // leaves the side out. An EE cylinder can therefore appear
                                        // twice, once with Side "A" and once with Side "B".
                                        if (IsAuthorisedForKeyToCylinder(kKeyAccesses, cylinder.AccessesIndex, LockchartAccessSide.A))
                                        {
                                            XMLAuthorisedCylinder authorisedCylinder = new XMLAuthorisedCylinder();
                                            authorisedCylinder.Ref = cylinder.IDExternal.ToString();
                                            authorisedCylinder.Side = "A";
                                            keyAccess.LOALCylinders.Add(authorisedCylinder);
                                        }
                                    }
                                    if (IsAccessLOAL(cylinder, LockchartAccessSide.B))
                                    {
                                        if (IsAuthorisedForKeyToCylinder(kKeyAccesses, cylinder.AccessesIndex, LockchartAccessSide.B))
                                        {
                                            XMLAuthorisedCylinder authorisedCylinder = new XMLAuthorisedCylinder();
                                            authorisedCylinder.Ref = cylinder.IDExternal.ToString();
                                            authorisedCylinder.Side = "B";
                                            keyAccess.LOALCylinders.Add(authorisedCylinder);
                                        }
                                    }
                                }
                            }
                        }

                        
                        // A dynamic key that no cylinder side authorises gets no KeyAccess record
                        // at all, rather than an empty one.
                        if (keyAccess.LOALCylinders.Count > 0)
                        {
                            Data.KeyAccesses.Add(keyAccess);
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Writes, for each exported electronic cylinder, which key groups and user keys are
        /// authorised or explicitly excluded. Single-plug cylinders get one record, and double-plug
        /// cylinders get one record per electronic side.
        /// </summary>
        private void GenerateCylinderAccesses()
        {
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(IDSystem);
            int totalCylinders = cylinders.Count;
            for (int cyIndex = 0; cyIndex < totalCylinders; cyIndex++)
            {
                Cylinder cylinder = cylinders[cyIndex];
                // The same skip rule as GenerateCylinders keeps Refs consistent with the Cylinders
                // section.
                if (!IsCylinderSkipped(cylinder))
                {
                    // Cylinders without any electronic plug carry no access lists.
                    if (IsElectricCylinder(cylinder))
                    {
                        // Combined with IsElectricCylinder, this branch handles only E_ and _E.
                        // Both are written as a single record labelled side A and read from
                        // lockchart side A, including _E, whose plug sits on side B.
                        if (IsAccessesElectricCylinder(cylinder))
                        {
                            XMLCylinderAccess cylinderAccess = new XMLCylinderAccess();
                            cylinderAccess.Ref = cylinder.IDExternal.ToString();
                            // The side label is fixed to A here, whichever side the plug sits on.
                            cylinderAccess.Side = XMLCylinderSideType.A;

                            // Both header groups are listed first only when side A's group number
                            // is below 65530. For example, CLIQGroupA 12 gets "0xffff00" and
                            // "0xffff01", while 65535 gets neither, and the real groups and keys
                            // are still added after.
                            if (cylinder.CLIQGroupA < 65530)
                            {
                                XMLAuthorisedKeyGroup authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                                authorisedKeyGroup.Ref = "0xffff00";
                                cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);

                                authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                                authorisedKeyGroup.Ref = "0xffff01";
                                cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);
                            }

                            // Adds every non-skipped key group whose cell for this cylinder is ON
                            // or Minus.
                            GenerateAccessGroupsToCylinder(cylinderAccess, cylinder, LockchartAccessSide.A);
                            // Adds user keys to the authorised list (LOAK) or the unauthorised
                            // list (LOUK) by comparing each key's cell with its group's cell; see
                            // GenerateAccessElecKeyToCylinder.
                            GenerateAccessElecKeyToCylinder(cylinderAccess, cylinder, LockchartAccessSide.A);

                            Data.CylinderAccesses.Add(cylinderAccess);
                        }
                        else
                        {
                            // EM, ME and EE are handled per side. The loop visits A and then B,
                            // and IsAccessLOAL keeps only sides that carry an electronic plug. An
                            // EE cylinder therefore gets two records and EM or ME get one.
                            for (int loopSide = 0; loopSide < 2; loopSide++)
                            {
                                LockchartAccessSide side = LockchartAccessSide.A;
                                XMLCylinderSideType sideType = XMLCylinderSideType.A;
                                if (loopSide == 1)
                                {
                                    side = LockchartAccessSide.B;
                                    sideType = XMLCylinderSideType.B;
                                }

                                // For double-plug types the header groups are always added, with
                                // no 65530 check, unlike the single-plug branch.
                                if (IsAccessLOAL(cylinder, side))
                                {
                                    XMLCylinderAccess cylinderAccess = new XMLCylinderAccess();
                                    cylinderAccess.Ref = cylinder.IDExternal.ToString();
                                    cylinderAccess.Side = sideType;

                                    // Both header groups open every per-side record before the
                                    // real groups, in the same order as in GenerateKeyGroups.
                                    XMLAuthorisedKeyGroup authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                                    authorisedKeyGroup.Ref = "0xffff00";
                                    cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);

                                    authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                                    authorisedKeyGroup.Ref = "0xffff01";
                                    cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);

                                    GenerateAccessGroupsToCylinder(cylinderAccess, cylinder, side);
                                    GenerateAccessElecKeyToCylinder(cylinderAccess, cylinder, side);

                                    Data.CylinderAccesses.Add(cylinderAccess);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mechanical hand-outs are written before electronic ones, and both append to the same
        /// KeyHandOuts collection.
        /// </summary>
        private void GenerateHandOuts()
        {
            // The Element text ("Mechanical" or "Electronic") is what tells readers which kind of
            // key a Ref points to.
            GenerateHandOutsForMechanicalKeys();
            GenerateHandOutsForElectronicKeys();
        }

        /// <summary>
        /// Fills the four unprogrammed collections. Each uses the inverse of a main-section skip
        /// rule, so an element lands in either the main section or the unprogrammed one.
        /// </summary>
        private void GenerateUnprogrammedElements()
        {
            GenerateUnprogrammedKeyGroups();
            GenerateUnprogrammedCylinders();
            GenerateUnprogrammedElectronicKeys();
            GenerateUnprogrammedCylinderAccesses();
        }

        /// <summary>
        /// Adds to cylinderAccess.LOAKGroups every key group that passes IsKeyGroupSkipped and
        /// whose cell at this cylinder column and side is ON or Minus. A group without an Accesses
        /// row is silently left out.
        /// </summary>
        private void GenerateAccessGroupsToCylinder(XMLCylinderAccess cylinderAccess, Cylinder cylinder, LockchartAccessSide side)
        {
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // The group list is fetched again on every call, so this is one service call per
            // cylinder side.
            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsBySystem(IDSystem);

            int totalKeyGroups = keyGroups.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                KeyGroup keyGroup = keyGroups[kgi];

                // Skipped groups are not exported in KeyGroups, so referencing them here would
                // point to missing records.
                if (!IsKeyGroupSkipped(keyGroup))
                {
                    Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                    if (keyGroupAccesses != null)
                    {
                        // The cell is read at the cylinder's AccessesIndex column for the given
                        // side. The same index is used by every access helper in this class.
                        AccessType accessType = keyGroupAccesses.GetAccess(cylinder.AccessesIndex, side);
                        // Only ON and Minus count at group level. Values such as OFF_ON or ON_ON
                        // do not authorise a whole group.
                        if (HaveAccess(accessType))
                        {
                            XMLAuthorisedKeyGroup authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                            authorisedKeyGroup.Ref = keyGroup.IDExternal.ToString();
                            cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Decides, for each exported user key, whether it needs an explicit entry on this cylinder
        /// side. A key is listed as authorised (LOAK) when its own cell grants access but its
        /// group's does not. It is listed as unauthorised (LOUK) when its group grants access but
        /// its own cell does not. In every other case it gets no entry and the group rule covers
        /// it.
        /// </summary>
        private void GenerateAccessElecKeyToCylinder(XMLCylinderAccess cylinderAccess, Cylinder cylinder, LockchartAccessSide side)
        {
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            // Despite the loop variable names, this loop walks electronic keys, not key groups.
            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);

            int totalKeyGroups = electronicKeys.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                ElectronicKey electronicKey = electronicKeys[kgi];

                // Uses the same key filter as the ElectronicKeys section, so every Ref here
                // matches an exported user key.
                if (!IsKeySkipped(electronicKey))
                {
                    // Keys without an Accesses row are skipped, with no error.
                    Accesses electronicKeyAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                    if (electronicKeyAccesses != null)
                    {
                        AccessType accessTypeKey = electronicKeyAccesses.GetAccess(cylinder.AccessesIndex, side);
                        // A None cell for the key means it has no relation to this cylinder side,
                        // and it is not listed either way.
                        if (accessTypeKey != AccessType.None)
                        {
                            // The group's row is read with the key's IDKeyGroup. A key whose group
                            // has no row, or has a None cell, produces no entry.
                            Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, electronicKey.IDKeyGroup);

                            if (keyGroupAccesses != null)
                            {
                                AccessType accessTypeKeyGroup = keyGroupAccesses.GetAccess(cylinder.AccessesIndex, side);
                                // Both cells must be non-None before the LOAK and LOUK comparison
                                // runs.
                                if (accessTypeKeyGroup != AccessType.None)
                                {
                                    // The key cell uses the wider six-value set, while the group
                                    // cell uses only ON or Minus. For example, key OFF_ON with
                                    // group OFF_Minus gives LOAK, key ON with group ON gives
                                    // nothing, and a group ON with a key cell outside the six
                                    // values gives LOUK.
                                    bool haveAccessTypeKey = HaveAccessLOAK(accessTypeKey);
                                    bool haveAccessTypeKeyGroup = HaveAccess(accessTypeKeyGroup);
                                    bool hasLOAK = false;
                                    bool hasLOUK = false;

                                    // The key is authorised individually only when its group does
                                    // not already grant access.
                                    if (!haveAccessTypeKeyGroup)
                                    {
                                        if (haveAccessTypeKey)
                                        {
                                            hasLOAK = true;
                                        }
                                    }

                                    // The key is unauthorised individually only when its group
                                    // grants access and the key's own cell does not.
                                    if (haveAccessTypeKeyGroup && !haveAccessTypeKey)
                                    {
                                        hasLOUK = true;
                                    }

                                    if (hasLOAK)
                                    {
                                        XMLAuthorisedElectronicKey loak = new XMLAuthorisedElectronicKey();
                                        loak.Ref = electronicKey.IDExternal.ToString();
                                        cylinderAccess.LOAKElecKeys.Add(loak);
                                    }

                                    if (hasLOUK)
                                    {
                                        XMLUnauthorisedElectronicKey unAuthorisedElectronicKey = new XMLUnauthorisedElectronicKey();
                                        unAuthorisedElectronicKey.Ref = electronicKey.IDExternal.ToString();
                                        cylinderAccess.LOUKElecKeys.Add(unAuthorisedElectronicKey);
                                    }
                                }
                              
                            }
                        }
                    }                    
                }                
            }
        }

        /// <summary>
        /// Writes the hand-out history of every exported mechanical key that has at least one
        /// hand-out. A hand-out with IDHandIn 0 is the open one. Each closed hand-out becomes a
        /// pair of holder records, one carrying the hand-out date and one the hand-in date. The
        /// open one becomes either CurrentKeyHolder or another such pair, depending on the key's
        /// status.
        /// </summary>
        private void GenerateHandOutsForMechanicalKeys()
        {
            IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
            IHandInsService handInsService = ServiceLocator.Current.GetService<IHandInsService>();

            // Uses the same skip rule as GenerateMechanicalKeys, so manual and planned keys carry
            // no history.
            ObservableCollection<MechanicalKey> mechanicalKeys = ServiceLocator.Current.GetService<IMechanicalKeysService>().GetMechanicalKeysBySystem(IDSystem);
            for (int i=0;i<mechanicalKeys.Count; i++)
            {
                MechanicalKey kKey = mechanicalKeys[i];
                if (!IsKeySkipped(kKey))
                {
                    // The hand-outs are read per key with HandOutKeyType.MechanicalKey, so they
                    // never mix with electronic key records.
                    ObservableCollection<HandOut> locHandOuts = handOutsService.GetHandOutsByElement(IDSystem, HandOutKeyType.MechanicalKey, kKey.ID);
                    // Keys without hand-outs produce no KeyHandOut element at all.
                    if (locHandOuts.Count > 0)
                    {
                        HandOut currentHandOut = null;
                        List<HandOut> rHandOuts = new List<HandOut>();

                        for (int ho = 0; ho < locHandOuts.Count; ho++)
                        {
                            HandOut handOut = locHandOuts[ho];
                            // IDHandIn 0 marks a hand-out that has no hand-in yet. If several
                            // hand-outs have 0, the last one in list order becomes current.
                            if (handOut.IDHandIn == 0)
                            {
                                currentHandOut = handOut;
                            }
                            else
                            {
                                rHandOuts.Add(handOut);
                            }
                        }
                            
                        // The record is created before the holder checks run. For mechanical keys
                        // it is added even when every holder was dropped because the person no
                        // longer exists.
                        XMLKeyHandOut keyHandOuts = new XMLKeyHandOut();
                        keyHandOuts.Element = "Mechanical";
                        keyHandOuts.Ref = kKey.IDExternal.ToString();

                        

                        // Closed hand-outs are written in service order, each as two consecutive
                        // KeyHolder records.
                        for (int ho = 0; ho < rHandOuts.Count; ho++)
                        {
                            HandOut handOut = rHandOuts[ho];
                            // A hand-out whose person cannot be found by PersonLazyFinder is left
                            // out. The Ref would otherwise point to no exported employee or
                            // visitor.
                            if (new PersonLazyFinder().Get(IDSystem, handOut.IDPerson) != null)
                            {
                                // The first record of the pair carries only the hand-out date,
                                // truncated to whole seconds by GetStrDate.
                                XMLHandOutKeyHolder xmlKeyHolder = new XMLHandOutKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(handOut);
                                xmlKeyHolder.Ref = handOut.IDPerson.ToString();
                                xmlKeyHolder.HandOutDate = GetStrDate(handOut.HandOutDateTime);
                                keyHandOuts.KeyHolders.Add(xmlKeyHolder);

                                // The second record of the pair carries only the hand-in date, for
                                // the same holder.
                                XMLHandOutKeyHolder xmlKeyHolderIn = new XMLHandOutKeyHolder();
                                xmlKeyHolderIn.KeyHolderType = GetKeyHolderType(handOut);
                                xmlKeyHolderIn.Ref = handOut.IDPerson.ToString();

                                // The hand-in date is taken from the linked HandIn record's
                                // creation time. If that record is not found, the hand-out's own
                                // HandInDateTime is used.
                                HandIn handIn = handInsService.GetHandInByID(IDSystem, handOut.IDHandIn);
                                if (handIn != null)
                                {
                                    xmlKeyHolderIn.HandInDate = GetStrDate(handIn.CreationDateTime);
                                }
                                else
                                {
                                    xmlKeyHolderIn.HandInDate = GetStrDate(handOut.HandInDateTime);
                                }

                                // GetStrDate keeps DateTime.MinValue unchanged, so an unset
                                // hand-in time is detected here and replaced by the hand-out date.
                                // For example, a key handed out on day X with no recorded return
                                // reports a hand-in on day X.
                                if (xmlKeyHolderIn.HandInDate == DateTime.MinValue)
                                {
                                    xmlKeyHolderIn.HandInDate = xmlKeyHolder.HandOutDate;
                                }

                                keyHandOuts.KeyHolders.Add(xmlKeyHolderIn);
                            }
                        }

                        // The open hand-out is handled after the closed ones, so its records come
                        // last among the KeyHolders.
                        if (currentHandOut != null)
                        {
                            if (new PersonLazyFinder().Get(IDSystem, currentHandOut.IDPerson) == null)
                            {
                                // The continue leaves the loop for this key before the Add below,
                                // so the whole KeyHandOut element, including closed hand-outs
                                // already collected, is not written.
                                continue;
                            }

                            // While the key is still HandedOut, the open hand-out is written as
                            // CurrentKeyHolder. Its HandInDate is the raw HandInDateTime, which
                            // may be MinValue.
                            if (kKey.Status == KeyStatus.HandedOut)
                            {
                                XMLHandOutCurrentKeyHolder xmlKeyHolder = new XMLHandOutCurrentKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(currentHandOut);
                                xmlKeyHolder.Ref = currentHandOut.IDPerson.ToString();
                                xmlKeyHolder.HandOutDate = GetStrDate(currentHandOut.HandOutDateTime);
                                xmlKeyHolder.HandInDate = GetStrDate(currentHandOut.HandInDateTime);

                                keyHandOuts.CurrentKeyHolder = xmlKeyHolder;
                            }
                            else
                            {
                                // When the key is no longer HandedOut, the open hand-out is
                                // written as a pair of plain holder records. Both are dated from
                                // the hand-out time.
                                XMLHandOutKeyHolder xmlKeyHolder = new XMLHandOutKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(currentHandOut);
                                xmlKeyHolder.Ref = currentHandOut.IDPerson.ToString();
                                xmlKeyHolder.HandOutDate = GetStrDate(currentHandOut.HandOutDateTime);

                                keyHandOuts.KeyHolders.Add(xmlKeyHolder);

                                xmlKeyHolder = new XMLHandOutKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(currentHandOut);
                                xmlKeyHolder.Ref = currentHandOut.IDPerson.ToString();
                                // The closing record of this pair takes its hand-in date from
                                // HandOutDateTime, so both records of the pair show the same
                                // moment.
                                xmlKeyHolder.HandInDate = GetStrDate(currentHandOut.HandOutDateTime);

                                keyHandOuts.KeyHolders.Add(xmlKeyHolder);
                            }
                        }

                        // One KeyHandOut element per key, holding the full history. The same key
                        // is never written twice in this section.
                        Data.KeyHandOuts.Add(keyHandOuts);
                    }
                }                
            }
        }

        /// <summary>
        /// Same rules as the mechanical version, for exported user keys and
        /// HandOutKeyType.ElectronicKey. One difference: a key whose open hand-out is absent and
        /// whose closed holders were all dropped writes nothing, rather than an empty element.
        /// </summary>
        private void GenerateHandOutsForElectronicKeys()
        {
            IHandOutsService handOutsService = ServiceLocator.Current.GetService<IHandOutsService>();
            IHandInsService handInsService = ServiceLocator.Current.GetService<IHandInsService>();


            ObservableCollection<ElectronicKey> electronicKeys = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeysBySystem(IDSystem);
            for (int i = 0; i < electronicKeys.Count; i++)
            {
                ElectronicKey kKey = electronicKeys[i];
                if (!IsKeySkipped(kKey))
                {
                    ObservableCollection<HandOut> locHandOuts = handOutsService.GetHandOutsByElement(IDSystem, HandOutKeyType.ElectronicKey, kKey.ID);
                    if (locHandOuts.Count > 0)
                    {
                        HandOut currentHandOut = null;
                        List<HandOut> rHandOuts = new List<HandOut>();

                        for (int ho = 0; ho < locHandOuts.Count; ho++)
                        {
                            HandOut handOut = locHandOuts[ho];
                            if (handOut.IDHandIn == 0)
                            {
                                currentHandOut = handOut;
                            }
                            else
                            {
                                rHandOuts.Add(handOut);
                            }
                        }

                        XMLKeyHandOut keyHandOuts = new XMLKeyHandOut();
                        // The "Electronic" element type tells readers that Ref is a user key
                        // IDExternal from the ElectronicKeys section.
                        keyHandOuts.Element = "Electronic";
                        keyHandOuts.Ref = kKey.IDExternal.ToString();
                       
                        for (int ho = 0; ho < rHandOuts.Count; ho++)
                        {
                            HandOut handOut = rHandOuts[ho];
                            if (new PersonLazyFinder().Get(IDSystem, handOut.IDPerson) != null)
                            {
                                XMLHandOutKeyHolder xmlKeyHolder = new XMLHandOutKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(handOut);
                                xmlKeyHolder.Ref = handOut.IDPerson.ToString();
                                xmlKeyHolder.HandOutDate = GetStrDate(handOut.HandOutDateTime);
                                keyHandOuts.KeyHolders.Add(xmlKeyHolder);

                                xmlKeyHolder = new XMLHandOutKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(handOut);
                                xmlKeyHolder.Ref = handOut.IDPerson.ToString();

                                HandIn handIn = handInsService.GetHandInByID(IDSystem, handOut.IDHandIn);
                                if (handIn != null)
                                {
                                    xmlKeyHolder.HandInDate = GetStrDate(handIn.CreationDateTime);
                                }
                                else
                                {
                                    xmlKeyHolder.HandInDate = GetStrDate(handOut.HandInDateTime);
                                }

                                if (xmlKeyHolder.HandInDate == DateTime.MinValue)
                                {
                                    xmlKeyHolder.HandInDate = xmlKeyHolder.HandOutDate;
                                }

                                keyHandOuts.KeyHolders.Add(xmlKeyHolder);
                            }
                        }

                        if (currentHandOut != null)
                        {
                            if (new PersonLazyFinder().Get(IDSystem, currentHandOut.IDPerson) == null)
                            {
                                continue;
                            }

                            if (kKey.Status == KeyStatus.HandedOut)
                            {
                                XMLHandOutCurrentKeyHolder xmlKeyHolder = new XMLHandOutCurrentKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(currentHandOut);
                                xmlKeyHolder.Ref = currentHandOut.IDPerson.ToString();
                                xmlKeyHolder.HandOutDate = GetStrDate(currentHandOut.HandOutDateTime);
                                xmlKeyHolder.HandInDate = GetStrDate(currentHandOut.HandInDateTime);

                                keyHandOuts.CurrentKeyHolder = xmlKeyHolder;
                            }
                            else
                            {
                                XMLHandOutKeyHolder xmlKeyHolder = new XMLHandOutKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(currentHandOut);
                                xmlKeyHolder.Ref = currentHandOut.IDPerson.ToString();
                                xmlKeyHolder.HandOutDate = GetStrDate(currentHandOut.HandOutDateTime);

                                keyHandOuts.KeyHolders.Add(xmlKeyHolder);

                                xmlKeyHolder = new XMLHandOutKeyHolder();
                                xmlKeyHolder.KeyHolderType = GetKeyHolderType(currentHandOut);
                                xmlKeyHolder.Ref = currentHandOut.IDPerson.ToString();
                                xmlKeyHolder.HandInDate = GetStrDate(currentHandOut.HandOutDateTime);

                                keyHandOuts.KeyHolders.Add(xmlKeyHolder);
                            }
                        }

                        // A key that ends up with no current holder and no history records is left
                        // out. For example, all its closed hand-outs may have referred to deleted
                        // persons.
                        if ((currentHandOut == null) && (keyHandOuts.KeyHolders.Count == 0))
                        {
                            continue;
                        }

                        Data.KeyHandOuts.Add(keyHandOuts);
                    }
                }
            }
        }

        /// <summary>
        /// Exports, under UnprogrammedElements, the key groups that GenerateKeyGroups skipped:
        /// those with a zero or negative CLIQGroup or a non-None status. They are built the same
        /// way, except for GR.
        /// </summary>
        private void GenerateUnprogrammedKeyGroups()
        {
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IKeyLinesService keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();

            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsBySystem(IDSystem);
            for (int kgi = 0; kgi < keyGroups.Count; kgi++)
            {
                KeyGroup keyGroup = keyGroups[kgi];
                // This is the exact inverse of the test in GenerateKeyGroups, so each group is
                // exported once across both sections.
                if (IsKeyGroupSkipped(keyGroup))
                {
                    XMLKeyGroup keyGroupData = new XMLKeyGroup();

                    KeyLine keyLine = keyLinesService.GetKeyLineByID(IDSystem, keyGroup.IDKeyLine);

                    keyGroupData.ID = keyGroup.IDExternal.ToString();
                    if (keyGroup.Name.Trim() != "")
                    {
                        keyGroupData.Name = keyGroup.Name;
                    } 
                    else
                    {
                        keyGroupData.Name = keyLine.IDExternal.ToString() + "|" + keyGroup.CLIQGroup.ToString();
                    }

                    keyGroupData.DeviceType = XMLKeyDeviceType.NK;
                    if (keyGroup.CLIQFCode == CLIQAPIFCode.DynamicKey)
                    {
                        keyGroupData.DeviceType = XMLKeyDeviceType.TK;
                    }
                    if (keyGroup.CLIQFCode == CLIQAPIFCode.NormalKey)
                    {
                        keyGroupData.DeviceType = XMLKeyDeviceType.NK;
                    }

                    // Unprogrammed groups always get GR 65535 instead of their stored CLIQGroup,
                    // which may be zero or negative here.
                    keyGroupData.GR = 65535;

                    keyGroupData.KeyCuttingReference.Ref = keyLine.IDExternal.ToString();
                    keyGroupData.BrokenSID = keyGroup.GroupSIDWrong;

                    Data.UnprogrammedElements.KeyGroups.Add(keyGroupData);
                }
            }
        }

        /// <summary>
        /// Exports, under UnprogrammedElements, electronic cylinders that are not manual and have
        /// no Functional side. Group and UID are fixed at 65535, the firmware block is always
        /// written, and each electronic side gets tags describing its planned access.
        /// </summary>
        private void GenerateUnprogrammedCylinders()
        {
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            ICLIQCylinderGroupsService cliqCylinderGroupsService = ServiceLocator.Current.GetService<ICLIQCylinderGroupsService>();

            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(IDSystem);
            for (int i = 0; i < cylinders.Count; i++)
            {
                Cylinder cylinder = cylinders[i];

                // Kept cylinders are electronic, not manual, and have neither side in Functional
                // mode. This set differs from the inverse of IsCylinderSkipped: an electronic
                // cylinder with a Functional side but zero groups is in neither section.
                if (!IsCylinderSkippedPlanned(cylinder))
                {
                    XMLCylinder xmlCylinderData = new XMLCylinder();

                    xmlCylinderData.ID = cylinder.IDExternal.ToString();
                    if (cylinder.Name.Trim() != "")
                    {
                        xmlCylinderData.Name = cylinder.Name;
                    }
                    else
                    {
                        if (cylinder.Marking.Trim() != "")
                        {
                            xmlCylinderData.Name = cylinder.Marking;
                        }
                        else
                        {
                            xmlCylinderData.Name = cylinder.IDExternal.ToString();
                        }
                    }

                    if (cylinder.Marking.Trim() != "")
                    {
                        xmlCylinderData.Marking = cylinder.Marking;
                    }
                    else
                    {
                        xmlCylinderData.Marking = cylinder.IDExternal.ToString();
                    }

                    if (cylinder.ArticleNumber.Trim() != "")
                    {
                        xmlCylinderData.Model = cylinder.ArticleNumber;
                    }

                    if (cylinder.SecondName.Trim() != "")
                    {
                        xmlCylinderData.SecondName = cylinder.SecondName;
                    }

                    if (cylinder.AltMarking.Trim() != "")
                    {
                        xmlCylinderData.SecondMarking = cylinder.AltMarking;
                    }

                    xmlCylinderData.InventoryStatus = XMLInventoryStatus.InStock;
                    if (cylinder.Status == CylinderStatus.Installed)
                    {
                        xmlCylinderData.InventoryStatus = XMLInventoryStatus.Installed;
                    }

                    if (cylinder.Status == CylinderStatus.Broken)
                    {
                        xmlCylinderData.Broken = true;
                    }

                    List<KeyLine> authorisedKeyLines = GetAuthorisedKeyLines(cylinder);
                    for (int alKey = 0; alKey < authorisedKeyLines.Count; alKey++)
                    {
                        KeyLine localKeyLine = authorisedKeyLines[alKey];

                        XMLAuthorisedKeyCutting xmlAuthorisedKeyCutting = new XMLAuthorisedKeyCutting();
                        xmlAuthorisedKeyCutting.Ref = localKeyLine.IDExternal.ToString();
                        xmlCylinderData.AuthorisedKeyCuttings.Add(xmlAuthorisedKeyCutting);
                    }

                    // Unlike GenerateCylinders, None is not in this list. Here a None cylinder
                    // gets a KeyLess side A from the next branch.
                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType.M_, ElvoTor.Types.Cylinders.CylinderType.MM, ElvoTor.Types.Cylinders.CylinderType.E_, ElvoTor.Types.Cylinders.CylinderType.EM, ElvoTor.Types.Cylinders.CylinderType.ME, ElvoTor.Types.Cylinders.CylinderType.EE))
                    {
                        if (cylinder.LengthA.Trim() != "")
                        {
                            xmlCylinderData.SideA.Length = cylinder.LengthA;
                        }

                        if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType.E_, ElvoTor.Types.Cylinders.CylinderType.EM, ElvoTor.Types.Cylinders.CylinderType.EE))
                        {
                            xmlCylinderData.SideA.PlugType = XMLCylinderPlugType.Electronic;

                            xmlCylinderData.SideA.ElectronicPlug.DeviceType = XMLCylinderDeviceType.CONSTRUCTION_LOCK;
                            // Unprogrammed plugs always export 65535 for both GR and UID, whatever
                            // values the cylinder stores.
                            xmlCylinderData.SideA.ElectronicPlug.GR = 65535;
                            xmlCylinderData.SideA.ElectronicPlug.UID = 65535;

                            // There is no fallback to the cylinder-wide ASICVersion here: major 0
                            // falls below 10 and becomes ASIC_1.
                            if (cylinder.FirmwareVersionA.Major < 10)
                            {
                                xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_1;
                            }
                            else if (cylinder.FirmwareVersionA.Major < 25)
                            {
                                xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_2;
                            }
                            else
                            {
                                xmlCylinderData.SideA.ElectronicPlug.ASICVersion = XMLASICVersion.GEN_3;
                            }

                            xmlCylinderData.SideA.ElectronicPlug.BrokenSID = cylinder.GroupSIDWrong;

                            xmlCylinderData.SideA.ElectronicPlug.ElectronicPlugConfiguration = new XMLElectronicPlugConfiguration();
                            xmlCylinderData.SideA.ElectronicPlug.ElectronicPlugConfiguration.COptions = GetCOptionsAsString(cylinder.COptionsA);

                            if (cylinder.IDCLIQCylinderGroupSideA != 0)
                            {
                                xmlCylinderData.SideA.ElectronicPlug.CylinderGroupRef = new XMLCylinderGroupRef();
                                xmlCylinderData.SideA.ElectronicPlug.CylinderGroupRef.Ref = cliqCylinderGroupsService.GetCLIQCylinderGroupByID(cylinder.IDSystem, cylinder.IDCLIQCylinderGroupSideA).IDExternal;
                            }

                            // The firmware element is always written for unprogrammed plugs,
                            // including version 0.0.
                            xmlCylinderData.SideA.ElectronicPlug.Firmware = new XMLCylinderFirmwareInformation();
                            xmlCylinderData.SideA.ElectronicPlug.Firmware.Version.Major = cylinder.FirmwareVersionA.Major;
                            xmlCylinderData.SideA.ElectronicPlug.Firmware.Version.Minor = cylinder.FirmwareVersionA.Minor;
                            xmlCylinderData.SideA.ElectronicPlug.Firmware.Version.Stamp = cylinder.FirmwareVersionA.Stamp;

                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes = new XMLListSizes();
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.LOAKMaxSize = cylinder.ListSizesA.LOAKMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.LOUKMaxSize = cylinder.ListSizesA.LOUKMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.NATMaxSize = cylinder.ListSizesA.NATMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.FATMaxSize = cylinder.ListSizesA.FATMaxSize;
                            xmlCylinderData.SideA.ElectronicPlug.CylinderListSizes.SysLogMaxSize = cylinder.ListSizesA.SysLogMaxSize;

                            // Adds the tags "_cldp_side_A_" and "_cldp_side_A_2_", followed by one
                            // tag per key group and per LOAK or LOUK user key for side A; see
                            // CheckCylinderExtraTags.
                            CheckCylinderExtraTags(xmlCylinderData, cylinder, LockchartAccessSide.A);
                        }
                        else
                        {
                            xmlCylinderData.SideA.PlugType = XMLCylinderPlugType.Mechanical;
                        }
                    }

                    // None is listed here with _M and _E, so an unprogrammed None cylinder is
                    // KeyLess on both sides.
                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType._M, ElvoTor.Types.Cylinders.CylinderType._E, ElvoTor.Types.Cylinders.CylinderType.None))
                    {
                        if (cylinder.LengthA.Trim() != "")
                        {
                            xmlCylinderData.SideA.Length = cylinder.LengthA;
                        }
                        xmlCylinderData.SideA.PlugType = XMLCylinderPlugType.KeyLess;
                    }

                    // M_, E_ and None have no plug on side B, which is marked KeyLess.
                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType.M_, ElvoTor.Types.Cylinders.CylinderType.E_, ElvoTor.Types.Cylinders.CylinderType.None))
                    {
                        if (cylinder.LengthB.Trim() != "")
                        {
                            xmlCylinderData.SideB.Length = cylinder.LengthB;
                        }
                        xmlCylinderData.SideB.PlugType = XMLCylinderPlugType.KeyLess;
                    }

                    if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType._M, ElvoTor.Types.Cylinders.CylinderType._E, ElvoTor.Types.Cylinders.CylinderType.MM, ElvoTor.Types.Cylinders.CylinderType.EM, ElvoTor.Types.Cylinders.CylinderType.ME, ElvoTor.Types.Cylinders.CylinderType.EE))
                    {
                        if (cylinder.LengthB.Trim() != "")
                        {
                            xmlCylinderData.SideB.Length = cylinder.LengthB;
                        }

                        if (IsCylinderType(cylinder.Type, ElvoTor.Types.Cylinders.CylinderType._E, ElvoTor.Types.Cylinders.CylinderType.ME, ElvoTor.Types.Cylinders.CylinderType.EE))
                        {
                            xmlCylinderData.SideB.PlugType = XMLCylinderPlugType.Electronic;

                            xmlCylinderData.SideB.ElectronicPlug.DeviceType = XMLCylinderDeviceType.CONSTRUCTION_LOCK;
                            xmlCylinderData.SideB.ElectronicPlug.GR = 65535;
                            xmlCylinderData.SideB.ElectronicPlug.UID = 65535;

                            if (cylinder.FirmwareVersionB.Major < 10)
                            {
                                xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_1;
                            }
                            else if (cylinder.FirmwareVersionB.Major < 25)
                            {
                                xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.ASIC_2;
                            }
                            else
                            {
                                xmlCylinderData.SideB.ElectronicPlug.ASICVersion = XMLASICVersion.GEN_3;
                            }

                            xmlCylinderData.SideB.ElectronicPlug.BrokenSID = cylinder.GroupSIDWrong;

                            xmlCylinderData.SideB.ElectronicPlug.ElectronicPlugConfiguration = new XMLElectronicPlugConfiguration();
                            xmlCylinderData.SideB.ElectronicPlug.ElectronicPlugConfiguration.COptions = GetCOptionsAsString(cylinder.COptionsB);

                            if (cylinder.IDCLIQCylinderGroupSideB != 0)
                            {
                                xmlCylinderData.SideB.ElectronicPlug.CylinderGroupRef = new XMLCylinderGroupRef();
                                xmlCylinderData.SideB.ElectronicPlug.CylinderGroupRef.Ref = cliqCylinderGroupsService.GetCLIQCylinderGroupByID(cylinder.IDSystem, cylinder.IDCLIQCylinderGroupSideB).IDExternal;
                            }

                            xmlCylinderData.SideB.ElectronicPlug.Firmware = new XMLCylinderFirmwareInformation();
                            xmlCylinderData.SideB.ElectronicPlug.Firmware.Version.Major = cylinder.FirmwareVersionB.Major;
                            xmlCylinderData.SideB.ElectronicPlug.Firmware.Version.Minor = cylinder.FirmwareVersionB.Minor;
                            xmlCylinderData.SideB.ElectronicPlug.Firmware.Version.Stamp = cylinder.FirmwareVersionB.Stamp;

                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes = new XMLListSizes();
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.LOAKMaxSize = cylinder.ListSizesB.LOAKMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.LOUKMaxSize = cylinder.ListSizesB.LOUKMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.NATMaxSize = cylinder.ListSizesB.NATMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.FATMaxSize = cylinder.ListSizesB.FATMaxSize;
                            xmlCylinderData.SideB.ElectronicPlug.CylinderListSizes.SysLogMaxSize = cylinder.ListSizesB.SysLogMaxSize;

                            CheckCylinderExtraTags(xmlCylinderData, cylinder, LockchartAccessSide.B);
                        }
                        else
                        {
                            xmlCylinderData.SideB.PlugType = XMLCylinderPlugType.Mechanical;
                        }
                    }

                    // Planned status still only adds FuturePlanned. The record lands in the
                    // unprogrammed section because of the programming mode, not because of this
                    // status.
                    if (cylinder.Status == CylinderStatus.Planned)
                    {
                        xmlCylinderData.FuturePlanned = true;
                    }

                    // Records go to UnprogrammedElements.Cylinders, never to the main Cylinders
                    // section.
                    Data.UnprogrammedElements.Cylinders.Add(xmlCylinderData);
                }
            }
        }

        /// <summary>
        /// Exports, under UnprogrammedElements, the C-keys that are not Functional and the user
        /// keys that are not Functional. C-keys keep their stored UID when non-zero, while user
        /// keys always get UID 65535. Dynamic user keys also get one tag per cylinder that their
        /// planned access would open.
        /// </summary>
        private void GenerateUnprogrammedElectronicKeys()
        {
            
            ObservableCollection<CKey> cKeys = ServiceLocator.Current.GetService<ICKeysService>().GetCKeysBySystem(IDSystem);
            int totalCKeys = cKeys.Count;
            for (int cKeyIndex = 0; cKeyIndex < totalCKeys; cKeyIndex++)
            {
                CKey cKey = cKeys[cKeyIndex];
                // This is the complement of the C-key filter in GenerateElectronicKeys only in
                // part: Functional C-keys with a zero group or UID appear in neither section.
                if (cKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                {
                    XMLElectronicKey localKey = new XMLElectronicKey();

                    localKey.ID = CreateIdCKey(cKey);
                    if (cKey.Name.Trim() != "")
                    {
                        localKey.Name = cKey.Name;
                    }
                    else
                    {
                        if (cKey.Marking.Trim() != "")
                        {
                            localKey.Name = cKey.Marking;
                        }
                        else
                        {
                            localKey.Name = CreateIdCKey(cKey);
                        }
                    }

                    if (cKey.Marking.Trim() != "")
                    {
                        localKey.Marking = cKey.Marking;
                    }
                    else
                    {
                        localKey.Marking = CreateIdCKey(cKey);
                    }

                    localKey.Lost = IsCKeyLost(cKey);
                    localKey.Broken = IsCKeyBroken(cKey);
                    // The header group reference follows the same rule as for programmed C-keys:
                    // group 1 goes to "0xffff01" and any other group to "0xffff00".
                    localKey.KeyGroupReference.Ref = "0xffff00";
                    if (cKey.CLIQGroup == 1)
                    {
                        localKey.KeyGroupReference.Ref = "0xffff01";
                    }
                    // A zero UID is written as 65535, and any other stored UID is kept.
                    if (cKey.CLIQUID != 0)
                    {
                        localKey.UID = cKey.CLIQUID;
                    } else
                    {
                        localKey.UID = 65535;
                    }

                    if (cKey.FirmwareVersion.Major < 10)
                    {
                        localKey.ASICVersion = XMLASICVersion.ASIC_1;
                    }
                    else if (cKey.FirmwareVersion.Major < 25)
                    {
                        localKey.ASICVersion = XMLASICVersion.ASIC_2;
                    }
                    else
                    {
                        localKey.ASICVersion = XMLASICVersion.GEN_3;
                    }

                    // Quartz is set for every unprogrammed C-key. Firmware, capabilities and list
                    // sizes are not written for them.
                    localKey.Quartz = true;

                    if (cKey.Status == CKeyStatus.Planned)
                    {
                        localKey.FuturePlanned = true;
                    }

                    Data.UnprogrammedElements.ElectronicKeys.Add(localKey);
                }
            }

            // The user-key pass of the unprogrammed section. It re-reads the same services used by
            // GenerateElectronicKeys.
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();

            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);
            for (int i = 0; i < electronicKeys.Count; i++)
            {
                ElectronicKey kKey = electronicKeys[i];

                // IsCKeySkipped returns true for Functional keys, so only non-Functional user keys
                // are kept. This is the exact inverse of the programming-mode part of
                // IsKeySkipped.
                if (!IsCKeySkipped(kKey))
                {
                    XMLElectronicKey keyData = new XMLElectronicKey();

                    keyData.IsUserKey = true;

                    keyData.ID = kKey.IDExternal.ToString();
                    if (kKey.Name.Trim() != "")
                    {
                        keyData.Name = kKey.Name;
                    }
                    else
                    {
                        if (kKey.Marking.Trim() != "")
                        {
                            keyData.Name = kKey.Marking;
                        }
                        else
                        {
                            keyData.Name = CreateIdEKey(kKey);
                        }
                    }

                    if (kKey.Marking.Trim() != "")
                    {
                        keyData.Marking = kKey.Marking;
                    }
                    else
                    {
                        keyData.Marking = CreateIdEKey(kKey);
                    }

                    if (kKey.Status == KeyStatus.Lost)
                    {
                        keyData.Lost = true;
                    }
                    if (kKey.Status == KeyStatus.Broken)
                    {
                        keyData.Broken = true;
                    }

                    if (kKey.AltMarking.Trim() != "")
                    {
                        keyData.SecondMarking = kKey.AltMarking;
                    }

                    KeyGroup keyGroup = keyGroupsService.GetKeyGroupByID(IDSystem, kKey.IDKeyGroup);
                    if (keyGroup != null)
                    {
                        keyData.KeyGroupReference.Ref = keyGroup.IDExternal.ToString();
                    }

                    // Unprogrammed user keys always get UID 65535, whatever value is stored.
                    keyData.UID = 65535;

                    // The ASIC version uses the same thresholds as the programmed pass (10 and
                    // 25), but no capabilities, validity or schedule are exported here.
                    if (kKey.FirmwareVersion.Major < 10)
                    {
                        keyData.ASICVersion = XMLASICVersion.ASIC_1;
                    }
                    else
                    {
                        if (kKey.FirmwareVersion.Major < 25)
                        {
                            keyData.ASICVersion = XMLASICVersion.ASIC_2;
                        }
                        else
                        {
                            keyData.ASICVersion = XMLASICVersion.GEN_3;
                        }

                    }

                    keyData.Quartz = true;
                    if (kKey.DeviceType == KeyDeviceType.NormalKey)
                    {
                        keyData.Quartz = false;
                    }

                    keyData.Firmware.Version.Major = kKey.FirmwareVersion.Major;
                    keyData.Firmware.Version.Minor = kKey.FirmwareVersion.Minor;
                    keyData.Firmware.Version.Stamp = kKey.FirmwareVersion.Stamp;

                    if (kKey.LOALMaxSize != 0)
                    {
                        keyData.ListSizes.LOALMaxSize = kKey.LOALMaxSize;
                    }

                    // ScheduleMaxSize is copied only when non-zero. Unlike the programmed pass
                    // there is no default of 32 for keys with quartz.
                    if (kKey.ScheduleMaxSize != 0)
                    {
                        keyData.ListSizes.ScheduleMaxSize = kKey.ScheduleMaxSize;
                    }                    

                    if (kKey.Status == KeyStatus.Planned)
                    {
                        keyData.FuturePlanned = true;
                    }

                    // Only DynamicKey devices get cylinder tags, built from their own Accesses
                    // row; see CheckCylinderExtraTags(XMLElectronicKey, ElectronicKey).
                    if (kKey.DeviceType == KeyDeviceType.DynamicKey)
                    {
                        CheckCylinderExtraTags(keyData, kKey);
                    }

                    Data.UnprogrammedElements.ElectronicKeys.Add(keyData);
                }
            }
        }

        /// <summary>
        /// Same shape as GenerateKeyAccesses, but for dynamic user keys that are not Functional,
        /// and writing into PlannedAuthorisations.KeyAccesses. Cylinders are not filtered by a skip
        /// rule here, so any electronic cylinder can appear.
        /// </summary>
        private void GenerateUnprogrammedKeyAccesses()
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(IDSystem);

            
            int totalKeys = electronicKeys.Count;
            int totalCylinders = cylinders.Count;
            for (int keyIndex = 0; keyIndex < totalKeys; keyIndex++)
            {
                ElectronicKey kKey = electronicKeys[keyIndex];

                // IsCKeySkipped keeps only non-Functional keys, the reverse of the main key-access
                // section.
                if (!IsCKeySkipped(kKey))
                {
                    if (kKey.DeviceType == KeyDeviceType.DynamicKey)
                    {
                        Accesses kKeyAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, kKey.ID);

                        XMLKeyAccess keyAccess = new XMLKeyAccess();
                        keyAccess.Ref = kKey.IDExternal.ToString();

                        for (int cyIndex = 0; cyIndex < totalCylinders; cyIndex++)
                        {
                            Cylinder cylinder = cylinders[cyIndex];
                            // There is no IsCylinderSkipped check here. Every cylinder with an
                            // electronic plug is considered.
                            if (IsElectricCylinder(cylinder))
                            {
                                if (IsAccessLOAL(cylinder, LockchartAccessSide.A))
                                {
                                    if (IsAuthorisedForKeyToCylinder(kKeyAccesses, cylinder.AccessesIndex, LockchartAccessSide.A))
                                    {
                                        XMLAuthorisedCylinder authorisedCylinder = new XMLAuthorisedCylinder();
                                        authorisedCylinder.Ref = cylinder.IDExternal.ToString();
                                        authorisedCylinder.Side = "A";
                                        keyAccess.LOALCylinders.Add(authorisedCylinder);
                                    }
                                }
                                if (IsAccessLOAL(cylinder, LockchartAccessSide.B))
                                {
                                    if (IsAuthorisedForKeyToCylinder(kKeyAccesses, cylinder.AccessesIndex, LockchartAccessSide.B))
                                    {
                                        XMLAuthorisedCylinder authorisedCylinder = new XMLAuthorisedCylinder();
                                        authorisedCylinder.Ref = cylinder.IDExternal.ToString();
                                        authorisedCylinder.Side = "B";
                                        keyAccess.LOALCylinders.Add(authorisedCylinder);
                                    }
                                }
                            }
                        }
                        

                        // As in the main section, a key with no authorised cylinder side produces
                        // no record.
                        if (keyAccess.LOALCylinders.Count > 0)
                        {
                            Data.UnprogrammedElements.PlannedAuthorisations.KeyAccesses.Add(keyAccess);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Writes planned cylinder accesses for the cylinders exported by
        /// GenerateUnprogrammedCylinders, using the same single-plug and per-side split as
        /// GenerateCylinderAccesses. The single-plug branch reuses the filtered helpers. The
        /// per-side branch uses the CheckCylinderExtraTags overloads, which apply no skip filter to
        /// groups or keys.
        /// </summary>
        private void GenerateUnprogrammedCylinderAccesses()
        {
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(IDSystem);
            int totalCylinders = cylinders.Count;
            for (int cyIndex = 0; cyIndex < totalCylinders; cyIndex++)
            {
                Cylinder cylinder = cylinders[cyIndex];
                // This uses the same filter as GenerateUnprogrammedCylinders, so each Ref matches
                // an unprogrammed cylinder record.
                if (!IsCylinderSkippedPlanned(cylinder))
                {
                    if (IsElectricCylinder(cylinder))
                    {
                        // As in the main section, only E_ and _E reach this branch, and they are
                        // written as a single side-A record.
                        if (IsAccessesElectricCylinder(cylinder))
                        {
                            XMLCylinderAccess cylinderAccess = new XMLCylinderAccess();
                            cylinderAccess.Ref = cylinder.IDExternal.ToString();
                            cylinderAccess.Side = XMLCylinderSideType.A;

                            // Header groups are added without the 65530 check used in the main
                            // section. Unprogrammed plugs are exported with GR 65535.
                            XMLAuthorisedKeyGroup authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                            authorisedKeyGroup.Ref = "0xffff00";
                            cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);

                            authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                            authorisedKeyGroup.Ref = "0xffff01";
                            cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);

                            // These helpers skip groups and keys that are not exported in the main
                            // sections, unlike the helpers used in the per-side branch below.
                            GenerateAccessGroupsToCylinder(cylinderAccess, cylinder, LockchartAccessSide.A);
                            GenerateAccessElecKeyToCylinder(cylinderAccess, cylinder, LockchartAccessSide.A);

                            Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Add(cylinderAccess);
                        }
                        else
                        {
                            // EM, ME and EE get one record per electronic side, checked in order A
                            // then B.
                            for (int loopSide = 0; loopSide < 2; loopSide++)
                            {
                                LockchartAccessSide side = LockchartAccessSide.A;
                                XMLCylinderSideType sideType = XMLCylinderSideType.A;
                                if (loopSide == 1)
                                {
                                    side = LockchartAccessSide.B;
                                    sideType = XMLCylinderSideType.B;
                                }

                                if (IsAccessLOAL(cylinder, side))
                                {
                                    XMLCylinderAccess cylinderAccess = new XMLCylinderAccess();
                                    cylinderAccess.Ref = cylinder.IDExternal.ToString();
                                    cylinderAccess.Side = sideType;

                                    XMLAuthorisedKeyGroup authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                                    authorisedKeyGroup.Ref = "0xffff00";
                                    cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);

                                    authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                                    authorisedKeyGroup.Ref = "0xffff01";
                                    cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);

                                    // These overloads add every group with ON or Minus and every
                                    // key meeting the LOAK or LOUK rule, with no IsKeyGroupSkipped
                                    // or IsKeySkipped filter. The lists can therefore include
                                    // groups and keys that are themselves unprogrammed.
                                    CheckCylinderExtraTagsAccessKeyGroup(cylinderAccess, cylinder, side);
                                    CheckCylinderExtraTagsAccessElecKey(cylinderAccess, cylinder, side);

                                    Data.UnprogrammedElements.PlannedAuthorisations.CylinderAccesses.Add(cylinderAccess);
                                }
                            }                            
                        }
                    }
                }
            }
        }

        // Aux functions
        private bool IsRemote(byte[] cliqSecInfo)
        {
            // Returns true only when the byte at index 1 of the decoded security info lies between
            // 81 and 84 inclusive. The array must hold at least two bytes, or the index throws.
            if (cliqSecInfo[1] >= 81)
            {
                if (cliqSecInfo[1] <= 84)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps each configured AA code to the XML enum member of the same meaning, one case per
        /// code.
        /// </summary>
        private XMLAACompany ConvertAACode(CLIQAACode aaCode)
        {
            switch(aaCode)
            {
                case CLIQAACode.Renvetec: return XMLAACompany.RENVETEC;
                case CLIQAACode.Belderia: return XMLAACompany.BELDERIA;
                case CLIQAACode.IKON: return XMLAACompany.IKON;
                case CLIQAACode.Vachette: return XMLAACompany.VACHETTE;
                case CLIQAACode.SOLID: return XMLAACompany.SOLID;
                case CLIQAACode.Medeco: return XMLAACompany.MEDECO;
                case CLIQAACode.Sargent: return XMLAACompany.SARGENT;
                case CLIQAACode.Arrow: return XMLAACompany.ARROW;
                case CLIQAACode.Laperche: return XMLAACompany.LAPERCHE;
                case CLIQAACode.TrioVing: return XMLAACompany.TRIOVING;
                case CLIQAACode.Ruko: return XMLAACompany.RUKO;
                case CLIQAACode.Mul_T_Lock: return XMLAACompany.MUL_T_LOCK;
                case CLIQAACode.RENVETEC_US: return XMLAACompany.RENVETEC_US;
                case CLIQAACode.RENVETEC_UK: return XMLAACompany.RENVETEC_UK;
                case CLIQAACode.RENVETEC_Balt: return XMLAACompany.RENVETEC_BALT;
                case CLIQAACode.Medeco_Canada: return XMLAACompany.MEDECO_CANADA;
                case CLIQAACode.FAB: return XMLAACompany.FAB;
                case CLIQAACode.AAJapan: return XMLAACompany.AA_JAPAN;
                case CLIQAACode.Tesa: return XMLAACompany.TESA;
                case CLIQAACode.AANewZealand: return XMLAACompany.AA_NEW_ZEALAND;
                case CLIQAACode.AAAustralia: return XMLAACompany.AA_AUSTRALIA;
                case CLIQAACode.AASingapore: return XMLAACompany.AA_SINGAPORE;
                case CLIQAACode.AAHongKong: return XMLAACompany.AA_HONG_KONG;
                case CLIQAACode.AAChina: return XMLAACompany.AA_CHINA;
                case CLIQAACode.AAIndia: return XMLAACompany.AA_INDIA;
                case CLIQAACode.Keso: return XMLAACompany.KESO;
                case CLIQAACode.CorbinRusswin: return XMLAACompany.CORBIN_RUSSWIN;
            }
            // Any code without a case, including values added to CLIQAACode later, falls through
            // to UNSPECIFIED instead of failing.
            return XMLAACompany.UNSPECIFIED;
        }

        /// <summary>
        /// Builds the MKS identifier as the numeric value of the configured AA code, a "|"
        /// separator, and the current system's number.
        /// </summary>
        private string GetMKSID()
        {
            IConfigurationService configurationService = ServiceLocator.Current.GetService<IConfigurationService>();
            // The enum is cast to int, so the identifier holds the numeric code rather than the
            // code's name.
            return ((int)configurationService.Configuration.AACode.Value).ToString() + "|" + ProgramContext.Current.System.CurrentSystem.SystemNumber;
        }

        /// <summary>
        /// Builds a remote device ID from a type code, its group and its UID. WallPD and any
        /// unknown type use 38, and MobilePD uses 39. For example, a mobile device in group 2 with
        /// UID 15 gives "39-2-15".
        /// </summary>
        private string CreateIDRemotePD(RemotePD remotePD)
        {
            int cliqType = 38;
            if (remotePD.Type == ElvoTor.Types.RemotePDs.RemotePDType.WallPD)
            {
                cliqType = 38;
            }
            if (remotePD.Type == ElvoTor.Types.RemotePDs.RemotePDType.MobilePD)
            {
                cliqType = 39;
            }
            // The numbers are plain decimal ToString values joined with "-", so the ID is unique
            // only as long as each group and UID pair is unique per type.
            return cliqType.ToString() + "-" + remotePD.CLIQGroup.ToString() + "-" + remotePD.CLIQUID.ToString();
        }

        /// <summary>
        /// Splits a hex address string into two-character pairs joined by "-": "AABBCC" becomes
        /// "AA-BB-CC". The input is used as given, with no trimming or validation.
        /// </summary>
        private string AddressSewingMachine(string strAddress)
        {
            
	        int counter;
	        int total;

            System.Text.StringBuilder sb = new StringBuilder();

            // The pair count uses integer division, so an odd trailing character is dropped:
            // "ABCDE" becomes "AB-CD".
            total = strAddress.Length / 2;
	        
            for (counter = 0; counter < total; counter++)
	        {
                string auxStr = strAddress.Substring(counter * 2, 2);
                sb.Append(auxStr);
                // A dash goes after every pair except the last, so there is never a trailing
                // separator.
                if (counter < total -1 )
                {
                    sb.Append("-");
                }
            }

	        return sb.ToString();
        }

        /// <summary>
        /// Returns the key lines that have a non-empty cell in this cylinder's column in any
        /// Accesses row of type KeyLine. Key lines that no longer exist or were created manually
        /// are left out, which keeps the result consistent with GenerateKeyCuttings.
        /// </summary>
        private List<KeyLine> GetAuthorisedKeyLines(Cylinder cylinder)
        {
            List<KeyLine> autKeys = new List<KeyLine>();

            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            IKeyLinesService keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();

            // This reads every Accesses row of the system on each call, so the cost grows with
            // rows × cylinders.
            ObservableCollection<Accesses> localAccess = accessesService.GetAccessesBySystem(IDSystem);
            for (int i=0;i< localAccess.Count; i++)
            {
                Accesses localAcc = localAccess[i];
                if (localAcc.ID.KeyType == AccessesKeyType.KeyLine)
                {
                    // The single-argument GetAccess reads the column without naming a side.
                    // Whatever it returns must be non-empty for the key line to count.
                    if (!localAcc.GetAccess(cylinder.AccessesIndex).IsEmpty())
                    {
                        KeyLine keyLine = keyLinesService.GetKeyLineByID(IDSystem, localAcc.ID.IDKey);
                        if (keyLine != null)
                        {
                            // Manual key lines are excluded because GenerateKeyCuttings does not
                            // export them, and a reference to one would dangle.
                            if (keyLine.CreationMode != KeyCreationMode.Manually)
                            {
                                autKeys.Add(keyLine);
                            }
                        }
                    }
                }
            }

            return autKeys;
        }

        /// <summary>
        /// Same scan as the cylinder overload, but on the cylinder group's AccessesIndex and
        /// without the manual-creation filter.
        /// </summary>
        private List<KeyLine> GetAuthorisedKeyLines(CLIQCylinderGroup cliqCylinderGroup)
        {
            List<KeyLine> autKeys = new List<KeyLine>();

            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            IKeyLinesService keyLinesService = ServiceLocator.Current.GetService<IKeyLinesService>();

            ObservableCollection<Accesses> localAccess = accessesService.GetAccessesBySystem(IDSystem);
            for (int i = 0; i < localAccess.Count; i++)
            {
                Accesses localAcc = localAccess[i];
                if (localAcc.ID.KeyType == AccessesKeyType.KeyLine)
                {
                    if (!localAcc.GetAccess(cliqCylinderGroup.AccessesIndex).IsEmpty())
                    {
                        KeyLine keyLine = keyLinesService.GetKeyLineByID(IDSystem, localAcc.ID.IDKey);
                        if (keyLine != null)
                        {
                            // Any existing key line is accepted here, including manual ones.
                            autKeys.Add(keyLine);
                        }
                    }
                }
            }

            return autKeys;
        }

        /// <summary>
        /// Returns true when localType equals any of the listed types. CompareTo(...) == 0 acts as
        /// an equality test, and an empty list returns false.
        /// </summary>
        private bool IsCylinderType(ElvoTor.Types.Cylinders.CylinderType localType, params ElvoTor.Types.Cylinders.CylinderType[] typesToCompare)
        {
            for (int i=0;i< typesToCompare.Length; i++)
            {
                // The scan returns at the first match, so the order of the listed types does not
                // affect the result.
                if (localType.CompareTo(typesToCompare[i]) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps the stored ASIC byte to the XML enum: 1 gives ASIC_1, 2 gives ASIC_2, and every
        /// other value gives GEN_3. The cylinder code above applies the same mapping inline.
        /// </summary>
        private XMLASICVersion ConvertToXMLASICVersion(byte asicVersion)
        {
            if (asicVersion == 1)
            {
                return XMLASICVersion.ASIC_1;
            }
            else if (asicVersion == 2)
            {
                return XMLASICVersion.ASIC_2;
            }
            return XMLASICVersion.GEN_3;
        }

        /// <summary>
        /// Null gives an empty string, and longer strings are cut to maxLength characters. For
        /// example, with 49 a 60-character name keeps its first 49.
        /// </summary>
        private string SafeFirstSubString(string value, int maxLength)
        {
            if (value == null)
            {
                return "";
            }

            if (value.Length <= maxLength)
            {
                return value;
            }
            return value.Substring(0, maxLength);
        }

        /// <summary>
        /// Cuts a string to at most maxLength characters: a 150-character note with a limit of 100
        /// keeps its first 100. A null value throws, so callers must pass a real string.
        /// </summary>
        private string SafeSubString(string value, int maxLength)
        {
            return value.Substring(0, Math.Min(value.Length, maxLength));
        }

        private string SaftyEmail(string email)
        {
            if (email == null)
            {
                return "";
            }

            if (email.Trim() == "")
            {
                return "";
            }

            // IndexOf finds the first '@'. Index 0 (nothing before it) and -1 (no '@') both fail
            // the atPos < 1 test.
            int atPos = email.IndexOf('@');
            if (atPos < 1)
            {
                return "";
            }

            string firstPart = email.Substring(0, atPos - 1);
            string secondPart = email.Substring(atPos + 1);

            if (secondPart.Length < 4)
            {
                return "";
            }

            // These two characters decide the ending length: a '.' third from last allows a
            // two-letter ending such as ".de", and a '.' fourth from last allows a three-letter
            // ending such as ".com".
            char aPos = secondPart[secondPart.Length - 3];
            char bPos = secondPart[secondPart.Length - 4];

            // If neither position holds a dot, the ending is not two or three letters long and the
            // address is rejected.
            if (aPos != '.')
            {
                if (bPos != '.')
                {
                    return "";
                }
            }

            // A three-letter ending also needs at least one character before its dot. ".com"
            // alone, four characters long, fails here.
            if (bPos == '.')
            {
                if (secondPart.Length < 5)
                {
                    return "";
                }
            }

            // Each of these characters in the domain rejects the address, including '-':
            // "a@my-site.com" becomes empty. The local part before '@' is not checked.
            atPos = secondPart.IndexOf('#');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('$');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('%');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('"');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('*');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('+');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('/');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('=');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('?');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('`');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('{');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('}');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('|');
            if (atPos != -1)
            {
                return "";
            }
            atPos = secondPart.IndexOf('-');
            if (atPos != -1)
            {
                return "";
            }

            // An accepted address is returned exactly as given, untrimmed and unchanged.
            return email;
        }

        /// <summary>
        /// Produces IDs such as "0x1-7": the "0x" prefix is followed by the decimal group, a dash,
        /// and the decimal UID.
        /// </summary>
        private string CreateIdCKey(CKey cKey)
        {
            return "0x" + cKey.CLIQGroup.ToString() + "-" + cKey.CLIQUID.ToString();
        }

        /// <summary>
        /// A C-key counts as lost when its status is Lost, Disabled or Locked, or when its type is
        /// OldMaster.
        /// </summary>
        private bool IsCKeyLost(CKey cKey)
        {
            if (cKey.Status == CKeyStatus.Lost)
            {
                return true;
            }
            if (cKey.Status == CKeyStatus.Disabled)
            {
                return true;
            }
            if (cKey.Status == CKeyStatus.Locked)
            {
                return true;
            }
            if (cKey.Type == CKeyType.OldMaster)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same Disabled, Locked and OldMaster cases as IsCKeyLost, plus a status of
        /// Broken, so those three cases set both flags at once.
        /// </summary>
        private bool IsCKeyBroken(CKey cKey)
        {
            if (cKey.Status == CKeyStatus.Broken)
            {
                return true;
            }
            if (cKey.Status == CKeyStatus.Disabled)
            {
                return true;
            }
            if (cKey.Status == CKeyStatus.Locked)
            {
                return true;
            }
            if (cKey.Type == CKeyType.OldMaster)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Produces "&lt;group&gt;|&lt;UID&gt;", for example "4|12". It is used only as a fallback
        /// name or marking, never as the user key's ID.
        /// </summary>
        private string CreateIdEKey(ElectronicKey eKey)
        {
            return eKey.CLIQGroup.ToString() + "|" + eKey.CLIQUID.ToString();
        }

        /// <summary>
        /// A missing time becomes 23:00:00, the same value used for disabled days in the basic
        /// schedule. A present time is formatted as HH:mm:ss with leading zeros: 7:05 gives
        /// "07:05:00".
        /// </summary>
        private string GetStrTime(DateTime? time)
        {
            if (time == null)
            {
                return GetStrTime2300();
            }
            DateTime dateTime = (DateTime)time;
            // Only the time of day is written. The date part of the DateTime is ignored.
            return dateTime.Hour.ToString("00") + ":" + dateTime.Minute.ToString("00") + ":" + dateTime.Second.ToString("00");
        }

        /// <summary>
        /// Formats three integers with at least two digits each. Values of 100 or more keep all
        /// their digits.
        /// </summary>
        private string GetStrTime(int Hour, int Minutes, int Seconds)
        {
            return Hour.ToString("00") + ":" + Minutes.ToString("00") + ":" + Seconds.ToString("00");
        }

        /// <summary>
        /// The placeholder time used for disabled or missing schedule times.
        /// </summary>
        private string GetStrTime2300()
        {
            return "23:00:00";
        }

        /// <summary>
        /// Maps each defined ScheduleDayOfWeek to the XML day with the same name.
        /// </summary>
        private XMLWeekDay GetWeekDay(ScheduleDayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case ScheduleDayOfWeek.Sunday: return XMLWeekDay.SUNDAY;
                case ScheduleDayOfWeek.Monday: return XMLWeekDay.MONDAY;
                case ScheduleDayOfWeek.Tuesday: return XMLWeekDay.TUESDAY;
                case ScheduleDayOfWeek.Wednesday: return XMLWeekDay.WEDNESDAY;
                case ScheduleDayOfWeek.Thursday: return XMLWeekDay.THURSDAY;
                case ScheduleDayOfWeek.Friday: return XMLWeekDay.FRIDAY;
                case ScheduleDayOfWeek.Saturday: return XMLWeekDay.SATURDAY;
            }

            // Values outside the enum fall back to SUNDAY. The advanced-schedule code overrides
            // this for end days only.
            return XMLWeekDay.SUNDAY;
        }

        /// <summary>
        /// Rebuilds the date with whole seconds only, dropping fractions of a second. The
        /// constructor used here leaves DateTimeKind as Unspecified. DateTime.MinValue maps to
        /// itself, which the hand-in checks rely on.
        /// </summary>
        private DateTime GetStrDate(DateTime locDate)
        {
            return new DateTime(locDate.Year, locDate.Month, locDate.Day, locDate.Hour, locDate.Minute, locDate.Second);
        }

        /// <summary>
        /// A user key is skipped unless it is Functional with a CLIQGroup and a CLIQUID both
        /// greater than zero. This is the filter shared by the ElectronicKeys, access and hand-out
        /// sections.
        /// </summary>
        private bool IsKeySkipped(ElectronicKey eKey)
        {
            if (eKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
            {
                return true;
            }
            if (eKey.CLIQGroup <= 0)
            {
                return true;
            }
            if (eKey.CLIQUID <= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for Functional keys, so callers that keep non-skipped keys end up with only
        /// the non-Functional ones. It looks only at programming mode.
        /// </summary>
        private bool IsCKeySkipped(ElectronicKey eKey)
        {
            if (eKey.ProgrammedMode == CLIQAPIProgrammingMode.Functional)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Manual cylinders are always skipped. Electronic cylinders are also skipped when neither
        /// side is Functional, when both group numbers are zero, or when both UIDs are zero. A
        /// purely mechanical cylinder is kept as long as it was not created manually.
        /// </summary>
        private bool IsCylinderSkipped(Cylinder cylinder)
        {
            // CylinderUtils decides what counts as electronic here, while the access sections use
            // the type-based IsElectricCylinder.
            CylinderUtils cylinderUtils = new CylinderUtils();
            if (cylinder.CreationMode == CylinderCreationMode.Manually)
            {
                return true;
            }

            // One Functional side is enough to keep an electronic cylinder.
            if ((cylinder.ProgrammedModeA != CLIQAPIProgrammingMode.Functional) && (cylinder.ProgrammedModeB != CLIQAPIProgrammingMode.Functional) && cylinderUtils.IsElectronic(cylinder))
            {
                return true;
            }

            // A group on only one side is enough. Only zero on both sides skips the cylinder.
            if (cylinder.CLIQGroupA == 0 && cylinder.CLIQGroupB == 0 && cylinderUtils.IsElectronic(cylinder))
            {
                return true;
            }
            if (cylinder.CLIQUIDA == 0 && cylinder.CLIQUIDB == 0 && cylinderUtils.IsElectronic(cylinder))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only electronic cylinders that are not manual and have no Functional side.
        /// Everything else, including all mechanical cylinders, is skipped from the unprogrammed
        /// sections.
        /// </summary>
        private bool IsCylinderSkippedPlanned(Cylinder cylinder)
        {
            CylinderUtils cylinderUtils = new CylinderUtils();
            if (cylinder.CreationMode == CylinderCreationMode.Manually)
            {
                return true;
            }

            // A single Functional side is enough to move the cylinder out of the unprogrammed
            // sections.
            if ((cylinder.ProgrammedModeA == CLIQAPIProgrammingMode.Functional) || (cylinder.ProgrammedModeB == CLIQAPIProgrammingMode.Functional))
            {
                return true;
            }

            // Mechanical cylinders have no unprogrammed form, so they appear only in the main
            // Cylinders section.
            if (!cylinderUtils.IsElectronic(cylinder))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A key group counts as skipped when its CLIQGroup is zero or negative or its Status is
        /// not None. Skipped groups go to the unprogrammed section and are left out of the
        /// programmed access lists.
        /// </summary>
        private bool IsKeyGroupSkipped(KeyGroup keyGroup)
        {
            if (keyGroup.CLIQGroup <= 0)
            {
                return true;
            }

            // Any status other than None, such as Planned, moves the group out of the main
            // section.
            if (keyGroup.Status != KeyStatus.None)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mechanical keys are skipped when they were created manually or are still Planned. Other
        /// statuses, such as Lost or Broken, are kept.
        /// </summary>
        private bool IsKeySkipped(MechanicalKey mKey)
        {
            if (mKey.CreationMode == KeyCreationMode.Manually)
            {
                return true;
            }
            if (mKey.Status == KeyStatus.Planned)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for every type with an E in either position: E_, EM, ME, EE and _E. MM, M_, _M and
        /// None are false.
        /// </summary>
        private bool IsElectricCylinder(Cylinder cylinder)
        {
            ElvoTor.Types.Cylinders.CylinderType localType = cylinder.Type;
            if ((localType == ElvoTor.Types.Cylinders.CylinderType.E_) || (localType == ElvoTor.Types.Cylinders.CylinderType.EM) || (localType == ElvoTor.Types.Cylinders.CylinderType.ME) || (localType == ElvoTor.Types.Cylinders.CylinderType.EE) || (localType == ElvoTor.Types.Cylinders.CylinderType._E))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// These are the types with at most one plug.
        /// </summary>
        private bool IsAccessesElectricCylinder(Cylinder cylinder)
        {
            // Together with IsElectricCylinder, only E_ and _E satisfy both tests. The mechanical
            // entries in this list never reach the single-record branches.
            ElvoTor.Types.Cylinders.CylinderType localType = cylinder.Type;
            if ((localType == ElvoTor.Types.Cylinders.CylinderType.None) || (localType == ElvoTor.Types.Cylinders.CylinderType.E_) || (localType == ElvoTor.Types.Cylinders.CylinderType._E) || (localType == ElvoTor.Types.Cylinders.CylinderType.M_) || (localType == ElvoTor.Types.Cylinders.CylinderType._M))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tells whether the given side carries an electronic plug: on side A that is EM, E_ and
        /// EE, and on side B that is ME, EE and _E. For example, EM is true for A and false for B.
        /// </summary>
        private bool IsAccessLOAL(Cylinder cylinder, LockchartAccessSide side)
        {
            ElvoTor.Types.Cylinders.CylinderType localType;
            if (side == LockchartAccessSide.A)
            {
                localType = cylinder.Type;
                if ( (localType == ElvoTor.Types.Cylinders.CylinderType.EM ) || ( localType == ElvoTor.Types.Cylinders.CylinderType.E_ ) || (localType == ElvoTor.Types.Cylinders.CylinderType.EE) )
                {
                    return true;
                }
                return false;

            } else if (side == LockchartAccessSide.B) {
                localType = cylinder.Type;
                if ( (localType == ElvoTor.Types.Cylinders.CylinderType.ME) || (localType == ElvoTor.Types.Cylinders.CylinderType.EE ) || (localType == ElvoTor.Types.Cylinders.CylinderType._E) )
                {
                    return true;
                }
                return false;
            }
            // Any side value other than A or B returns false.
            return false;
        }

        /// <summary>
        /// Reads the key's cell for this column and side and accepts six values: ON, OFF_ON,
        /// OFF_Minus, ON_ON, ON_Minus and Minus. The access row must not be null, because it is
        /// dereferenced without a check.
        /// </summary>
        private bool IsAuthorisedForKeyToCylinder(Accesses access, int accessesIndex, LockchartAccessSide side)
        {
            AccessType accessType = access.GetAccess(accessesIndex, side);
            if ((accessType == AccessType.ON) || (accessType == AccessType.OFF_ON) || (accessType == AccessType.OFF_Minus) || (accessType == AccessType.ON_ON) || (accessType == AccessType.ON_Minus) || (accessType == AccessType.Minus))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Group-level access is narrower: only ON and Minus count.
        /// </summary>
        private bool HaveAccess(AccessType accessType)
        {
            if ((accessType == AccessType.ON) || (accessType == AccessType.Minus))
            {
                return true;
            }
            return false;
        }        

        /// <summary>
        /// Same six values as IsAuthorisedForKeyToCylinder, used to read a single key's cell in the
        /// LOAK and LOUK comparison.
        /// </summary>
        private bool HaveAccessLOAK(AccessType accessType)
        {
            switch (accessType)
            {
                case AccessType.ON:
                case AccessType.Minus:
                case AccessType.OFF_ON:
                case AccessType.OFF_Minus:
                case AccessType.ON_ON:
                case AccessType.ON_Minus:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Employee and Visitor map to their XML counterparts.
        /// </summary>
        private XMLKeyHolderType GetKeyHolderType(HandOut locHandOut)
        {
            if (locHandOut.PersonType == HandOutPersonType.Employee)
            {
                return XMLKeyHolderType.Employee;
            } else if (locHandOut.PersonType == HandOutPersonType.Visitor)
            {
                return XMLKeyHolderType.Visitor;
            }
            // Any other person type is exported as Employee.
            return XMLKeyHolderType.Employee;
        }

        /// <summary>
        /// BitConverter writes each byte as two uppercase hex digits separated by dashes, and the
        /// dashes are removed: the bytes 0x0A and 0xFF give "0AFF".
        /// </summary>
        private string GetCOptionsAsString(CLIQAPICOptions cOptions)
        {
            return BitConverter.ToString(cOptions.COptions).Replace("-", "");
        }

        /// <summary>
        /// Tags an unprogrammed cylinder side for its planned access. It adds two fixed side
        /// markers and then the group and key tags for the same side. Tags is created on first use
        /// and shared by both sides, so an EE cylinder collects the tags of A and then of B in one
        /// list.
        /// </summary>
        private void CheckCylinderExtraTags(XMLCylinder cylinder, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            if (cylinder.Tags == null)
            {
                cylinder.Tags = new XMLTags();
            }
            // For side A the markers are "_cldp_side_A_" and "_cldp_side_A_2_". The enum name of
            // the side is inserted through ToString.
            cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_" });
            cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_2_" });

            CheckCylinderExtraTagsAccessKeyGroup(cylinder, kCylinder, accessSide);
            CheckCylinderExtraTagsAccessElecKey(cylinder, kCylinder, accessSide);

        }

        /// <summary>
        /// Like CheckCylinderExtraTags, but without the two side markers, and with only groups that
        /// have no positive CLIQGroup and only non-Functional keys.
        /// </summary>
        private void CheckCylinderExtraTagsSlowGroup(XMLCylinder cylinder, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            if (cylinder.Tags == null)
            {
                cylinder.Tags = new XMLTags();
            }

            CheckCylinderExtraTagsAccessKeyGroupSlowGroup(cylinder, kCylinder, accessSide);
            CheckCylinderExtraTagsAccessElecKeySlowGroup (cylinder, kCylinder, accessSide);

        }

        /// <summary>
        /// Adds "_cldp_side_&lt;side&gt;_2_key_group_&lt;IDExternal&gt;" for every key group whose
        /// cell on this side is ON or Minus. No group is filtered out by status or group number.
        /// </summary>
        private void CheckCylinderExtraTagsAccessKeyGroup(XMLCylinder cylinder, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsBySystem(IDSystem);

            int totalKeyGroups = keyGroups.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                KeyGroup keyGroup = keyGroups[kgi];

                // Groups without an Accesses row add no tag.
                Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                if (keyGroupAccesses != null)
                {
                    AccessType accessType = keyGroupAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                    if (HaveAccess(accessType))
                    {
                        cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_2_key_group_" + keyGroup.IDExternal });
                    }
                }
            }
        }

        /// <summary>
        /// Same tags as CheckCylinderExtraTagsAccessKeyGroup, restricted to groups whose CLIQGroup
        /// is zero or negative.
        /// </summary>
        private void CheckCylinderExtraTagsAccessKeyGroupSlowGroup(XMLCylinder cylinder, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsBySystem(IDSystem);

            int totalKeyGroups = keyGroups.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                KeyGroup keyGroup = keyGroups[kgi];

                // Only groups with no positive CLIQGroup are considered here.
                if (keyGroup.CLIQGroup <= 0)
                {
                    Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                    if (keyGroupAccesses != null)
                    {
                        AccessType accessType = keyGroupAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                        if (HaveAccess(accessType))
                        {
                            cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_2_key_group_" + keyGroup.IDExternal });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds "_cldp_side_&lt;side&gt;_2_loak_ek_&lt;IDExternal&gt;" or
        /// "..._louk_ek_&lt;IDExternal&gt;" tags with the same LOAK and LOUK rule as
        /// GenerateAccessElecKeyToCylinder, for every user key with an Accesses row. Keys are not
        /// filtered by programming state.
        /// </summary>
        private void CheckCylinderExtraTagsAccessElecKey(XMLCylinder cylinder, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);

            int totalKeyGroups = electronicKeys.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                ElectronicKey electronicKey = electronicKeys[kgi];

                Accesses electronicKeyAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                if (electronicKeyAccesses != null)
                {
                    AccessType accessTypeKey = electronicKeyAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                    if (accessTypeKey != AccessType.None)
                    {
                        Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, electronicKey.IDKeyGroup);

                        if (keyGroupAccesses != null)
                        {
                            AccessType accessTypeKeyGroup = keyGroupAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                            if (accessTypeKeyGroup != AccessType.None)
                            {
                                // This is the same comparison as in
                                // GenerateAccessElecKeyToCylinder. A key whose group already
                                // grants access gets a LOUK tag only when the key's own cell
                                // denies it.
                                bool haveAccessTypeKey = HaveAccessLOAK(accessTypeKey);
                                bool haveAccessTypeKeyGroup = HaveAccess(accessTypeKeyGroup);
                                bool hasLOAK = false;
                                bool hasLOUK = false;

                                if (!haveAccessTypeKeyGroup)
                                {
                                    if (haveAccessTypeKey)
                                    {
                                        hasLOAK = true;
                                    }
                                }

                                if (haveAccessTypeKeyGroup && !haveAccessTypeKey)
                                {
                                    hasLOUK = true;
                                }

                                if (hasLOAK)
                                {
                                    cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_2_loak_ek_" + electronicKey.IDExternal });
                                }

                                if (hasLOUK)
                                {
                                    cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_2_louk_ek_" + electronicKey.IDExternal });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as CheckCylinderExtraTagsAccessElecKey, restricted to keys that are not Functional.
        /// </summary>
        private void CheckCylinderExtraTagsAccessElecKeySlowGroup(XMLCylinder cylinder, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);

            int totalKeyGroups = electronicKeys.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                ElectronicKey electronicKey = electronicKeys[kgi];

                // Keys in Functional mode are passed over here.
                if (electronicKey.ProgrammedMode != CLIQAPIProgrammingMode.Functional)
                {
                    Accesses electronicKeyAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                    if (electronicKeyAccesses != null)
                    {
                        AccessType accessTypeKey = electronicKeyAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                        if (accessTypeKey != AccessType.None)
                        {
                            Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, electronicKey.IDKeyGroup);

                            if (keyGroupAccesses != null)
                            {
                                AccessType accessTypeKeyGroup = keyGroupAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                                if (accessTypeKeyGroup != AccessType.None)
                                {
                                    bool haveAccessTypeKey = HaveAccessLOAK(accessTypeKey);
                                    bool haveAccessTypeKeyGroup = HaveAccess(accessTypeKeyGroup);
                                    bool hasLOAK = false;
                                    bool hasLOUK = false;

                                    if (!haveAccessTypeKeyGroup)
                                    {
                                        if (haveAccessTypeKey)
                                        {
                                            hasLOAK = true;
                                        }
                                    }

                                    if (haveAccessTypeKeyGroup && !haveAccessTypeKey)
                                    {
                                        hasLOUK = true;
                                    }

                                    if (hasLOAK)
                                    {
                                        cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_2_loak_ek_" + electronicKey.IDExternal });
                                    }

                                    if (hasLOUK)
                                    {
                                        cylinder.Tags.Add(new XMLTag { Tag = "_cldp_side_" + accessSide.ToString() + "_2_louk_ek_" + electronicKey.IDExternal });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overload for access records. Groups whose cell is ON or Minus are added to LOAKGroups
        /// instead of becoming tags, and no group skip rule is applied.
        /// </summary>
        private void CheckCylinderExtraTagsAccessKeyGroup(XMLCylinderAccess cylinderAccess, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            ObservableCollection<KeyGroup> keyGroups = keyGroupsService.GetKeyGroupsBySystem(IDSystem);

            int totalKeyGroups = keyGroups.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                KeyGroup keyGroup = keyGroups[kgi];

                Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                if (keyGroupAccesses != null)
                {
                    AccessType accessType = keyGroupAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                    if (HaveAccess(accessType))
                    {
                        XMLAuthorisedKeyGroup authorisedKeyGroup = new XMLAuthorisedKeyGroup();
                        authorisedKeyGroup.Ref = keyGroup.IDExternal.ToString();
                        cylinderAccess.LOAKGroups.Add(authorisedKeyGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Overload for access records. The LOAK and LOUK rule fills LOAKElecKeys and LOUKElecKeys
        /// directly, without the IsKeySkipped filter used by GenerateAccessElecKeyToCylinder.
        /// </summary>
        private void CheckCylinderExtraTagsAccessElecKey(XMLCylinderAccess cylinderAccess, Cylinder kCylinder, LockchartAccessSide accessSide)
        {
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            IKeyGroupsService keyGroupsService = ServiceLocator.Current.GetService<IKeyGroupsService>();
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();

            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);

            int totalKeyGroups = electronicKeys.Count;
            for (int kgi = 0; kgi < totalKeyGroups; kgi++)
            {
                ElectronicKey electronicKey = electronicKeys[kgi];

                Accesses electronicKeyAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, electronicKey.ID);
                if (electronicKeyAccesses != null)
                {
                    AccessType accessTypeKey = electronicKeyAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                    if (accessTypeKey != AccessType.None)
                    {
                        Accesses keyGroupAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.KeyGroup, electronicKey.IDKeyGroup);

                        if (keyGroupAccesses != null)
                        {
                            AccessType accessTypeKeyGroup = keyGroupAccesses.GetAccess(kCylinder.AccessesIndex, accessSide);
                            if (accessTypeKeyGroup != AccessType.None)
                            {
                                bool haveAccessTypeKey = HaveAccessLOAK(accessTypeKey);
                                bool haveAccessTypeKeyGroup = HaveAccess(accessTypeKeyGroup);
                                bool hasLOAK = false;
                                bool hasLOUK = false;

                                if (!haveAccessTypeKeyGroup)
                                {
                                    if (haveAccessTypeKey)
                                    {
                                        hasLOAK = true;
                                    }
                                }

                                if (haveAccessTypeKeyGroup && !haveAccessTypeKey)
                                {
                                    hasLOUK = true;
                                }

                                if (hasLOAK)
                                {
                                    XMLAuthorisedElectronicKey loak = new XMLAuthorisedElectronicKey();
                                    loak.Ref = electronicKey.IDExternal.ToString();
                                    cylinderAccess.LOAKElecKeys.Add(loak);
                                }

                                if (hasLOUK)
                                {
                                    XMLUnauthorisedElectronicKey unAuthorisedElectronicKey = new XMLUnauthorisedElectronicKey();
                                    unAuthorisedElectronicKey.Ref = electronicKey.IDExternal.ToString();
                                    cylinderAccess.LOUKElecKeys.Add(unAuthorisedElectronicKey);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tags an unprogrammed dynamic key with one entry per electronic cylinder side its own
        /// cell authorises. Single-plug cylinders get "_cldp_lo_al_&lt;IDExternal&gt;". Double-plug
        /// cylinders get that tag for side A and "_cldp_lo_al_b_&lt;IDExternal&gt;" for side B. For
        /// example, an EE cylinder 42 authorised on both sides gives "_cldp_lo_al_42" and
        /// "_cldp_lo_al_b_42".
        /// </summary>
        private void CheckCylinderExtraTags(XMLElectronicKey electronicKey, ElectronicKey kKey)
        {
            IAccessesService accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            IElectronicKeysService electronicKeysService = ServiceLocator.Current.GetService<IElectronicKeysService>();
            ICylindersService cylindersService = ServiceLocator.Current.GetService<ICylindersService>();

            ObservableCollection<ElectronicKey> electronicKeys = electronicKeysService.GetElectronicKeysBySystem(IDSystem);
            ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(IDSystem);

            int totalKeys = electronicKeys.Count;
            int totalCylinders = cylinders.Count;

            // The key's Accesses row is used unchecked by IsAuthorisedForKeyToCylinder, so every
            // dynamic key passed in needs one.
            Accesses kKeyAccesses = accessesService.GetAccessesByID(IDSystem, AccessesKeyType.ElectronicKey, kKey.ID);

            XMLKeyAccess keyAccess = new XMLKeyAccess();
            keyAccess.Ref = kKey.IDExternal.ToString();

            // Cylinders are not filtered by any skip rule. Every cylinder with an electronic plug
            // is checked.
            for (int cyIndex = 0; cyIndex < totalCylinders; cyIndex++)
            {
                Cylinder cylinder = cylinders[cyIndex];
                if (IsElectricCylinder(cylinder))
                {
                    if (IsAccessesElectricCylinder(cylinder))
                    {
                        // For E_ and _E exactly one side carries the plug, so one of the two
                        // IsAccessLOAL checks is true.
                        if (IsAccessLOAL(cylinder, LockchartAccessSide.A) || IsAccessLOAL(cylinder, LockchartAccessSide.B))
                        {
                            // The plug side is A for E_ and B for _E, and authorisation is read
                            // from that side's cell.
                            LockchartAccessSide plugSide = IsAccessLOAL(cylinder, LockchartAccessSide.A) ? LockchartAccessSide.A : LockchartAccessSide.B;
                            if (IsAuthorisedForKeyToCylinder(kKeyAccesses, cylinder.AccessesIndex, plugSide))
                            {
                                if (electronicKey.Tags == null)
                                {
                                    electronicKey.Tags = new XMLTags();
                                }
                                // Single-plug cylinders use the plain tag whichever side the plug
                                // is on, so _E does not get the "_b_" form.
                                electronicKey.Tags.Add(new XMLTag { Tag = "_cldp_lo_al_" + cylinder.IDExternal });
                            }
                        }
                    }
                    else
                    {
                        // EM, ME and EE are checked per side. A-side authorisation gives the plain
                        // tag.
                        if (IsAccessLOAL(cylinder, LockchartAccessSide.A))
                        {
                            if (IsAuthorisedForKeyToCylinder(kKeyAccesses, cylinder.AccessesIndex, LockchartAccessSide.A))
                            {
                                if (electronicKey.Tags == null)
                                {
                                    electronicKey.Tags = new XMLTags();
                                }
                                electronicKey.Tags.Add(new XMLTag { Tag = "_cldp_lo_al_" + cylinder.IDExternal });
                            }
                        }
                        if (IsAccessLOAL(cylinder, LockchartAccessSide.B))
                        {
                            if (IsAuthorisedForKeyToCylinder(kKeyAccesses, cylinder.AccessesIndex, LockchartAccessSide.B))
                            {
                                if (electronicKey.Tags == null)
                                {
                                    electronicKey.Tags = new XMLTags();
                                }
                                // B-side authorisation on a double-plug cylinder gets the "_b_"
                                // form, so an EE cylinder can carry both tags.
                                electronicKey.Tags.Add(new XMLTag { Tag = "_cldp_lo_al_b_" + cylinder.IDExternal });
                            }
                        }
                    }
                }
            }
        }
    }
}
