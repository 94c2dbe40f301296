/*
 * Ethernet settings: Type is EtherNet, and the constructor raises both timeouts from 200 to
 * 5000000.
 */
using System.Xml.Serialization;

namespace Conn.Config;

[XmlRoot(elementName: "EtherNetConfig")]
public class EtherNetConfig : BaseConfig
{
    public override ConnectType Type { get; } = ConnectType.EtherNet;

    public bool IsPeltaRoServo { get; set; }

    public EtherNetConfig()
    {
        ReadTimeout=WriteTimeout=5000000;
    }
}
