using System.Collections.Generic;
using ElvoTor.DataModel;
using Xunit;

namespace ElvoTor.Tests.DataModel
{
    public class CountersTests
    {
        [Fact]
        public void ANewCounterValueIsNotifiedToListenersAndTheSameValueAgainIsNot()
        {
            var counters = new Counters();
            var changed = new List<string>();
            counters.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            counters.NextEmployeeNumber = 12;
            counters.NextVisitorNumber = 3;
            counters.NextVisitorNumber = 3;

            Assert.Equal(new[] { "NextEmployeeNumber", "NextVisitorNumber" }, changed);
        }
    }
}
