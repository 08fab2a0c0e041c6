using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Types.Configuration;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    public class HandOutInTextTemplateTests
    {
        [Fact]
        public void ATemplateSavedFromItsCardTellsItsBoundViewsOfTheNewNameTextAndType()
        {
            // The list shows the template; its card edits a copy and, on save, assigns the copy back.
            var template = new HandOutInTextTemplate { ID = 4, Name = "Hand-out", TemplateText = "Received the key", TemplateType = HandOutInTextTemplateType.HandOut };
            var changed = new List<string>();
            template.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            var copy = template.CloneEntity();
            copy.Name = "Hand-in";
            copy.TemplateText = "Returned the key";
            copy.TemplateType = HandOutInTextTemplateType.HandIn;

            template.AssignEntity(copy);

            Assert.Equal(new[] { "Name", "TemplateText", "TemplateType" }, changed);
        }
    }
}
