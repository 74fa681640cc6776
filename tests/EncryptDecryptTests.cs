using AllaNor;
using Xunit;

// The tests share one display and the licence files beside the assembly.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    public class EncryptDecryptTests
    {
        [Fact]
        public void EncodingTwiceGivesTheTextBack()
        {
            string encoded = PRIBEVIO.EncryptDecrypt("2026-12-31");
            Assert.NotEqual("2026-12-31", encoded);
            Assert.Equal("2026-12-31", PRIBEVIO.EncryptDecrypt(encoded));
        }
    }
}
