namespace Servo.BaseTool.Enum
{
    /// <summary>
    /// Result of a drive request. OK and Ok are other names of Success.
    /// </summary>
    public enum ErrorCode
    {
        Success = 0,
        OK = Success,
        Ok = Success,
        TimeOut,
        UnExpectedResponse,
        ConnError,
        Closed,
        NotInitialized,
        WriteError,
        WriteOperateWordError,
        WriteDataError,
        MemoryAddressError,
        OperateWordError,
        RemainLengthError,
        InterruptedData,
        /// <summary>
        /// Modbus exception code 6 (slave busy).
        /// </summary>
        Err_06,
        Unknown,
    }
}
