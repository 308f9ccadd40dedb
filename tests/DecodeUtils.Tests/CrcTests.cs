using DecodeUtils;
using Xunit;

namespace DecodeUtils.Tests
{
    public class CrcTests
    {
        [Fact]
        public void ComputeCrc_TypeA_OfIso14443Example()
        {
            // ISO/IEC 14443-3 annex B: CRC_A of 00 00 is A0 1E.
            Assert.Equal("A01E", CCRCTools.ComputeCrc(CCRCTools.ECrcType.CrcTypeA, "0000"));
        }
    }
}
