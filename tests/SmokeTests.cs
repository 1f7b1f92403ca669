using Xunit;

namespace ValleTec.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Runs()
        {
            Assert.True(true);
        }
    }
}
