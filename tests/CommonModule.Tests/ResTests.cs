/*
 * Checks that Res returns the English texts stored in the embedded resources, read through its
 * static properties.
 */
using CommonModule.Resources;
using Xunit;

namespace CommonModule.Tests
{
    public class ResTests
    {
        [Fact]
        public void Res_ReadsEmbeddedStrings()
        {
            Assert.Equal("Yes", Res.FUS_MNU_Yes);
            Assert.Equal("Cancel", Res.FUS_MNU_Cancel);
            Assert.Contains("battery is too low", Res.FUS_MSG_Caution_LowBattery);
        }
    }
}
