namespace Servo.BaseTool.Tools
{
    public static class CRCHelper
    {
        /// <summary>
        /// CRC-16/MODBUS over the first len bytes. The first out byte is the one sent first on
        /// the wire (the low byte).
        /// </summary>
        public static void CalcCrc(byte[] buf, int len, out byte crcFirst, out byte crcSecond)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= buf[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            crcFirst = (byte)(crc & 0xFF);
            crcSecond = (byte)(crc >> 8);
        }
    }
}
