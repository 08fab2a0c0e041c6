using System.Reflection;
using ElvoTor.DataModel;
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
    }
}
