/*
 * Checks the Modbus helpers on hand-built byte arrays: the CRC, judging replies, frame and block
 * lengths, bit fields, splitting 32-bit pulse values into two words, byte-to-word order and PDO
 * frames. WithCrc builds every reply as its body plus the CRC that CRCHelper computes, so a
 * checksum is wrong only where a test changes a byte afterwards.
 */
using System.Linq;
using Servo.BaseTool.Enum;
using Servo.BaseTool.Tools;
using Xunit;

namespace Servo.Libs.Tests.BaseTool
{
    public class WordsHelperTests
    {
        private static byte[] WithCrc(params byte[] body)
        {
            CRCHelper.CalcCrc(body, body.Length, out var first, out var second);
            return body.Concat(new[] { first, second }).ToArray();
        }

        [Fact]
        public void CrcIsModbusLowByteFirst()
        {
            // Read request station 1, 0x1200, 12 words.
            var frame = WithCrc(0x01, 0x03, 0x12, 0x00, 0x00, 0x0C);
            // The body has six bytes, so Skip(6) leaves just the two appended CRC bytes.
            Assert.Equal(new byte[] { 0x40, 0xB7 }, frame.Skip(6).ToArray());
        }

        [Fact]
        public void CheckDataJudgesReplies()
        {
            var good = WithCrc(0x01, 0x03, 0x02, 0x37, 0x10);
            Assert.Equal(ErrorCode.Success, good.CheckData(CommProtocol.Modbus, 0x03));

            var badCrc = (byte[])good.Clone();
            badCrc[^1] ^= 0xFF;
            Assert.Equal(ErrorCode.UnExpectedResponse, badCrc.CheckData(CommProtocol.Modbus, 0x03));

            // Exception replies arrive in a buffer sized for the full answer.
            var busy = WithCrc(0x01, 0x90, 0x06).Concat(new byte[3]).ToArray();
            Assert.Equal(ErrorCode.Err_06, busy.CheckData(CommProtocol.Modbus, 0x10));
            var illegal = WithCrc(0x01, 0x83, 0x02);
            Assert.Equal(ErrorCode.UnExpectedResponse, illegal.CheckData(CommProtocol.Modbus, 0x03));

            // Seven zero bytes, as when nothing arrived, are judged TimeOut.
            Assert.Equal(ErrorCode.TimeOut, new byte[7].CheckData(CommProtocol.Modbus, 0x03));
        }

        [Fact]
        public void ReadRequestExpectsFivePlusTwoNBytes()
        {
            var read = WithCrc(0x01, 0x03, 0x00, 0x00, 0x00, 0x7D);
            // 0x7D asks for 125 words; the reply holds station, function, byte count, 250 data
            // bytes and two CRC bytes, 255 in all.
            Assert.Equal(5 + 2 * 125, read.CalcNumToReceive());
            Assert.Equal(125, 300.CalcReadFitLength());
            Assert.Equal(123, 300.CalcWriteFitLength());
        }

        [Fact]
        public void BitWriteReplacesOnlyTheField()
        {
            // With the last argument true, only the 0xB in bits 4 to 7 of 0x7FB0 is taken and the
            // rest of that word is ignored, giving 0x12B4.
            short cur = 0x1234;
            // Field value 0xA into nibble 1.
            Assert.Equal(0x12A4, cur.BitWrite(0x000A, 4, 4, false));
            // Whole word carrying the field at its place.
            Assert.Equal(0x12B4, cur.BitWrite(0x7FB0, 4, 4, true));
            Assert.Equal(0x3, ((short)0x1234).BitRead(4, 4));
            Assert.True(((short)0x0010).BitsRead(4, 1));
        }

        [Fact]
        public void PulsePairsAreDecimalExceptTheBinaryOnes()
        {
            var dec = WordsHelper.WritePulseParas("P0-11～P0-12", 123456);
            // 123456 splits in base 10000: 3456 low, 12 high, low word first.
            Assert.Equal(new short[] { 3456, 12 }, dec);
            Assert.Equal(123456, WordsHelper.Shorts2Double(dec, 0, 32, "P0-11～P0-12", false));

            var bin = WordsHelper.WritePulseParas("P0-34～P0-35", 0x12345);
            // This pair splits in binary: 0x2345 is the low 16 bits, 0x1 the rest.
            Assert.Equal(new short[] { 0x2345, 0x1 }, bin);
            Assert.Equal(0x12345, WordsHelper.Shorts2Double(bin, 0, 32, "P0-34～P0-35", false));
        }

        [Fact]
        public void FrameBytesAreBigEndianWords()
        {
            var bytes = new byte[] { 0x37, 0x10, 0xFF, 0xFE };
            Assert.Equal(new short[] { 0x3710, -2 }, bytes.ByteArrayToShortArray());
        }

        [Fact]
        public void PdoReplyGivesTheObjectValue()
        {
            var request = WordsHelper.RequestPdoBuffer(1, 0x607A00, 4);
            Assert.Equal(13, request.Length);
            Assert.Equal(new byte[] { 0x3C, 0x3C, 0x3C, 0x40, 0x60, 0x7A, 0x00 }, request.Take(7).ToArray());

            // The data bytes 00 01 86 A0 come high byte first, and WithCrc makes the reply 13
            // bytes, as long as the request.
            var reply = WithCrc(0x3C, 0x3C, 0x3C, 0x43, 0x60, 0x7A, 0x00, 0x00, 0x01, 0x86, 0xA0);
            Assert.Equal(ErrorCode.Success, WordsHelper.ResponsePdoBuffer(reply, 4, out var words));
            // 100000 = 0x000186A0, low word first.
            Assert.Equal(new short[] { unchecked((short)0x86A0), 0x0001 }, words);

            var abort = WithCrc(0x3C, 0x3C, 0x3C, 0x80, 0x60, 0x7A, 0x00, 0x06, 0x02, 0x00, 0x00);
            Assert.Equal(ErrorCode.UnExpectedResponse, WordsHelper.ResponsePdoBuffer(abort, 4, out words));
            Assert.Empty(words);
        }
    }
}
