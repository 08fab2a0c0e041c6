using System.Linq;
using ElvoTor.Commands;
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Parameters.ScheduleTemplates;
using Xunit;

namespace ElvoTor.Tests.ViewModels
{
    // The schedule template list's select command hands the chosen template to the key's schedule
    // card, which waits for it after the list closes; anything but a template is passed over.
    [Collection("ServiceLocator")] // the program's service registry is shared and not thread-safe
    public class ScheduleTemplatesTests
    {
        [Fact]
        public void SelectingATemplateHandsItToTheScheduleCardAndClosesTheList()
        {
            using (var services = new Registered())
            {
                var parameters = services.Fake<IParameterManager>();
                var views = services.Fake<IViewManager>();
                var template = new ScheduleTemplate { ID = 4, Name = "Weekdays" };
                var select = new SelectScheduleTemplateItemCommand();

                select.Execute("Weekdays");
                Assert.Empty(parameters.Calls);
                Assert.Empty(views.Calls);

                select.Execute(template);
                Assert.Same(template, ((ScheduleTemplateSelectedParameter)parameters.Calls.Single().Args[0]).ScheduleTemplate);
                Assert.Equal(nameof(IViewManager.CloseView), views.Calls.Single().MethodName);
            }
        }
    }
}
