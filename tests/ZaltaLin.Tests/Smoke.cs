using Xunit;

namespace ZaltaLin.Tests
{
    public class Smoke
    {
        [Fact]
        public void Runs() => Assert.True(true);
    }
}
