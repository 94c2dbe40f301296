namespace Servo.BaseTool.Enum
{
    public enum CommProtocol
    {
        Modbus,
        /// <summary>
        /// 13-byte object access frame: 3C 3C 3C cmd idxH idxL sub v0 v1 v2 v3 crcL crcH.
        /// </summary>
        PDO,
    }
}
