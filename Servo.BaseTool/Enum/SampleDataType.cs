namespace Servo.BaseTool.Enum
{
    /// <summary>
    /// Data type of a sample channel; the first nine values are the type code in bits 12-15 of
    /// the channel word. The lower-case names are the ones the project library uses.
    /// </summary>
    public enum SampleDataType
    {
        FLOAT = 0,
        INT32,
        UINT32,
        DOUBLE,
        INT64,
        UINT64,
        IQ16,
        IQ24,
        IQ31,
        Int16,
        float16,
        float32,
        Single = FLOAT,
        Int32 = INT32,
        Uint32 = UINT32,
        Double = DOUBLE,
        Int64 = INT64,
        Uint64 = UINT64,
    }
}
