using System.Reflection;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.ReportHeaders;
using Telerik.Reporting;
using Xunit;

namespace ElvoTor.Tests.Managers.Reports
{
    // The person report headers put under each label the value it names. Their boxes are built one
    // method each, and called so here, as the header's date box needs a WPF value converter.
    [Collection("ServiceLocator")] // the program's service registry and context are shared and not thread-safe
    public class PersonReportHeadersTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void TheLandscapeHeaderShowsThePersonsCompanyUnderTheCompanyLabel()
        {
            var header = new LandscapePersonInformationReportHeaderGenerator();
            typeof(LandscapePersonInformationReportHeaderGenerator).GetField("person", Private)
                .SetValue(header, new Person { Organization = "North Ltd", Email = "ann@north.example" });

            typeof(LandscapePersonInformationReportHeaderGenerator).GetMethod("SetPersonCompanyItemTextBoxProperties", Private).Invoke(header, null);

            var company = (TextBox)typeof(LandscapePersonInformationReportHeaderGenerator).GetField("countryTextBox", Private).GetValue(header);
            Assert.Equal("North Ltd", company.Value);
        }

        [Fact]
        public void ThePersonAndCKeyHeaderShowsTheKeysMarkingUnderTheMarkingLabel()
        {
            using (var services = new Registered())
            {
                services.Fake<ILanguageManager>().On["get_Item"] = a => "Label " + a[0];
                var header = new PersonAndCKeyInformationReportHeaderGenerator();
                typeof(PersonAndCKeyInformationReportHeaderGenerator).GetField("_cKey", Private).SetValue(header, new CKey { Marking = "M-12" });

                typeof(PersonAndCKeyInformationReportHeaderGenerator).GetMethod("GenerateReportHeaderCKeyInformation", Private).Invoke(header, null);

                TextBox Box(string name) => (TextBox)typeof(PersonAndCKeyInformationReportHeaderGenerator).GetField(name, Private).GetValue(header);
                Assert.Equal(("Label CKeyMarking", "M-12"), (Box("_cKeyTypeTitleTextBox").Value, Box("_cKeyTypeTextBox").Value));
            }
        }

        [Fact]
        public void ThePortraitPageHeaderShowsEachLabelWithTheSystemNumberAndTheProject()
        {
            SystemData system = ProgramContext.Current.System.CurrentSystem;
            using (var services = new Registered())
            {
                services.Undo(() => ProgramContext.Current.System.CurrentSystem = system);
                ProgramContext.Current.System.CurrentSystem = new SystemData { ID = 1, SystemNumber = "S-1", Project = "North" };
                services.Fake<ILanguageManager>().On["get_Item"] = a => "Label" + a[0];
                var header = new PersonInformationReportHeaderGenerator();
                typeof(PersonInformationReportHeaderGenerator).GetField("reportInformation_", Private).SetValue(header, new ReportInformation());

                Assert.Equal("Label175: S-1", typeof(PersonInformationReportHeaderGenerator).GetMethod("GetPageInformation", Private).Invoke(header, null));
                Assert.Equal("Label176: North", typeof(PersonInformationReportHeaderGenerator).GetMethod("GetSystemInformation", Private).Invoke(header, null));
            }
        }
    }
}
