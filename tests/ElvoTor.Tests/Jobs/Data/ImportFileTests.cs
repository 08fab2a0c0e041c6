using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.Adapters;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Types;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.MechanicalPositions;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.FileFormats.A2B;
using ElvoTor.FileFormats.ELS;
using ElvoTor.FileFormats.XML;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Tests.CLIQ;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.MigrateImportRestore;
using Xunit;

namespace ElvoTor.Tests.Jobs.Data
{
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class ImportFileTests
    {
        private readonly Folders folders = new Folders();

        private string Write(string name, string text)
        {
            string path = Path.Combine(folders.Path, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void AnXMLExportIsReadForImportAndADocumentTypeOrAForeignRootIsRefused()
        {
            string path = Path.Combine(folders.Path, "system.xml");
            using (var file = File.Create(path))
                new XmlSerializer(typeof(XMLExport)).Serialize(file, new XMLExport { MKSID = "MKS5", SchemaVersion = 3 });
            string text = File.ReadAllText(path);
            string withDocumentType = Write("dtd.xml", text.Replace("<?xml version=\"1.0\"?>", "<?xml version=\"1.0\"?><!DOCTYPE x [<!ENTITY e SYSTEM \"file:///etc/passwd\">]>"));
            string foreign = Write("foreign.xml", text.Replace("http://cliq.shared.solrirex.com/cwm/export", "urn:other"));

            using (new Registered().Add<ILogManager>(new NoLog()))
            {
                var importer = new XMLImporter();
                var context = importer.ParseFile(path, XMLImportMode.Extension);
                Assert.Equal("MKS5", context.Data.MKSID);
                Assert.Equal(3, context.Data.SchemaVersion);
                Assert.Equal(XMLImportMode.Extension, context.ImportMode);

                Assert.Contains("<!DOCTYPE", File.ReadAllText(withDocumentType));
                Assert.Null(importer.ParseFile(withDocumentType, XMLImportMode.FirstImport));
                Assert.Null(importer.ParseFile(foreign, XMLImportMode.FirstImport));
                Assert.Null(importer.ParseFile(Path.Combine(folders.Path, "none.xml"), XMLImportMode.FirstImport));
            }
        }

        [Fact]
        public void AFileThatIsNoSystemFileGivesNoSystemNumberForImportOrMigration()
        {
            string path = Write("notes.els", "not a system file");
            using (new Registered().Add<ILogManager>(new NoLog()))
            {
                Assert.Null(new ELSImporter().ParseSystemNumberFromFile(path));
                Assert.Null(new A2BImporter().GetListOfSystemsInMigratonFile(path));
            }
        }

        [Fact]
        public void ADynamicKeyOpeningTheElectronicSideOfAnMECylinderIsRevalidatedThroughTheTemporaryKeyWhenTheSystemProgrammedIt()
        {
            MethodInfo map = typeof(SGUFIELSAccessesAdapter).GetMethod("GetAccessesForElectronicKey", BindingFlags.NonPublic | BindingFlags.Instance);
            var data = new SGUFIImportedData();
            var adapter = new SGUFIELSAccessesAdapter(new SGUFIAdapterContext(data, new FileFormatsImportIssues(), 0, 0, new CLIQAPIElementIdentity(), 0));
            var cylinder = new Cylinder { Type = CylinderType.ME };
            var key = new ElectronicKey { DeviceType = KeyDeviceType.DynamicKey };
            Func<SGUFIAccessType, (AccessType, AccessType)> mapped = code =>
            {
                var sides = (AccessTypes)map.Invoke(adapter, new object[] { cylinder, key, (byte)code, CylinderSide.None });
                return (sides.A, sides.B);
            };

            Assert.Equal((AccessType.OFF, AccessType.ON_Minus), mapped(SGUFIAccessType.OFFON));
            data.SystemCLIQInfo.TempKeyLOALProgrammed = true;
            Assert.Equal((AccessType.ON, AccessType.ON_OFF), mapped(SGUFIAccessType.ONON));
            Assert.Equal((AccessType.OFF, AccessType.ON_OFF), mapped(SGUFIAccessType.OFFON));
        }

        [Fact]
        public void AnUpdateOfASystemWithNoAccessesYetGivesAKeyLineWithSeveralMechanicalPositionsOneEmptyRecord()
        {
            var data = new SGUFIImportedData();
            data.Lookups.IDs.IDKeyLines[7] = 70;
            data.MechanicalPositions.Add(new SGUFISectionMechanicalPositions_1_6 { PID = 7 });
            data.MechanicalPositions.Add(new SGUFISectionMechanicalPositions_1_6 { PID = 7 });
            var adapter = new SGUFIELSAccessesAdapter(new SGUFIAdapterContext(data, new FileFormatsImportIssues(), 0, 0, new CLIQAPIElementIdentity(), 0) { IDSystem = 3 });
            using (var services = new Registered())
            {
                services.Fake<IProgressViewActions>();
                services.Fake<IKeyLinesService>();
                services.Fake<IKeyGroupsService>();
                services.Fake<IElectronicKeysService>().On["GetElectronicKeysBySystem"] = args => new ObservableCollection<ElectronicKey>();
                services.Fake<ICylindersService>().On["GetCylindersBySystem"] = args => new ObservableCollection<Cylinder>();
                services.Fake<ICylinderGroupsService>().On["GetCylinderGroupsBySystem"] = args => new ObservableCollection<CylinderGroup> { new CylinderGroup { AccessesIndex = 4 } };
                services.Fake<IAccessesService>().On["GetAccessesBySystem"] = args => new ObservableCollection<Accesses>();
                var transceiver = services.Fake<IAccessesTransceiver>();
                transceiver.On["GetAccessesBySystem"] = args => new ObservableCollection<Accesses>();

                adapter.Update();

                var created = (Accesses)Assert.Single(transceiver.Calls, call => call.MethodName == "CreateAccesses").Args[0];
                Assert.Equal((AccessesKeyType.KeyLine, 70, AccessType.Disabled), (created.ID.KeyType, created.ID.IDKey, created.GetAccessA(4)));
            }
        }

        private static string ToXml<T>(T value)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            return writer.ToString();
        }

        [Fact]
        public void AMultiWindowScheduleReadFromAFileIsWrittenAgainAsAMultiWindowSchedule()
        {
            var settings = new XMLQuartzSettings { IsBasicSchedule = false };
            settings.MultiWindowSchedule.TimeWindows.Add(new XMLTimeWindow { StartDay = XMLWeekDay.MONDAY, StartTime = "08:00", EndDay = XMLWeekDay.FRIDAY, EndTime = "17:00" });

            var read = (XMLQuartzSettings)new XmlSerializer(typeof(XMLQuartzSettings)).Deserialize(new StringReader(ToXml(settings)));

            Assert.False(read.IsBasicSchedule);
            string written = ToXml(read);
            Assert.Contains("<multiWindowSchedule>", written);
            Assert.Contains("<startTime>08:00</startTime>", written);
            Assert.DoesNotContain("<basicSchedule", written);
        }

        [Fact]
        public void AuditTrailsAndAuthorisedCylinderGroupsAreWrittenWithTheirElementIdentifier()
        {
            Assert.Contains("element=\"electronicPlugInPlugtable\"", ToXml(new XMLCylinderAuditTrail()));
            Assert.Contains("element=\"keyInKeylist\"", ToXml(new XMLKeyAuditTrail()));
            Assert.Contains("element=\"cylinderGroup\"", ToXml(new XMLAuthorisedCylinderGroup { Ref = "G1" }));
        }
    }
}
