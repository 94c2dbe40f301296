/*
 * Satisfies the IConnect contract for Ethernet settings by storing an EtherNetConfig and a
 * connected flag; no socket is opened here.
 */
using Conn.Config;
using Servo.InterfaceLibs.Communication;
using System;

namespace Conn
{
    public class EthernetConnect : IConnect
    {
        private EtherNetConfig _config;
        private bool _isConnected;

        public bool IsConnected => _isConnected;

        public IConnConfig Config => _config;

        public void Close()
        {
        }

        public bool Connect()
        {
            return Connect(_config);
        }

        public bool Connect(IConnConfig config)
        {
            // Any config that is not an EtherNetConfig, null included, is refused and leaves the
            // previous config and flag unchanged.
            if (!(config is EtherNetConfig etherNetConfig)) return false;
            _config = etherNetConfig;
            _isConnected = true;
            return _isConnected;
        }

        public void Disconnect()
        {
            // Only clears the flag. The stored config is kept, so the parameterless Connect can
            // reuse it.
            _isConnected = false;
        }

        public byte[] Receive(int length)
        {
            throw new NotSupportedException();
        }

        public void Receive(ref byte[] bytes)
        {
            throw new NotSupportedException();
        }

        public byte[] ReceiveAll()
        {
            throw new NotSupportedException();
        }

        public bool Send(byte[] message)
        {
            // A null message is forwarded with count 0.
            return Send(message, 0, message?.Length ?? 0);
        }

        public bool Send(byte[] message, int offset, int count)
        {
            return false;
        }
    }
}
