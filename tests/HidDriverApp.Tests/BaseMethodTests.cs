/*
 * Checks three BaseMethod helpers against fixed inputs: comparing byte arrays, reading a hex digit
 * and taking the file name from a path.
 */
using Hid_Driver_App;
using Xunit;

namespace HidDriverApp.Tests
{
    public class BaseMethodTests
    {
        [Fact]
        public void CompStringAcceptsOnlyTheSettingAcknowledgement()
        {
            byte[] bReply = { 0x10, 0x11, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 };
            Assert.True(BaseMethod.CompString(bReply, new byte[] { 0x10, 0x11, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00 }));
            Assert.False(BaseMethod.CompString(bReply, new byte[] { 0x10, 0x11, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x01 }));
            Assert.False(BaseMethod.CompString(bReply, new byte[] { 0x10, 0x11, 0xFF, 0xFF }));
            // Two empty arrays do not compare as equal, and neither do arrays that differ in
            // length.
            Assert.False(BaseMethod.CompString(new byte[0], new byte[0]));
        }

        [Fact]
        public void CharToHexTReadsHexDigitsOfEitherCase()
        {
            Assert.Equal(9, BaseMethod.CharToHexT('9'));
            Assert.Equal(10, BaseMethod.CharToHexT('a'));
            Assert.Equal(15, BaseMethod.CharToHexT('F'));
            // A non-hex character gives 0, the same value as '0'.
            Assert.Equal(0, BaseMethod.CharToHexT('g'));
        }

        [Fact]
        public void GetFileNameKeepsTheNameAfterTheLastBackslash()
        {
            Assert.Equal("touch.hex", BaseMethod.GetFileName(@"C:\firmware\v2\touch.hex"));
            // A name with no backslash comes back whole.
            Assert.Equal("touch.hex", BaseMethod.GetFileName("touch.hex"));
        }
    }
}
