namespace Servo.InterfaceLibs.Communication
{
    /// <summary>
    /// Settings of a link (serial port, network adapter).
    /// </summary>
    public interface IConnConfig
    {
    }

    /// <summary>
    /// Byte-level link to a drive.
    /// </summary>
    public interface IConnect
    {
        bool IsConnected { get; }
        IConnConfig Config { get; }
        void Close();
        bool Connect();
        bool Connect(IConnConfig config);
        void Disconnect();
        byte[] Receive(int length);
        void Receive(ref byte[] bytes);
        byte[] ReceiveAll();
        bool Send(byte[] message);
        bool Send(byte[] message, int offset, int count);
    }
}
